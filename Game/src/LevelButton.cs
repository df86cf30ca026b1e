/*
 * Each menu button maps its sibling position and groupID to a level index, unlocks itself once the
 * previous level has any stars, and shows its number and gold stars from StaticValues.levelsData.
 * All buttons share static state: the star counter text, found once through the hierarchy, and the
 * button of the level last started, which RebuildCurrent and OpenNext use after a level ends.
 * GetNext relies on each group's buttons being children of a group object whose siblings are the
 * other groups, in order.
 */
using Game;
using SolneVan.Unity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LevelButton : MonoBehaviour
{
    private const int LEVELS_IN_GROUP = 10;
    private const int GROUPS_COUNT = 4;
    private const int LEVELS_COUNT = 40;
    private const int STARS_IN_LEVEL = 3;
    /// <summary>
    /// Keep LEVELS_COUNT in step with the level data length.
    /// </summary>
    private const int STARS_COUNT = LEVELS_COUNT * STARS_IN_LEVEL;

    private static LevelButton currentLevelButton;
    private static Text gotStarsText;

    [Range(0, 3)] [SerializeField] int groupID;

    [SerializeField] Text levelIDText;
    [SerializeField] Image[] stars;
    [SerializeField] GameObject lockGO;

    [HideInInspector] public int levelID;
    Button button;

    void Start()
    {
        if(gotStarsText == null)
        {
            // Only the first button whose Start runs finds the text, four parents up and then the
            // third child; later buttons reuse it.
            gotStarsText = transform.parent.parent.parent.parent.GetChild(2).GetComponent<Text>();

            RebuildStarsText();
        }

        button = GetComponent<Button>();
        // For example, the sixth child in group 1 gets levelID 5 + 10 = 15.
        levelID = transform.GetSiblingIndex() + groupID * LEVELS_IN_GROUP;

        TryOpenAndRebuild();
    }

    public void Rebuild()
    {
        levelIDText.text = (levelID + 1).ToString();
        for (int i = 0; i < StaticValues.levelsData.levels[levelID].wonStars; i++)
        {
            stars[i].sprite = DesignManager.Instance.miniStarGold;
        }
    }

    public void SetLevel()
    {
        StaticValues.mainCameraGO.SetActive(true);
        GrayScaleEffect.Instance.ResetEffect();

        // Both are set before RebuildGame, so the game builds this level and the results later
        // update this button.
        Game.Game.currLevel = levelID;
        currentLevelButton = this;

        Game.Game.Instance.RebuildGame(true);

        if (Game.Game.stillLearn == false)
        {
            TimeTick.Instance.PrepareTime(true);
        }
        else
        {
            TimeTick.Instance.LearnTime();
        }

        MenuManager.Instance.HideMenu();
    }

    public static void RebuildStarsText()
    {
        // With 7 stars won this shows "113|007": the stars still missing out of 120, then the
        // stars won.
        gotStarsText.text = (STARS_COUNT - LevelData.wonStarsCount).ToString("000") + "|" + LevelData.wonStarsCount.ToString("000");
    }

    public static void SetCurrent(LevelButton _levelButton)
    {
        currentLevelButton = _levelButton != null ? _levelButton : currentLevelButton;
    }

    public static void RebuildCurrent()
    {
        if(currentLevelButton != null)
            currentLevelButton.Rebuild();
    }

    public static void OpenNext()
    {
        LevelButton nextButton = GetNext();
        if(nextButton != null)
        {
            nextButton.TryOpenAndRebuild();
        }
    }

    public static LevelButton GetNext()
    {
        if (currentLevelButton != null)
        {
            // The button of the last level, index 39, returns itself. Otherwise index 14 in group
            // 1 moves to child 5 of the same group, while index 19 ends group 1 and jumps to the
            // first child of group 2.
            if (currentLevelButton.levelID + 1 == LEVELS_COUNT)
            {
                return currentLevelButton;
            }
            else if(currentLevelButton.levelID + 1 != LEVELS_IN_GROUP * (currentLevelButton.groupID + 1))
            {
                return currentLevelButton.transform.parent.parent.GetChild(currentLevelButton.groupID).GetChild((currentLevelButton.levelID + 1) % LEVELS_IN_GROUP).GetComponent<LevelButton>();
            }
            else
            {
                return currentLevelButton.transform.parent.parent.GetChild(currentLevelButton.groupID + 1).GetChild(0).GetComponent<LevelButton>();
            }
        }

        return null;
    }

    private void TryOpenAndRebuild()
    {
        // Level 0 is always open; any other level opens once the level before it has at least one
        // star.
        bool isOpen = StaticValues.levelsData.levels[MathUtils.ByMin(levelID - 1, 0)].wonStars != 0 || levelID == 0;

        button.image.color = isOpen ? Color.white : new Color(1, 1, 1, 0.7f);
        button.interactable = isOpen;
        levelIDText.gameObject.SetActive(isOpen);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(isOpen);
        }
        lockGO.SetActive(!isOpen);

        Rebuild();
    }
}
