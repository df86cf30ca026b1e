using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the shop's designs and puts the used ones on the boxes, the time bar, the background and
/// the sides. An id of -1 means no bought design is in use: the default one shows.
/// </summary>
public class DesignManager : MonoBehaviour
{
    public enum DesignType { BOX, TIME, BGS }

    public static DesignManager Instance;

    public BoxDesign[] boxDesigns;
    public TimeDesign[] timeDesigns;
    public BackgroundAndSidesDesign[] backgroundAndSidesDesigns;

    public Button buttonTapToRestart;
    public SpriteRenderer cornerLT;
    public Image timeBack;
    public Sprite miniStarGold;
    public Sprite prepareCharR, prepareCharU, prepareCharN;

    [SerializeField] private BoxDesign defaultBoxDesign;
    [SerializeField] private TimeDesign defaultTimeDesign;
    [SerializeField] private BackgroundAndSidesDesign defaultBGSDesign;

    [SerializeField] private SpriteRenderer[] boxRenderers;
    [SerializeField] private SpriteRenderer background;
    [SerializeField] private SpriteRenderer[] corners;
    [SerializeField] private Image timeFront;
    [SerializeField] private Image timeHatch;
    [SerializeField] private Text timeText;
    [SerializeField] private GameObject[] arrows; // The time bar's star marks

    public BackgroundAndSidesDesign CurrentBGSDesign { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        CurrentBGSDesign = defaultBGSDesign;
    }

    public void SetBoxDesign(int _id)
    {
        BoxDesign _design = _id < 0 ? defaultBoxDesign : boxDesigns[_id];
        for (int i = 0; i < boxRenderers.Length; i++)
        {
            boxRenderers[i].sprite = _design.box;
        }
    }

    public void SetTimeDesign(int _id)
    {
        TimeDesign _design = _id < 0 ? defaultTimeDesign : timeDesigns[_id];
        timeBack.sprite = _design.timeBack;
        timeFront.sprite = _design.timeFront;
        timeHatch.sprite = _design.timeHatch;
        timeText.color = _design.isBlackText ? Color.black : Color.white;
    }

    /// <summary>
    /// The sides take the new design when their lines are next set.
    /// </summary>
    public void SetBGSDesign(int _id)
    {
        CurrentBGSDesign = _id < 0 ? defaultBGSDesign : backgroundAndSidesDesigns[_id];
        background.sprite = CurrentBGSDesign.background;
        for (int i = 0; i < corners.Length; i++)
        {
            corners[i].sprite = CurrentBGSDesign.corner;
        }
    }

    /// <summary>
    /// Takes away the mark of the first or the second star lost.
    /// </summary>
    public void LoseArrow(bool _isFirst)
    {
        arrows[_isFirst ? 0 : 1].SetActive(false);
    }

    public void SetArrowsActive(bool _isActive)
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].SetActive(_isActive);
        }
    }
}
