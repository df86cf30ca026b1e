/*
 * Plays menu transitions through an Animator and counts, across every instance, how many
 * transitions are in progress, keeping UI input off while any is. Switch turns the event system
 * off and fires a trigger. ChangeTransition, which Reactivate and DeactivateMain also call, flips
 * this instance's flag and moves the shared counter up or down. When the counter is back at zero,
 * input is turned back on, and after a game over the end screen may be shown with an ad.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorEvents : MonoBehaviour
{
    /// <summary>
    /// True while any instance has made an odd number of ChangeTransition calls.
    /// </summary>
    public static bool InTransition { get { return m_transitionStack != 0; } }

    [HideInInspector] public Animator thisAnimator;
    [HideInInspector] public GameObject mainGO;

    public GameObject[] GOs;

    private bool needToDeactivate = false;
    private bool inTransition = false;

    /// <summary>
    /// Shared by all instances. Each one adds at most 1, because its own inTransition flag
    /// alternates.
    /// </summary>
    private static int m_transitionStack = 0;

    private void Awake()
    {
        mainGO = gameObject;
        thisAnimator = GetComponent<Animator>();
    }

    public void ResetGO()
    {
        // Turning the object off and then on in one call runs OnDisable and then OnEnable on its
        // components.
        mainGO.SetActive(false);
        mainGO.SetActive(true);
    }

    public void Switch(int _triggerHash)
    {
        // An inactive object fires no trigger and leaves input enabled.
        if (!mainGO.activeSelf)
            return;

        MenuManager.Instance.SetActiveEventSystem(false);
        thisAnimator.SetTrigger(_triggerHash);
    }

    public void Switch(string _triggerName)
    {
        if (!mainGO.activeSelf)
            return;

        MenuManager.Instance.SetActiveEventSystem(false);
        thisAnimator.SetTrigger(_triggerName);
    }

    public void SwitchWithDeactivate(int _triggerHash)
    {
        // Read and cleared by the next DeactivateMain call.
        needToDeactivate = true;
        Switch(_triggerHash);
    }

    public void SwitchWithDeactivate(string _triggerName)
    {
        needToDeactivate = true;
        Switch(_triggerName);
    }

    /// <summary>
    /// Marks a transition edge, then flips the active state of GOs[_id]; an index outside the array
    /// throws.
    /// </summary>
    public void Reactivate(int _id)
    {
        ChangeTransition();
        GOs[_id].SetActive(!GOs[_id].activeSelf);
    }

    public void DeactivateMain()
    {
        ChangeTransition();
        if (needToDeactivate)
        {
            mainGO.SetActive(false);
            needToDeactivate = false;
        }
    }

    /// <summary>
    /// The first call sets the flag and raises the counter from 0 to 1. The second clears the flag
    /// and lowers it back to 0, which turns input back on.
    /// </summary>
    public void ChangeTransition()
    {
        inTransition = !inTransition;
        m_transitionStack += inTransition ? 1 : -1;

        if (!InTransition)
        {
            MenuManager.Instance.SetActiveEventSystem(true);
            if (Game.Game.isGameOver)
            {
                // The end-screen steps run only when both the main camera object and the AEMenu's
                // main object are active; the camera object is then turned off, so these steps do
                // not repeat.
                if (StaticValues.mainCameraGO.activeSelf
                    && MenuManager.Instance.AEMenu.mainGO.activeSelf)
                {
                    StaticValues.mainCameraGO.SetActive(false);
                    DesignManager.Instance.buttonTapToRestart.gameObject.SetActive(false);
                    TimeTick.Instance.ClearText();
                    TimeTick.Instance.ClearTimeMask();
                    if (Game.Game.isLevelMode)
                    {
                        // The counter is reset before the ad is shown. Input stays off during the
                        // ad, and the finished action turns it back on.
                        if (Game.Game.toShowAdsLevels <= 0 && AdsScript.AdsIsReady(false))
                        {
                            Game.Game.toShowAdsLevels = 10;
                            MenuManager.Instance.SetActiveEventSystem(false);
                            AdsScript.SetFinishedAction(() => MenuManager.Instance.SetActiveEventSystem(true), false);
                            AdsScript.ShowAds(false);
                        }
                    }
                    else
                        if (Game.Game.toShowAds <= 0 && AdsScript.AdsIsReady(false))
                        {
                            Game.Game.toShowAds = 6;
                            MenuManager.Instance.SetActiveEventSystem(false);
                            AdsScript.SetFinishedAction(() => MenuManager.Instance.SetActiveEventSystem(true), false);
                            AdsScript.ShowAds(false);
                        }
                }
            }
        }
    }
}
