using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows and hides the menus with their transitions, and blocks input while one runs.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    private const string HIDE_TRIGGER = "Hide";
    private const string SHOW_TRIGGER = "Show";
    private const string TO_MAIN_TRIGGER = "ToMain";
    private const string TO_LEVELS_TRIGGER = "ToLevels";

    public AnimatorEvents AEMenu; // The after-end menu

    public GameObject[] starsGO;
    public TextAnimationsController[] starsGOTAC;
    public Animator[] starsGOAnimators;

    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private AnimatorEvents[] menus; // The main menu first
    [SerializeField] private GameObject levelFinishBox;
    [SerializeField] private GameObject endlessBox;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // Every menu wakes with the scene; all but the main menu are then put away.
        for (int i = 1; i < menus.Length; i++)
        {
            menus[i].mainGO.SetActive(false);
        }
    }

    public void SetActiveEventSystem(bool _isActive)
    {
        eventSystem.enabled = _isActive;
    }

    /// <summary>
    /// Hides the open menu when a game starts.
    /// </summary>
    public void HideMenu()
    {
        for (int i = 0; i < menus.Length; i++)
        {
            if (menus[i].mainGO.activeSelf)
            {
                menus[i].SwitchWithDeactivate(HIDE_TRIGGER);
            }
        }
    }

    public void ShowLevelFinishBox()
    {
        ShowAEMenu();
    }

    /// <summary>
    /// The after-end menu, with the level's finish box in level mode; in endless mode the tap to
    /// restart brings it.
    /// </summary>
    public void ShowAEMenu()
    {
        levelFinishBox.SetActive(Game.Game.isLevelMode);
        endlessBox.SetActive(!Game.Game.isLevelMode);
        AEMenu.mainGO.SetActive(true);
        AEMenu.Switch(SHOW_TRIGGER);
        AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_PULSE);
    }

    /// <summary>
    /// From the after-end menu back to the levels or to the main menu.
    /// </summary>
    public void BackFromAEMenu()
    {
        AEMenu.SwitchWithDeactivate(Game.Game.isLevelMode ? TO_LEVELS_TRIGGER : TO_MAIN_TRIGGER);
    }

    /// <summary>
    /// The next-level button: plays the next level once it is open.
    /// </summary>
    public void PlayNextLevel()
    {
        LevelButton _next = LevelButton.GetNext();
        if (_next != null && _next.GetComponent<Button>().interactable)
        {
            _next.SetLevel();
        }
    }
}
