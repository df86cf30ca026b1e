/*
 * Fades UI elements in and out by driving a single alpha value from a coroutine, and for text it
 * also counts a shown number toward a new one. The base class owns the fade coroutine and the
 * HidingAlpha property. Every set of HidingAlpha raises onAlphaChanged, which each subclass
 * subscribes to in Awake so it can push the value onto its CanvasGroup, Image or Text. A caller
 * uses UseHider or UseShowHide on a subclass: the base part stops any running fade and builds a
 * new one, then the subclass sets the starting alpha and starts it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class AnimationsControllerBase : MonoBehaviour
{
    /// <summary>
    /// Written only through HidingAlpha, so every change reaches the subscribed handler.
    /// </summary>
    private float m_hidingAlpha;

    public float HideDuration
    {
        get { return hideDuration; }
    }

    protected float HidingAlpha
    {
        get { return m_hidingAlpha; }
        set
        {
            m_hidingAlpha = value;
            // Raised with a null sender on every set, even when the value repeats, so the handler
            // writes the alpha again on each frame of a fade.
            onAlphaChanged(null, EventArgs.Empty);
        }
    }

    public event EventHandler onAlphaChanged;

    [Header("Hiding parameters")]
    [SerializeField] [Range(0, 10)] protected float hideDuration = 1;
    [SerializeField] [Range(0, 10)] protected float waitTimeBetweenShowHide = 1;
    /// <summary>
    /// Peak alpha of a fade; LerpIE scales linearly between 0 and this value.
    /// </summary>
    [SerializeField] [Range(0.01f, 1)] protected float maxAlpha = 1;

    /// <summary>
    /// The current fade. It is kept here so the next Use call can stop it; the base only builds it
    /// and the subclass starts it.
    /// </summary>
    protected IEnumerator hiderIE;

    /// <summary>
    /// Activates the object first, which wakes one that has never been active so its subclass has
    /// its component and handler. Stops the previous fade before building a new one, so two fades
    /// never fight over the alpha; the subclass is expected to start hiderIE.
    /// </summary>
    public virtual void UseHider(bool _isHiding)
    {
        gameObject.SetActive(true);
        if (hiderIE != null) StopCoroutine(hiderIE);
        hiderIE = LerpIE(_isHiding);
    }

    /// <summary>
    /// Same order as UseHider, but it builds the fade-in, wait, fade-out sequence.
    /// </summary>
    public virtual void UseShowHide()
    {
        gameObject.SetActive(true);
        if (hiderIE != null) StopCoroutine(hiderIE);
        hiderIE = ShowHideIE();
    }

    /// <summary>
    /// Linear fade over hideDuration. When hiding with hideDuration 1 and maxAlpha 0.8, 0.25 s in
    /// leaves _passedTime at 0.75 and gives an alpha of 0.6. With hideDuration 0 neither loop body
    /// runs, so no division happens and the end value is set on the first step.
    /// </summary>
    private IEnumerator LerpIE(bool _isHiding)
    {
        var _passedTime = 0f;

        if (_isHiding)
        {
            _passedTime = hideDuration;
            // The time is reduced before the test, so the first frame is already below maxAlpha.
            // The loop exits before 0, and the line after it sets the exact end value.
            while ((_passedTime -= Time.deltaTime) > 0)
            {
                HidingAlpha = maxAlpha * (_passedTime / hideDuration);
                yield return null;
            }
            HidingAlpha = 0;
        }
        else
        {
            while ((_passedTime += Time.deltaTime) < hideDuration)
            {
                HidingAlpha = maxAlpha * (_passedTime / hideDuration);
                yield return null;
            }
            HidingAlpha = maxAlpha;
        }
    }

    private IEnumerator ShowHideIE()
    {
        // A nested IEnumerator runs to its end before the next step, so the whole sequence lasts
        // about twice hideDuration plus waitTimeBetweenShowHide.
        yield return LerpIE(false);
        yield return new WaitForSeconds(waitTimeBetweenShowHide);
        yield return LerpIE(true);
    }
}

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupHiderController : AnimationsControllerBase
{
    [HideInInspector] public CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // Subscribed in Awake, which the base Use methods' activation runs at the latest, so the
        // handler exists before HidingAlpha is set.
        onAlphaChanged += CanvasGroupHiderController_onAlphaChanged;
    }

    private void CanvasGroupHiderController_onAlphaChanged(object sender, EventArgs e)
    {
        canvasGroup.alpha = HidingAlpha;
    }

    public override void UseHider(bool _isHiding)
    {
        base.UseHider(_isHiding);

        // Sets the starting alpha in the same call as the activation, so the object never shows a
        // frame at its old alpha.
        HidingAlpha = _isHiding ? maxAlpha : 0;
        canvasGroup.gameObject.SetActive(true);
        // Started only after the starting alpha is set, so the first fade step continues from that
        // value.
        StartCoroutine(hiderIE);
    }

    public override void UseShowHide()
    {
        base.UseShowHide();

        HidingAlpha = 0;
        canvasGroup.gameObject.SetActive(true);
        StartCoroutine(hiderIE);
    }
}

[RequireComponent(typeof(Image))]
public class ImageAnimationsController : AnimationsControllerBase
{
    [HideInInspector] public Image image;

    /// <summary>
    /// Copy of the Image color taken at each Use call; the fade changes only its alpha and keeps
    /// the RGB the Image had at that moment.
    /// </summary>
    private Color imageColor;

    private void Awake()
    {
        image = GetComponent<Image>();
        onAlphaChanged += ImageAnimationsController_onAlphaChanged;
    }

    private void ImageAnimationsController_onAlphaChanged(object sender, EventArgs e)
    {
        imageColor.a = HidingAlpha;
        image.color = imageColor;
    }

    public override void UseHider(bool _isHiding)
    {
        base.UseHider(_isHiding);

        // Taken before HidingAlpha is set, because the setter's handler writes imageColor back to
        // the Image; setting HidingAlpha first would apply a stale cached color.
        imageColor = image.color;
        HidingAlpha = _isHiding ? maxAlpha : 0;
        image.gameObject.SetActive(true);
        StartCoroutine(hiderIE);
    }

    public override void UseShowHide()
    {
        base.UseShowHide();

        imageColor = image.color;
        HidingAlpha = 0;
        image.gameObject.SetActive(true);
        StartCoroutine(hiderIE);
    }
}

[RequireComponent(typeof(Text))]
public class TextAnimationsController : AnimationsControllerBase
{
    [Range(0, 1)]
    [SerializeField] private float waitTimeBeforeRecount = 0;

    [HideInInspector] public Text text;

    private Color textColor;
    private IEnumerator textRecountIE;

    [Space(10)]
    [Header("Recount parameters")]
    [Range(0, 10)]
    [SerializeField] private float textRecountDuration = 1;

    private void Awake()
    {
        text = GetComponent<Text>();
        onAlphaChanged += TextAnimationsController_onAlphaChanged;
    }

    private void TextAnimationsController_onAlphaChanged(object sender, EventArgs e)
    {
        textColor.a = HidingAlpha;
        text.color = textColor;
    }

    public override void UseHider(bool _isHiding)
    {
        base.UseHider(_isHiding);

        // Same ordering rule as the Image subclass: the color is cached before the setter's
        // handler writes it back.
        textColor = text.color;
        HidingAlpha = _isHiding ? maxAlpha : 0;
        text.gameObject.SetActive(true);
        StartCoroutine(hiderIE);
    }

    public override void UseShowHide()
    {
        base.UseShowHide();

        textColor = text.color;
        HidingAlpha = 0;
        text.gameObject.SetActive(true);
        StartCoroutine(hiderIE);
    }

    /// <summary>
    /// Stops a running count first, so two counts never write the text at the same time.
    /// </summary>
    public void UseTextRecount(int _newNum)
    {
        if (textRecountIE != null) StopCoroutine(textRecountIE);
        textRecountIE = TextRecountIE(_newNum);
        text.gameObject.SetActive(true);
        StartCoroutine(textRecountIE);
    }

    private IEnumerator TextRecountIE(int _newNum)
    {
        int _num; float _distance;
        // Counting happens only when the current text parses as an int and the distance is
        // nonzero; otherwise the text is left exactly as it was, and _newNum is not written.
        if (int.TryParse(text.text, out _num)
            && (_distance = SolneVan.Unity.MathUtils.GetDistance(_num, _newNum)) != 0)
        {
            // Writes the parsed number back, so text such as "007" shows as "7" during the wait.
            text.text = _num.ToString();
            yield return new WaitForSeconds(waitTimeBeforeRecount);
            // Gives _distance the sign of the direction, negative when counting down.
            _distance *= _num < _newNum ? 1 : -1;
            var _passedTime = 0f;
            while ((_passedTime += Time.deltaTime) < textRecountDuration)
            {
                // With _num 10 and a _distance of 10, half the duration shows 15. The int cast
                // truncates toward zero.
                text.text = ((int)(_num + _distance * (_passedTime / textRecountDuration))).ToString();
                yield return null;
            }
            // The loop stops before the full duration, so the exact target is written here.
            text.text = _newNum.ToString();
        }
    }

    public static int GetTextBlockWidth(Text _text) { return GetTextBlockWidth(_text.text, _text.font, _text.fontSize); }

    /// <summary>
    /// Adds up each character's advance at the font's own size, then scales by the ratio of
    /// rendering size to font size. Advances totalling 100 at font size 20 rendered at size 30 give
    /// 150.
    /// </summary>
    public static int GetTextBlockWidth(string _text, Font _font, int _renderingFontSize)
    {
        var _ci = new CharacterInfo();
        var textLength = 0;

        for (int i = 0; i < _text.Length; i++)
        {
            _font.GetCharacterInfo(_text[i], out _ci);
            textLength += _ci.advance;
        }

        // The float cast avoids integer division of the two sizes; the product is truncated to
        // int.
        return (int)(textLength * ((float)_renderingFontSize / _font.fontSize));
    }
}
