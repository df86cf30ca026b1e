/*
 * Snaps a ScrollRect to evenly spaced pages after a drag or a button press by easing its
 * normalized position in a coroutine. The pages are the content's children, and page i sits at i
 * divided by the last index. isReversed mirrors the starting page and the button order.
 * OnBeginDrag stops any snap, and OnDragEnd picks a page and snaps to it. The optional switches
 * hold one button per page, and the button of the current page is made non-interactable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
[RequireComponent(typeof(EventTrigger))]
public class ScrollSnap : MonoBehaviour
{
    /// <summary>
    /// Lerp only approaches its target, so within this gap the position is set exactly and the loop
    /// ends.
    /// </summary>
    private const float DISTANCE_TO_CORRECT = 0.0001f;

    [SerializeField] private float speed;
    private int elemsCount;
    private int currElem;
    private float deltaPos;
    private float deltaOffset;
    private float nextPos;
    private bool isVertical;
    [SerializeField] private bool isReversed;

    private ScrollRect scrollRect;

    [SerializeField] private Button[] switches;
    private bool withSwitches;

    private void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
        // The last page index. Five children give 4, a deltaPos of 0.25 and a deltaOffset of about
        // 0.042.
        elemsCount = scrollRect.content.childCount - 1;
        deltaPos = 1f / elemsCount;
        // A drag has to pass a sixth of a page before it changes the page.
        deltaOffset = deltaPos / 6f;
        isVertical = scrollRect.vertical;
        currElem = isReversed ? elemsCount : 0;
        nextPos = isReversed ? 1 : 0;
        if (switches != null && switches.Length > 0)
        {
            if (isReversed)
                SolneVan.Unity.ArrayUtils.Reverse(ref switches);
            withSwitches = true;
            Switch(false);
        }
    }

    private IEnumerator SnapVertical()
    {
        while (true)
        {
            // Each frame closes speed times deltaTime of the remaining gap; a speed of 10 at 0.02
            // s per frame closes 20%.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, nextPos, Time.deltaTime * speed);

            if (Mathf.Abs(scrollRect.verticalNormalizedPosition - nextPos) <= DISTANCE_TO_CORRECT)
            {
                scrollRect.verticalNormalizedPosition = nextPos;
                break;
            }
            yield return null;
        }
    }

    private IEnumerator SnapHorizontal()
    {
        while (true)
        {
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, nextPos, Time.deltaTime * speed);

            if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - nextPos) <= DISTANCE_TO_CORRECT)
            {
                scrollRect.horizontalNormalizedPosition = nextPos;
                break;
            }
            yield return null;
        }
    }

    public void GoToStart()
    {
        // Stops a snap so it can't pull the position back. The old page's button is turned back on
        // before currElem changes.
        StopAllCoroutines();
        Switch(true);
        currElem = isReversed ? elemsCount : 0;
        Switch(false);
        if (isVertical)
            scrollRect.verticalNormalizedPosition = isReversed ? 1 : 0;
        else
            scrollRect.horizontalNormalizedPosition = isReversed ? 1 : 0;
    }

    public void GoToEnd()
    {
        StopAllCoroutines();
        Switch(true);
        currElem = isReversed ? 0 : elemsCount;
        Switch(false);
        if (isVertical)
            scrollRect.verticalNormalizedPosition = isReversed ? 0 :1;
        else
            scrollRect.horizontalNormalizedPosition = isReversed ? 0 : 1;
    }

    public void OnDragEnd()
    {
        var normPos = isVertical ? scrollRect.verticalNormalizedPosition : scrollRect.horizontalNormalizedPosition;

        // Moves at most one page per drag. With deltaPos 0.25 on page 1, a position of 0.292 or
        // more goes to page 2, 0.208 or less goes to page 0, and anything between returns to page
        // 1.
        if (currElem < elemsCount && normPos >= currElem * deltaPos + deltaOffset)
            ++currElem;
        else if (currElem > 0 && normPos <= currElem * deltaPos - deltaOffset)
            --currElem;

        MoveTo(currElem);
    }

    /// <summary>
    /// Doesn't stop a running snap; ClickToSwitch stops it before calling, and OnDragEnd follows
    /// OnBeginDrag, which stops it.
    /// </summary>
    public void MoveTo(int _toID)
    {
        currElem = _toID;
        nextPos = currElem * deltaPos;

        if (isVertical)
            StartCoroutine(SnapVertical());
        else
            StartCoroutine(SnapHorizontal());

        Switch(false);
    }

    public void ClickToSwitch(int _toID)
    {
        StopAllCoroutines();
        Switch(true);
        // Maps a button index to a position index. When reversed with elemsCount 4, _toID 1
        // becomes 3.
        MoveTo(isReversed ? elemsCount - _toID : _toID);
    }

    public void OnBeginDrag()
    {
        StopAllCoroutines();
        Switch(true);
    }

    /// <summary>
    /// Does nothing when no switches are set.
    /// </summary>
    private void Switch(bool _switchTo)
    {
        if(withSwitches)
            switches[currElem].interactable = _switchTo;
    }
}
