/*
 * Starts the Google Play Games platform in Awake, then in Start plays the intro preview and runs a
 * launch counter that decides when to show the rate panel. After the preview animation,
 * PreviewCheck tries to sign the user in and fades the preview out. Each sign-in calls
 * CheckOpenedStarsSteps, which matches the star-step achievements to local progress. Static
 * helpers report achievements and leaderboard scores, and skip the call when no user is signed in.
 */
using System.Collections;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using SolneVan.Unity;

/// <summary>
/// Управляет сервисами GooglePlaysGames.
/// В частности создает экземпляр платформы и авторизирует пользователя.
/// Так же добавляет достижения и сохраняет результаты в таблицего лидеров.
/// </summary>
public class PlayServices : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances keep the earlier reference.
    /// </summary>
    public static PlayServices Instance = null;

    public const string I_OPENED_STARS_STEPS = "OpenedStarsSteps";
    private const string I_AUTHORIZED = "Authorized";
    private const string I_RATE = "Rate";
    private const string I_RATE_COUNT = "RateCount";

    /// <summary>
    /// Stored in PlayerPrefs under I_OPENED_STARS_STEPS; loaded in Awake and rewritten after each
    /// sign-in.
    /// </summary>
    public static int openedStarsSteps;

    [SerializeField]
    private GameObject ratePanel;

    [SerializeField]
    private GameObject previewGO;
    [SerializeField]
    private AnimationClip previewAnim;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        /// Инициализация платформы.
        PlayGamesPlatform.InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
        PlayGamesPlatform.Activate();

        if (PlayerPrefs.HasKey(I_OPENED_STARS_STEPS))
        {
            openedStarsSteps = MathUtils.ByMin(PlayerPrefs.GetInt(I_OPENED_STARS_STEPS), 0);
        }
    }
    private void Start()
    {
        // PreviewCheck runs one second after the preview clip ends.
        Invoke("PreviewCheck", previewAnim.length + 1);
        previewGO.GetComponent<AudioSource>().PlayDelayed(0.4f);

        // Rate is a launch counter and RateCount its threshold; −1 means the panel never appears
        // again.
        if (PlayerPrefs.HasKey(I_RATE))
        {
            int _rateValue = PlayerPrefs.GetInt(I_RATE);

            if (_rateValue == -1)
            {
                Destroy(ratePanel);
            }
            else
            {
                // Example: the first launch stores 0 and 5; the sixth launch makes the counter 5,
                // shows the panel, resets the counter to 0 and raises the threshold to 15.
                PlayerPrefs.SetInt(I_RATE, ++_rateValue);

                if (_rateValue >= PlayerPrefs.GetInt(I_RATE_COUNT))
                {
                    PlayerPrefs.SetInt(I_RATE, 0);
                    PlayerPrefs.SetInt(I_RATE_COUNT, PlayerPrefs.GetInt(I_RATE_COUNT) + 10);

                    ratePanel.SetActive(true);
                }
                else
                {
                    Destroy(ratePanel);
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt(I_RATE, 0);
            PlayerPrefs.SetInt(I_RATE_COUNT, 5);
            Destroy(ratePanel);
        }
    }

    public void CheckRateButton(bool _isRate)
    {
        // Declining resets the counter, so the panel comes back once the counter reaches the
        // threshold again.
        PlayerPrefs.SetInt(I_RATE, _isRate ? -1 : 0);

        if (_isRate)
        {
            Application.OpenURL("market://details?id=com.SoldeRen.SWIPE");
        }

        Destroy(ratePanel);
    }

    public void Authenticate(System.Action _actionAfter)
    {
        // When a user is already signed in nothing runs, including _actionAfter.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            //Authenticate user:
            PlayGamesPlatform.Instance.localUser.Authenticate((bool _success) =>
            {
                // The outcome is saved so that later launches sign in automatically only after a
                // success.
                PlayerPrefs.SetInt(I_AUTHORIZED, _success ? 1 : 0);

                CheckOpenedStarsSteps();

                if (_actionAfter != null)
                {
                    _actionAfter();
                }
            });
        }
    }

    public static void UnlockAchievement(string achievementID, float progress)
    {
        // Skipped when signed out or when the achievement is already unlocked; no completion
        // callback is given.
        if (PlayGamesPlatform.Instance.IsAuthenticated() && !PlayGamesPlatform.Instance.GetAchievement(achievementID).IsUnlocked)
        {
            PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, null);
        }
    }
    public static void IncrementAchievement(string achievementID, int increment)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated() && !PlayGamesPlatform.Instance.GetAchievement(achievementID).IsUnlocked)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achievementID, increment, null);
        }
    }
    public static void SaveLeaderboardRecord(long score)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", null);
        }
    }

    public void ShowAchievements()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            Authenticate(PlayGamesPlatform.Instance.ShowAchievementsUI);
        }
    }
    public void ShowLeaderboard()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }
        else
        {
            Authenticate(() => PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID"));
        }
    }

    private void PreviewCheck()
    {
        if (StaticValues.isFirstPlay)
        {
            // On first play the preview is removed only from the sign-in callback.
            Authenticate(() => StartCoroutine(DestroyPreviewIE()));
        }
        else
        {
            if (PlayerPrefs.HasKey(I_AUTHORIZED))
            {
                // Tries to sign in silently only if the last recorded attempt succeeded.
                if (PlayerPrefs.GetInt(I_AUTHORIZED) != 0)
                {
                    Authenticate(null);
                }
            }

            StartCoroutine(DestroyPreviewIE());
        }
    }

    private void CheckOpenedStarsSteps()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            // Difference between the server's step count on achievement 6 and the local won-star
            // count. Example: 10 steps and 14 stars give −4.
            openedStarsSteps = PlayGamesPlatform.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_6").CurrentSteps - Game.LevelData.wonStarsCount;

            if (openedStarsSteps < 0)
            {
                // A server count lower than the local one is raised by the same shortfall on all
                // six achievements, and the stored value becomes 0.
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_1", -openedStarsSteps);
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_2", -openedStarsSteps);
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_3", -openedStarsSteps);
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_4", -openedStarsSteps);
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_5", -openedStarsSteps);
                IncrementAchievement("YOUR_ACHIEVEMENT_ID_6", -openedStarsSteps);

                openedStarsSteps = 0;
            }

            PlayerPrefs.SetInt(I_OPENED_STARS_STEPS, openedStarsSteps);
        }
    }

    private IEnumerator DestroyPreviewIE()
    {
        CanvasGroupHiderController _CGHC = previewGO.GetComponent<CanvasGroupHiderController>();
        _CGHC.UseHider(true);

        // Waits for the fade to finish before destroying the preview.
        yield return new WaitForSeconds(_CGHC.HideDuration);

        Destroy(previewGO);

        // Turns off the camera object kept in StaticValues once the preview is gone.
        StaticValues.mainCameraGO.SetActive(false);
    }
}
