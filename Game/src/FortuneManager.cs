/*
 * Runs a prize wheel. A horizontal swipe picks a prize index through randomCorrector, credits and
 * saves the coins at once, and then SpinWheelIE turns the wheel for ten seconds in the swipe's
 * direction so it lands on that slice's center. Each time the wheel crosses a slice border,
 * ArrowClick restarts ArrowClickIE to flick the pointer and play a click. Spin state is kept in
 * static fields, so CheckMouseDown must run before CheckMouseUp to record where the swipe started.
 * After a spin, isFortuneReady stays false until a finished ad from SetAndShowAds sets it back,
 * and CheckAdsButton shows either the swipe hint or the ad button to match.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FortuneManager : MonoBehaviour
{
    public static FortuneManager Instance;

    private const float ANIMATION_DURATION = 10f;
    private const float ANIMATION_DURATION_HALF = 5f;

    private const float ARROW_CLICK_ANGLE = 41f;
    private const float SPEED_ARROW_RATE = 1640;
    private const float SPEED_ARROW_BACK = 500f;
    /// <summary>
    /// Extra full turns added to every spin: 5 × 360 = 1800 degrees before the wheel reaches the
    /// target slice.
    /// </summary>
    private const int SPIN_SPACE = 360 * 5;

    /// <summary>
    /// Coin amount for each slice, by index; the spin result indexes this array and
    /// WHEEL_ANGLES_CENTERS together.
    /// </summary>
    static readonly int[] PRIZES = new int[] { 1000, 10, 25, 500, 10, 100, 25, 50 };

    private const byte PRIZES_COUNT = 8;
    private const float WHEEL_PIECE_ANGLE = 360f / PRIZES_COUNT;
    private const float WHEEL_PIECE_ANGLE_HALF = WHEEL_PIECE_ANGLE / 2f;
    /// <summary>
    /// Center of slice i is 22.5 + 45·i degrees, so index 3 sits at 157.5; the wheel's z rotation
    /// is set to one of these to show slice i under the arrow.
    /// </summary>
    static readonly float[] WHEEL_ANGLES_CENTERS = new float[] { 22.5f, 22.5f + 45f, 22.5f + 90f, 22.5f + 135f, 22.5f + 180f, 22.5f + 180f + 45f, 22.5f + 180 + 90f, 22.5f + 180f + 135f };

    [SerializeField]
    private Button buttonBack;
    [SerializeField]
    private Image imageWheel;
    [SerializeField]
    private Image imageArrow;
    [SerializeField]
    private CanvasGroupHiderController CGHCSwipeArrow;
    [SerializeField]
    private Button buttonAds;
    private Text buttonAdsText;
    private CanvasGroupHiderController buttonAdsCGHC;
    [SerializeField]
    private TextAnimationsController TACPrize;
    [SerializeField]
    private TextAnimationsController TACCoins;

    public static bool isFortuneReady = true;

    private static float startMousePosX;
    private static bool isSpinning;
    private static bool isRightDir;

    /// <summary>
    /// Eight values, one per PRIZES index, given to the corrector that CheckMouseUp draws the
    /// winning index from.
    /// </summary>
    private static SolneVan.Unity.RandomCorrector randomCorrector = new SolneVan.Unity.RandomCorrector(
        0,
        new float[]
        {
            2,
            25,
            12.5f,
            3,
            25,
            10,
            12.5f,
            10
        }
        );
    /// <summary>
    /// Index of the slice won by the current or last spin, read by SpinWheelIE for the target angle
    /// and the "+prize" text.
    /// </summary>
    private static int winPiece = 0;

    private RectTransform RTWheel, RTArrow;
    private static float nextAngleClick;
    private static Vector3 wheelAngle = Vector3.zero;
    private static Vector3 arrowAngle = Vector3.zero;
    private static float arrowSpeed;

    /// <summary>
    /// Holds the running pointer animation so ArrowClick can stop it before starting a new one.
    /// </summary>
    private static IEnumerator arrowClickIE;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        RTWheel = imageWheel.rectTransform;
        RTArrow = imageArrow.rectTransform;

        // Creates an initial iterator so the first ArrowClick has something to stop.
        arrowClickIE = ArrowClickIE();

        buttonAdsText = buttonAds.GetComponentInChildren<Text>();
        buttonAdsCGHC = buttonAds.GetComponent<CanvasGroupHiderController>();
    }
    private void Start()
    {
        UpdateText();

        // Starts the wheel on slice 0's center, so the first spin measures from 22.5 degrees.
        RTWheel.eulerAngles = Vector3.forward * WHEEL_ANGLES_CENTERS[0];

        TACPrize.gameObject.SetActive(false);
        CheckAdsButton(false);
    }

    public void UpdateText()
    {
        TACCoins.StopAllCoroutines();
        TACPrize.StopAllCoroutines();

        TACPrize.gameObject.SetActive(false);
        TACCoins.text.text = ShopManager.Coins.ToString();
    }
    public void CheckAdsButton(bool _useAnimation)
    {
        // Usable only while ad views remain and an ad reports ready; the label shows how many
        // views are left.
        buttonAds.interactable = StaticValues.adsCountFortune > 0 && AdsScript.AdsIsReady(true);
        buttonAdsText.text = StaticValues.adsCountFortune.ToString();

        // Exactly one of the two controls is visible: the swipe hint while a spin is available,
        // the ad button otherwise.
        buttonAds.gameObject.SetActive(!isFortuneReady);
        CGHCSwipeArrow.gameObject.SetActive(isFortuneReady);

        // With animation, UseHider(false) is called only on whichever control is now shown.
        if (_useAnimation)
        {
            if (isFortuneReady)
            {
                CGHCSwipeArrow.UseHider(false);
            }
            else
            {
                buttonAdsCGHC.UseHider(false);
            }
        }
    }
    public void SetAndShowAds()
    {
        // UI input stays off until the ad's finish action runs and turns it back on.
        MenuManager.Instance.SetActiveEventSystem(false);
        AdsScript.SetFinishedAction(
            () =>
            {
                isFortuneReady = true;

                // One ad view is used up and saved together with the restored spin.
                StaticValues.adsCountFortune--;
                SaveManager.SaveMain();

                CheckAdsButton(true);

                MenuManager.Instance.SetActiveEventSystem(true);
            }, true);

        AdsScript.ShowAds(true);
    }

    public void CheckMouseDown()
    {
        startMousePosX = Input.mousePosition.x;
    }
    public void CheckMouseUp()
    {
        // Ignores the swipe during a spin or when the free spin is already used.
        if (isSpinning || !isFortuneReady) { return; }

        isFortuneReady = false;

        // The prize is chosen and added to the coins before any animation; the spin only shows a
        // result that is already saved.
        ShopManager.Coins += (uint)PRIZES[winPiece = randomCorrector.GetSingleRandomNum(0, PRIZES_COUNT)];
        SaveManager.SaveMain();

        buttonBack.interactable = false;
        // Swipe direction comes from the X positions at press and release; equal positions count
        // as leftward.
        isRightDir = startMousePosX < Input.mousePosition.x;

        StopAllCoroutines();
        StartCoroutine(SpinWheelIE());

        isSpinning = true;
        CGHCSwipeArrow.UseHider(true);

        // Landing on the 1000-coin slice reports full progress for this achievement.
        if (PRIZES[winPiece] == 1000)
        {
            PlayServices.UnlockAchievement("YOUR_ACHIEVEMENT_ID_FORTUNE", 100f);
        }
    }

    private IEnumerator SpinWheelIE()
    {
        float _startAngle;

        // Reading eulerAngles gives the current angle in 0–360, which both distance formulas below
        // assume.
        wheelAngle = RTWheel.eulerAngles;
        float _passedTime = 0,
            _distanceHalf,
            _normalizedTime = 0;

        _startAngle = wheelAngle.z;

        if (isRightDir)
        {
            // The first tick comes half a slice past the start angle, then one every 45 degrees.
            nextAngleClick = wheelAngle.z + WHEEL_PIECE_ANGLE_HALF;
            // Half the forward travel. From 22.5 to slice 3: (1800 + 157.5 − 22.5) / 2 = 967.5, so
            // the full spin covers 1935 degrees and ends at 1957.5, which is 157.5 modulo 360.
            _distanceHalf = (SPIN_SPACE + WHEEL_ANGLES_CENTERS[winPiece] - wheelAngle.z) / 2;

            while ((_passedTime += Time.deltaTime) < ANIMATION_DURATION_HALF)
            {
                // First half eases in as d·t² with t going from 0 to 1; at t = 1 the wheel has
                // moved exactly d.
                wheelAngle.z = _distanceHalf * (_normalizedTime = _passedTime / ANIMATION_DURATION_HALF) * _normalizedTime + _startAngle;
                RTWheel.eulerAngles = wheelAngle;

                if (wheelAngle.z >= nextAngleClick)
                {
                    nextAngleClick += WHEEL_PIECE_ANGLE;

                    // Tick speed follows the easing factor: rising to 1640 at mid-spin, then
                    // falling back toward 0 in the second half.
                    arrowSpeed = SPEED_ARROW_RATE * _normalizedTime;
                    ArrowClick();
                }

                yield return null;
            }

            while ((_passedTime += Time.deltaTime) < ANIMATION_DURATION)
            {
                // Second half eases out as d·(2 − n²) with n going from 1 to 0, reaching 2d as the
                // time reaches ANIMATION_DURATION.
                wheelAngle.z = _distanceHalf * (2f - (_normalizedTime = 2f - _passedTime / ANIMATION_DURATION_HALF) * _normalizedTime) + _startAngle;
                RTWheel.eulerAngles = wheelAngle;

                if (wheelAngle.z >= nextAngleClick)
                {
                    nextAngleClick += WHEEL_PIECE_ANGLE;

                    arrowSpeed = SPEED_ARROW_RATE * _normalizedTime;
                    ArrowClick();
                }

                yield return null;
            }
        }
        else
        {
            // Mirror of the forward case: ticks fire as the angle falls below each border.
            nextAngleClick = wheelAngle.z - WHEEL_PIECE_ANGLE_HALF;
            // Negative half-distance. From 22.5 to slice 3: −(1800 + 22.5 + 202.5) / 2 = −1012.5,
            // ending at −2002.5, which is 157.5 modulo 360.
            _distanceHalf = -(SPIN_SPACE + wheelAngle.z + (360 - WHEEL_ANGLES_CENTERS[winPiece])) / 2;

            while ((_passedTime += Time.deltaTime) < ANIMATION_DURATION_HALF)
            {
                wheelAngle.z = _distanceHalf * (_normalizedTime = _passedTime / ANIMATION_DURATION_HALF) * _normalizedTime + _startAngle;
                RTWheel.eulerAngles = wheelAngle;

                if (wheelAngle.z <= nextAngleClick)
                {
                    nextAngleClick -= WHEEL_PIECE_ANGLE;

                    arrowSpeed = SPEED_ARROW_RATE * _normalizedTime;
                    ArrowClick();
                }

                yield return null;
            }

            while ((_passedTime += Time.deltaTime) < ANIMATION_DURATION)
            {
                wheelAngle.z = _distanceHalf * (2f - (_normalizedTime = 2f - _passedTime / ANIMATION_DURATION_HALF) * _normalizedTime) + _startAngle;
                RTWheel.eulerAngles = wheelAngle;

                if (wheelAngle.z <= nextAngleClick)
                {
                    nextAngleClick -= WHEEL_PIECE_ANGLE;

                    arrowSpeed = SPEED_ARROW_RATE * _normalizedTime;
                    ArrowClick();
                }

                yield return null;
            }
        }

        // Clearing the flag here lets the next CheckMouseUp pass its guard, though isFortuneReady
        // still blocks until an ad restores it.
        isSpinning = false;

        // Snaps to the exact center, because the last frame stops just before the full travel
        // time.
        wheelAngle.z = WHEEL_ANGLES_CENTERS[winPiece];
        RTWheel.eulerAngles = wheelAngle;

        TACCoins.UseTextRecount((int)ShopManager.Coins);
        // Places the "+prize" label just right of the coin text, using the width of the new coin
        // string plus 10 units.
        TACPrize.text.rectTransform.anchoredPosition = new Vector2(TACCoins.text.rectTransform.anchoredPosition.x + TextAnimationsController.GetTextBlockWidth(ShopManager.Coins.ToString(), TACCoins.text.font, TACCoins.text.fontSize) + ANIMATION_DURATION, TACPrize.text.rectTransform.anchoredPosition.y);
        TACPrize.text.text = "+" + PRIZES[winPiece];

        TACPrize.UseShowHide();

        CheckAdsButton(true);
        buttonBack.interactable = true;

        AudioManager.Instance.PlaySound("FortuneWheel");
    }

    private void ArrowClick()
    {
        // The pointer is reset to zero before the new coroutine starts, because ArrowClickIE reads
        // its start angle from RTArrow.
        StopCoroutine(arrowClickIE);
        RTArrow.eulerAngles = Vector3.zero;
        // A fresh iterator is needed because a finished or stopped iterator can't be run again.
        arrowClickIE = ArrowClickIE();
        StartCoroutine(arrowClickIE);
    }
    private IEnumerator ArrowClickIE()
    {
        arrowAngle = RTArrow.eulerAngles;

        if (isRightDir)
        {
            // Swings at the current arrowSpeed until the tilt reaches −41 degrees, then clamps
            // there and plays the click.
            while (arrowAngle.z > -ARROW_CLICK_ANGLE)
            {
                arrowAngle.z -= arrowSpeed * Time.deltaTime;
                RTArrow.eulerAngles = arrowAngle;

                yield return null;
            }

            arrowAngle.z = -ARROW_CLICK_ANGLE;
            RTArrow.eulerAngles = arrowAngle;
            AudioManager.Instance.PlaySound(AudioManager.SOUND_ID_ARROW_CLICK);

            // Returns toward 0 at a fixed 500 degrees per second, whatever the wheel's speed.
            while (arrowAngle.z < 0)
            {
                arrowAngle.z += SPEED_ARROW_BACK * Time.deltaTime;
                RTArrow.eulerAngles = arrowAngle;

                yield return null;
            }
        }
        else
        {
            while (arrowAngle.z < ARROW_CLICK_ANGLE)
            {
                arrowAngle.z += arrowSpeed * Time.deltaTime;
                RTArrow.eulerAngles = arrowAngle;

                yield return null;
            }

            arrowAngle.z = ARROW_CLICK_ANGLE;
            RTArrow.eulerAngles = arrowAngle;
            AudioManager.Instance.PlaySound(AudioManager.SOUND_ID_ARROW_CLICK);

            while (arrowAngle.z > 0)
            {
                arrowAngle.z -= SPEED_ARROW_BACK * Time.deltaTime;
                RTArrow.eulerAngles = arrowAngle;

                yield return null;
            }
        }

        // Clears any overshoot from the last return step.
        RTArrow.eulerAngles = Vector3.zero;
    }
}
