/*
 * Runs the round timer as a mask whose width grows from 0, meaning full time, to timeFullSizeX,
 * meaning time is up. It also runs the countdown, tutorial, star-loss and level-end sequences.
 * Each public starter goes through SetTime, which first stops every running coroutine, so a new
 * phase replaces the old one; LevelEnd instead starts its two coroutines side by side.
 * SwipeController.locked stays true during the countdown, the tutorial wait and the ending.
 * timeSize and timeFullSizeX are static, so all instances share the bar state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Game;

[RequireComponent(typeof(RectTransform))]
public class TimeTick : MonoBehaviour
{
    public static TimeTick Instance;

    private const int MAX_SWIPE_TIME_SPEED = 2500; // So fast that makes you vomiting

    private static int m_swipeTimeSpeed = START_SWIPE_TIME_SPEED; // The current speed of number moving
    public static int swipeTimeSpeed // Changing of a speed of decreasing of the time
    {
        get
        {
            return m_swipeTimeSpeed;
        }
        set
        {
            // Values above 2500 are ignored and the old speed stays.
            if (value <= MAX_SWIPE_TIME_SPEED)
            {
                m_swipeTimeSpeed = value;
            }
        }
    }
    public static float setTimeSpeedFromSeconds
    {
        set
        {
            // Sets the speed that crosses the full bar in the given seconds: width 1000 and 4 s
            // give 250 per second. This path does not apply the 2500 cap.
            m_swipeTimeSpeed = (int)(timeFullSizeX / value);
        }
    }
    /// <summary>
    /// With a bar 1000 wide, 500 per second fills it in 2 s.
    /// </summary>
    public const int START_SWIPE_TIME_SPEED = 500; // The start speed of number moving like a difficulty
    public static int lastUsedSwipeTime;

    private const int FILL_UP_TIME_SPEED = 10000; // The speed of full up of time

    private const int TO_EMPTY_TIME_SPEED = 1500; // The speed of emptying

    private const float PREPARE_PHASE_TIME_SECONDS = 0.5f; // The time frame in which buble with text was shown

    private const float BEFORE_PREPARE_TIME_SECONDS = 0.2f; // The time frame in before "R U N" animation

    private const float STARS_SHOWING_TIME_SECONDS = 0.4f; // The time frame when the stars are flashing

    public Text timeText; // the time that shows by a time mask
    public Image prepareChar; // The time bubble with "ReadyRunOne" succession

    private RectTransform timeTransform; // The timeRT as RectTransform
    public static Vector2 timeSize; // The current size of the time mask
    private static float timeFullSizeX; // The width size of the time mask

    private WaitForSeconds
        waitWFSPrepare,
        waitWFSBeforePrepare,
        waitWFSStars;
    private WaitWhile
        waitWWTransitionStep1,
        waitWWTransitionStep2;

    /// <summary>
    /// The bar width at which the first star is lost.
    /// </summary>
    private const float STAR_LOSE_PHASE = 425f;

    private static float startTime;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        waitWFSPrepare = new WaitForSeconds(PREPARE_PHASE_TIME_SECONDS);
        waitWFSBeforePrepare = new WaitForSeconds(BEFORE_PREPARE_TIME_SECONDS);
        waitWFSStars = new WaitForSeconds(STARS_SHOWING_TIME_SECONDS);
        // Step1 waits until a transition begins and step2 until it ends, so using both in a row
        // waits through one whole transition. These wait objects are built once and reused.
        waitWWTransitionStep1 = new WaitWhile(() => AnimatorEvents.InTransition == false);
        waitWWTransitionStep2 = new WaitWhile(() => AnimatorEvents.InTransition == true);
        timeTransform = GetComponent<RectTransform>();
        timeSize = timeTransform.sizeDelta;
        // The full width comes from the RectTransform's scene size at Awake.
        timeFullSizeX = timeSize.x;
        prepareChar.gameObject.SetActive(false);

        SwipeController.locked = true;

        ClearText();
        ClearTimeMask();
    }

    public void SetTime(IEnumerator _timeCoroutine) // Stops the previous timing and begin a new timing
    {
        StopAllCoroutines();

        StartCoroutine(_timeCoroutine);
    }

    public void TickTime()
    {
        SetTime(TickIE());
    }

    public void PrepareTime(bool _withWaiting)
    {
        SetTime(PrepareTickIE(_withWaiting));
    }

    public void LearnTime()
    {
        SetTime(LearnTickIE());
    }

    public void TimeEnd()
    {
        SetTime(TimeEndingIE());
    }

    public void FillTime()
    {
        SetTime(FillUpTimeIE());
    }

    public void LevelEnd()
    {
        // Hides all three star slots and prize labels left from the previous result; the arrays
        // need at least three entries.
        for (int i = 0; i < 3; i++)
        {
            MenuManager.Instance.starsGO[i].SetActive(false);
            MenuManager.Instance.starsGOTAC[i].gameObject.SetActive(false);
        }

        // Read before any update, so it holds the stars from earlier attempts.
        byte oldStarsCount = StaticValues.levelsData.levels[Game.Game.currLevel].wonStars;
        MenuManager.Instance.ShowLevelFinishBox();
        for (int i = 0; i < oldStarsCount; i++)
        {
            MenuManager.Instance.starsGO[i].SetActive(true);
            MenuManager.Instance.starsGOAnimators[i].SetTrigger("StarFlash");
        }

        if (Game.Game.wonStars != 0)
        {
            float oldBestTime = StaticValues.levelsData.levels[Game.Game.currLevel].bestTime;
            float newBestTime = Time.time - startTime;
            // A stored 0 means no time yet: old 0 and new 14.2 store 14.2, while old 12 and new
            // 14.2 keep 12.
            StaticValues.levelsData.levels[Game.Game.currLevel].bestTime = newBestTime < oldBestTime || oldBestTime == 0 ? newBestTime : oldBestTime;

            if(Game.Game.wonStars > oldStarsCount)
            {
                StaticValues.levelsData.levels[Game.Game.currLevel].wonStars = Game.Game.wonStars;
                // Only newly earned stars count: going from 1 to 3 stars adds 2 to the total and
                // pays the prizes at indexes 1 and 2.
                Game.LevelData.wonStarsCount += (ushort)(Game.Game.wonStars - oldStarsCount);

                int levelPrize = 0;
                // Splits levels into two prize halves by length: with 40 levels, indexes 0 to 19
                // pay the first half's prizes and 20 to 39 the second's.
                int prizeGroupID = Game.Game.currLevel / (StaticValues.levelsData.levels.Length / 2);
                for (int i = oldStarsCount; i < Game.Game.wonStars; i++)
                {
                    levelPrize += Game.Game.PRIZES_FOR_STARS[prizeGroupID, i];
                }

                ShopManager.Coins += (uint)levelPrize;

                SaveManager.SaveMain();
            }

            // Coins are saved only when they changed, but levels are saved whenever any star was
            // won, since the best time may have changed.
            SaveManager.SaveLevels();

            // These rely on the button stored by LevelButton.SetLevel.
            LevelButton.RebuildCurrent();
            LevelButton.OpenNext();
            LevelButton.RebuildStarsText();
        }

        // Stops the tick so it loses no more stars and does not call GameOver. It then starts two
        // coroutines directly instead of through SetTime, so both run at once.
        StopAllCoroutines();

        // Ending
        StartCoroutine(TimeEndingIE());

        // Stars and blacky
        StartCoroutine(StarsShowing(oldStarsCount));
    }

    public void UpdateText()
    {
        timeText.text = Game.Game.score.ToString();
    }

    public void ClearText()
    {
        timeText.text = null;
    }

    public void ClearTimeMask()
    {
        timeSize.x = 0;
        timeTransform.sizeDelta = timeSize;
    }

    private void IncreaseTimeSize()
    {
        timeTransform.sizeDelta = timeSize;
        // Applies the size from the previous step before growing, so the shown width trails by one
        // frame; each loop ends by snapping to the exact end width.
        timeSize.x += m_swipeTimeSpeed * Time.deltaTime;
    }

    private IEnumerator StarsShowing(int _oldStarsCount)
    {
        // Nothing to show when the result did not beat the old star count.
        if(Game.Game.wonStars - _oldStarsCount <= 0)
        {
            yield break;
        }

        yield return waitWWTransitionStep1;
        yield return waitWWTransitionStep2;

        for (int i = _oldStarsCount; i < Game.Game.wonStars; i++)
        {
            MenuManager.Instance.starsGO[i].SetActive(true);
            MenuManager.Instance.starsGOAnimators[i].SetTrigger("Star");
            AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_STAR_SHOW);

            yield return waitWFSStars;
        }

        // Pads to three flash intervals: one new star gives one flash plus two waits, 1.2 s in
        // total, so the prize labels start at the same moment however many stars were new.
        int waitCorrectCount = 3 - (Game.Game.wonStars - _oldStarsCount);
        for (int i = 0; i < waitCorrectCount; i++)
        {
            yield return waitWFSStars;
        }

        int prizeGroupID = Game.Game.currLevel / (StaticValues.levelsData.levels.Length / 2);

        for (int i = _oldStarsCount; i < Game.Game.wonStars; i++)
        {            
            MenuManager.Instance.starsGOTAC[i].text.text = "+" + Game.Game.PRIZES_FOR_STARS[prizeGroupID, i].ToString();
            MenuManager.Instance.starsGOTAC[i].UseShowHide();

            yield return waitWFSStars;
        }
    }

    private IEnumerator TimeEndingIE()
    {
        SwipeController.locked = true;

        // At 1500 per second a 1000-wide bar runs out in about 0.67 s.
        while (timeSize.x < timeFullSizeX)
        {
            timeTransform.sizeDelta = timeSize;
            timeSize.x += TO_EMPTY_TIME_SPEED * Time.deltaTime;
            yield return null;
        }

        timeSize.x = timeFullSizeX;
        timeTransform.sizeDelta = timeSize;
    }

    private IEnumerator FillUpTimeIE()
    {
        // At 10000 per second a full 1000-wide bar empties in 0.1 s.
        while (timeSize.x > 0)
        {
            timeTransform.sizeDelta = timeSize;
            timeSize.x -= FILL_UP_TIME_SPEED * Time.deltaTime;
            yield return null;
        }

        timeSize.x = 0;
        timeTransform.sizeDelta = timeSize;
    }

    private IEnumerator TickIE()
    {
        // The nested yield runs the refill to completion before ticking starts.
        yield return FillUpTimeIE();

        if (Game.Game.isLevelMode == false)
        {
            while (timeSize.x < timeFullSizeX)
            {
                // Increasing of the time scale
                IncreaseTimeSize();

                yield return null;
            }
        }
        else
        {
            // Level timing starts after the refill, and LevelEnd measures the best time from here.
            startTime = Time.time;

            float nextLosePhase = STAR_LOSE_PHASE;

            while (timeSize.x < nextLosePhase)
            {
                IncreaseTimeSize();

                yield return null;
            }

            // There are three decrements in total: at width 425, at 850 and at full width. At
            // speed 500 from zero, the first comes after 0.85 s and the second after 1.7 s.
            Game.Game.wonStars--; // The first potential star loss
            DesignManager.Instance.LoseArrow(true);
            AudioManager.Instance.PlaySound(AudioManager.SOUND_ID_STAR_LOSE);

            nextLosePhase = 850f;

            while (timeSize.x < nextLosePhase)
            {
                IncreaseTimeSize();

                yield return null;
            }

            Game.Game.wonStars--; // The second potential star loss
            DesignManager.Instance.LoseArrow(false);
            AudioManager.Instance.PlaySound(AudioManager.SOUND_ID_STAR_LOSE);

            while (timeSize.x < timeFullSizeX)
            {
                IncreaseTimeSize();

                yield return null;
            }

            Game.Game.wonStars--; // The last potential star loss
        }

        timeSize.x = timeFullSizeX;
        timeTransform.sizeDelta = timeSize;

        Game.Game.Instance.GameOver();
    }

    private IEnumerator PrepareTickIE(bool _withWaiting)
    {
        SwipeController.locked = true;

        ClearText();

        Game.Game.Instance.SetLines(true);

        if(_withWaiting)
        {
            // The bar empties while the transition runs, and the countdown waits for the
            // transition to finish.
            yield return waitWWTransitionStep1;
            yield return FillUpTimeIE();
            yield return waitWWTransitionStep2;
        }
        else
        {
            yield return FillUpTimeIE();
        }

        // The countdown takes 0.2 s plus three 0.5 s letters, 1.7 s in total, before StartGame
        // runs and swipes unlock.
        yield return waitWFSBeforePrepare;
        prepareChar.gameObject.SetActive(true);

        prepareChar.sprite = DesignManager.Instance.prepareCharR;
        AudioManager.Instance.PlaySound(AudioManager.SOUND_ID_R);
        yield return waitWFSPrepare;
        prepareChar.sprite = DesignManager.Instance.prepareCharU;
        AudioManager.Instance.PlaySound(AudioManager.SOUND_ID_U);
        yield return waitWFSPrepare;
        prepareChar.sprite = DesignManager.Instance.prepareCharN;
        AudioManager.Instance.PlaySound(AudioManager.SOUND_ID_N);
        yield return waitWFSPrepare;
        
        prepareChar.gameObject.SetActive(false);

        Game.Game.Instance.SetLines(false);


        Game.Game.Instance.StartGame();

        SwipeController.locked = false;
    }

    private IEnumerator LearnTickIE()
    {
        SwipeController.locked = true;

        // Resets the bar straight to empty, without the refill animation.
        timeSize.x = 0;
        timeTransform.sizeDelta = timeSize;

        if (Game.Game.isLevelMode)
        {
            ClearText();
            DesignManager.Instance.SetArrowsActive(true);
        }
        else
        {
            UpdateText();
        }

        prepareChar.gameObject.SetActive(false);
        Game.Game.Instance.SetLines(false);

        yield return waitWWTransitionStep1;
        yield return waitWWTransitionStep2;

        // No timer runs here, but a level's time still counts from now.
        startTime = Time.time;
        SwipeController.locked = false;
    }
}
