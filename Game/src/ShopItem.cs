using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One design in the shop: bought with coins once, then used by a tap.
/// </summary>
public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// The used design of each type, by DesignType; -1 when no bought one is in use.
    /// </summary>
    private static readonly int[] usedIDs = new int[] { -1, -1, -1 };

    [SerializeField] private DesignManager.DesignType designType;
    [SerializeField] private int id; // The index in its type's design array
    [SerializeField] private uint price;
    [SerializeField] private Image image;
    [SerializeField] private Text priceText;

    private Design ItemDesign
    {
        get
        {
            switch (designType)
            {
                case DesignManager.DesignType.BOX:
                    return DesignManager.Instance.boxDesigns[id];
                case DesignManager.DesignType.TIME:
                    return DesignManager.Instance.timeDesigns[id];
                default:
                    return DesignManager.Instance.backgroundAndSidesDesigns[id];
            }
        }
    }

    public static int GetUsedID(DesignManager.DesignType _designType)
    {
        return usedIDs[(int)_designType];
    }

    public static void SetUsed(int _boxID, int _timeID, int _bgsID)
    {
        usedIDs[(int)DesignManager.DesignType.BOX] = _boxID;
        usedIDs[(int)DesignManager.DesignType.TIME] = _timeID;
        usedIDs[(int)DesignManager.DesignType.BGS] = _bgsID;
    }

    /// <summary>
    /// ShopManager's items are grouped by type in the order of DesignType.
    /// </summary>
    public static int GetFirstIndexOfItemType(DesignManager.DesignType _designType)
    {
        switch (_designType)
        {
            case DesignManager.DesignType.BOX:
                return 0;
            case DesignManager.DesignType.TIME:
                return DesignManager.Instance.boxDesigns.Length;
            default:
                return DesignManager.Instance.boxDesigns.Length + DesignManager.Instance.timeDesigns.Length;
        }
    }

    public void SetToStart()
    {
        image.sprite = ItemDesign.shopSprite;
        Check();
    }

    /// <summary>
    /// Shows the price until the design is bought, and puts its type's frame on the used item.
    /// </summary>
    public void Check()
    {
        priceText.text = ItemDesign.isOpened ? string.Empty : price.ToString();

        int _usedID = GetUsedID(designType);
        Image _frame = ShopManager.Instance.frames[(int)designType];
        _frame.gameObject.SetActive(_usedID >= 0);
        if (_usedID >= 0)
        {
            _frame.transform.SetParent(ShopManager.Instance.GetShopItem(_usedID, designType).transform);
        }
    }

    /// <summary>
    /// The item's button: buys the design when it is not bought yet, else uses it.
    /// </summary>
    public void BuyOrUse()
    {
        if (!ItemDesign.isOpened)
        {
            if (ShopManager.Coins < price)
            {
                AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_BUY_ERROR);
                return;
            }

            ShopManager.Coins -= price;
            ItemDesign.isOpened = true;
            SaveManager.SaveMain();
            SaveManager.SaveShop();
            ShopManager.Instance.UpdateText(true);
            Check();
            AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_BUY_CLICK);
            return;
        }

        usedIDs[(int)designType] = id;
        ShopManager.Instance.ResetDesign();
        SaveManager.SaveShop();
        ShopManager.Instance.CheckAll();
        AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_SKIN_CHANGE);
    }
}
