/*
 * Writes coins, ad counters, flags, chosen and unlocked designs, and per-level best times and
 * stars into three text records, each stored in PlayerPrefs under its own key. LoadAll parses them
 * back by position. Fields are divided by '|' and items inside a list by '%'. Each Get...String
 * method clears and reuses the one shared StringBuilder before returning a new string. Loading
 * depends on each writer's field order matching the reads in LoadAll, and on
 * StaticValues.levelsData and DesignManager.Instance already existing.
 */
using UnityEngine;
using SolneVan.Unity;
using System.Text;

public static class SaveManager
{
    private const string MAIN_SAVE_KEY = "MainSave"; // ShopManager.Coins | ...

    private const string SHOP_SAVE_KEY = "ShopSave"; // Used [Is opened ...] | ...

    private const string LEVELS_SAVE_KEY = "LevelsSave"; // BestTimes split('%') | WonStars split('%') | WonStarsCount

    private const char DATA_SEPARATOR = '|';

    private const char VALUE_SEPARATOR = '%';

    private static StringBuilder saveBuilder = new StringBuilder();

    public static string GetMainSaveString()
    {
        saveBuilder.Clear();

        // Coins are written as decimal digits. The four values after them go through ToChar or
        // BuildChar, and LoadAll reads only the first character of each of those fields.
        saveBuilder.Append(ShopManager.Coins);
        saveBuilder.Append(DATA_SEPARATOR);
        saveBuilder.Append(StaticValues.adsCountFortune.ToChar());
        saveBuilder.Append(DATA_SEPARATOR);
        saveBuilder.Append(StaticValues.adsCountAlive.ToChar());
        saveBuilder.Append(DATA_SEPARATOR);
        saveBuilder.Append(FortuneManager.isFortuneReady.ToChar());
        saveBuilder.Append(DATA_SEPARATOR);
        saveBuilder.BuildChar(AudioManager.soundON);

        return saveBuilder.ToString();
    }

    public static string GetShopSaveString()
    {
        saveBuilder.Clear();

        // The three used design IDs come first, as integers, so LoadAll finds them at data[0] to
        // data[2] and the three unlocked lists at data[3] to data[5].
        saveBuilder.Append(ShopItem.GetUsedID(DesignManager.DesignType.BOX));
        saveBuilder.Append(DATA_SEPARATOR);
        saveBuilder.Append(ShopItem.GetUsedID(DesignManager.DesignType.TIME));
        saveBuilder.Append(DATA_SEPARATOR);
        saveBuilder.Append(ShopItem.GetUsedID(DesignManager.DesignType.BGS));
        saveBuilder.Append(DATA_SEPARATOR);

        int count = DesignManager.Instance.boxDesigns.Length;
        // The first entry is written before the loop so that '%' goes only between entries; each
        // design array needs at least one element here.
        saveBuilder.BuildChar(DesignManager.Instance.boxDesigns[0].isOpened);
        for (int i = 1; i < count; i++)
        {
            saveBuilder.Append(VALUE_SEPARATOR);
            saveBuilder.BuildChar(DesignManager.Instance.boxDesigns[i].isOpened);
        }
        saveBuilder.Append(DATA_SEPARATOR);

        count = DesignManager.Instance.timeDesigns.Length;
        saveBuilder.BuildChar(DesignManager.Instance.timeDesigns[0].isOpened);
        for (int i = 1; i < count; i++)
        {
            saveBuilder.Append(VALUE_SEPARATOR);
            saveBuilder.BuildChar(DesignManager.Instance.timeDesigns[i].isOpened);
        }
        saveBuilder.Append(DATA_SEPARATOR);

        count = DesignManager.Instance.backgroundAndSidesDesigns.Length;
        saveBuilder.BuildChar(DesignManager.Instance.backgroundAndSidesDesigns[0].isOpened);
        for (int i = 1; i < count; i++)
        {
            saveBuilder.Append(VALUE_SEPARATOR);
            saveBuilder.BuildChar(DesignManager.Instance.backgroundAndSidesDesigns[i].isOpened);
        }

        return saveBuilder.ToString();
    }

    public static string GetLevelsSaveString()
    {
        saveBuilder.Clear();

        int count = StaticValues.levelsData.levels.Length;

        // Best times are written as decimal text, for example 12.5%0%31.25 for three levels, where
        // 0 marks a level with no recorded time.
        saveBuilder.Append(StaticValues.levelsData.levels[0].bestTime);
        for (int i = 1; i < count; i++)
        {
            saveBuilder.Append(VALUE_SEPARATOR);
            saveBuilder.Append(StaticValues.levelsData.levels[i].bestTime);
        }
        saveBuilder.Append(DATA_SEPARATOR);

        saveBuilder.BuildChar(StaticValues.levelsData.levels[0].wonStars);
        for (int i = 1; i < count; i++)
        {
            saveBuilder.Append(VALUE_SEPARATOR);
            saveBuilder.BuildChar(StaticValues.levelsData.levels[i].wonStars);
        }
        saveBuilder.Append(DATA_SEPARATOR);

        // LoadAll reads back only the first character of this field.
        saveBuilder.BuildChar(Game.LevelData.wonStarsCount);

        return saveBuilder.ToString();
    }

    public static void SaveMain()
    {
        PlayerPrefs.SetString(MAIN_SAVE_KEY, GetMainSaveString());
    }

    public static void SaveShop()
    {
        PlayerPrefs.SetString(SHOP_SAVE_KEY, GetShopSaveString());
    }

    public static void SaveLevels()
    {
        PlayerPrefs.SetString(LEVELS_SAVE_KEY, GetLevelsSaveString());
    }

    public static void LoadAll()
    {
        string saveData;
        string[] data;

        if (CheckAndGetString(out saveData, MAIN_SAVE_KEY))
        {
            data = saveData.SplitCharByChar(DATA_SEPARATOR);
            // A missing or non-numeric field makes Parse throw, and the sections after it are then
            // not loaded.
            ShopManager.Coins = uint.Parse(data[0]);
            StaticValues.adsCountFortune = data[1][0].FromCharToByte();
            StaticValues.adsCountAlive = data[2][0].FromCharToByte();
            FortuneManager.isFortuneReady = data[3][0].FromCharToBool();
            AudioManager.soundON = data[4][0].FromCharToBool();
        }

        if (CheckAndGetString(out saveData, SHOP_SAVE_KEY))
        {
            data = saveData.SplitCharByChar(DATA_SEPARATOR);
            ShopItem.SetUsed(int.Parse(data[0]), int.Parse(data[1]), int.Parse(data[2]));

            string[] openedData = data[3].SplitCharByChar(VALUE_SEPARATOR);
            int count = DesignManager.Instance.boxDesigns.Length;
            // The loops run over the current array length, so the saved list needs at least that
            // many entries; extra saved entries are ignored.
            for (int i = 0; i < count; i++)
            {
                DesignManager.Instance.boxDesigns[i].isOpened = openedData[i][0].FromCharToBool();
            }

            openedData = data[4].SplitCharByChar(VALUE_SEPARATOR);
            count = DesignManager.Instance.timeDesigns.Length;
            for (int i = 0; i < count; i++)
            {
                DesignManager.Instance.timeDesigns[i].isOpened = openedData[i][0].FromCharToBool();
            }

            openedData = data[5].SplitCharByChar(VALUE_SEPARATOR);
            count = DesignManager.Instance.backgroundAndSidesDesigns.Length;
            for (int i = 0; i < count; i++)
            {
                DesignManager.Instance.backgroundAndSidesDesigns[i].isOpened = openedData[i][0].FromCharToBool();
            }
        }

        if (CheckAndGetString(out saveData, LEVELS_SAVE_KEY))
        {
            data = saveData.SplitCharByChar(DATA_SEPARATOR);
            // The same rule as the shop lists applies: each saved list must cover every level in
            // the loaded data.
            int len = StaticValues.levelsData.levels.Length;

            // BestTimes and WonStars
            string[] parceData = data[0].SplitCharByChar(VALUE_SEPARATOR);
            for (int i = 0; i < len; i++)
            {
                StaticValues.levelsData.levels[i].bestTime = float.Parse(parceData[i]);
            }

            parceData = data[1].SplitCharByChar(VALUE_SEPARATOR);
            for (int i = 0; i < len; i++)
            {
                StaticValues.levelsData.levels[i].wonStars = parceData[i][0].FromCharToByte();
            }

            Game.LevelData.wonStarsCount = data[2][0].FromCharToUShort();
        }
    }

    private static bool CheckAndGetString(out string _saveData, string _key)
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so an absent key and an
        // empty record both skip that section and leave the current values in place.
        _saveData = PlayerPrefs.GetString(_key);

        if (_saveData.Length == 0)
        {
            return false; // doesn't have save file
        }
        else
        {
            return true; // has save file
        }
    }
}
