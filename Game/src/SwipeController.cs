/*
 * Turns mouse drags on this object into SwipeEventArgs for onSwipe subscribers. A swipe fires
 * mid-drag once the offset from the press point passes SWIPE_OFFSET, or on release if the drag
 * fired none. isDragged makes each press fire at most once. The static locked flag blocks every
 * controller, while oneLocked blocks only this one.
 */
using UnityEngine;

public class SwipeController : MonoBehaviour
{
    public delegate void SwipeEventHandler(object sender, SwipeEventArgs e);

    /// <summary>
    /// Screen pixels of movement needed before a drag counts as a swipe.
    /// </summary>
    private const float SWIPE_OFFSET = 40f;

    public bool onlyLeftRight = true;

    public static bool locked = false;

    [HideInInspector]
    public bool oneLocked = false;

    private bool isDragged = false;

    private Vector3 startSwipe;

    private Vector3 offsetSwipe;

    /// <summary>
    /// Shared argument instances; in the vertical ones, right means downward.
    /// </summary>
    private static readonly SwipeEventArgs swipeTop = new SwipeEventArgs(false, false);

    private static readonly SwipeEventArgs swipeBottom = new SwipeEventArgs(true, false);

    private static readonly SwipeEventArgs swipeLeft = new SwipeEventArgs(false, true);

    private static readonly SwipeEventArgs swipeRight = new SwipeEventArgs(true, true);

    public event SwipeEventHandler onSwipe;

    public void ClearAllEvents()
    {
        onSwipe = null;
    }

    private void OnMouseDown()
    {
        if (locked)
        {
            // A press that starts while locked is treated as used, so its release fires nothing
            // even if the lock lifts in between.
            isDragged = true;
            return;
        }
        startSwipe = Input.mousePosition;
    }

    private void OnMouseDrag()
    {
        if (!oneLocked && !isDragged && !locked)
        {
            if (onlyLeftRight)
            {
                offsetSwipe.x = Input.mousePosition.x - startSwipe.x;
                if (offsetSwipe.x > SWIPE_OFFSET)
                {
                    onSwipe(this, swipeRight);
                    isDragged = true;
                    return;
                }
                if (offsetSwipe.x < -SWIPE_OFFSET)
                {
                    onSwipe(this, swipeLeft);
                    isDragged = true;
                    return;
                }
            }
            else
            {
                offsetSwipe = Input.mousePosition - startSwipe;
                // Horizontal is tested first, so a drag past the threshold on both axes, e.g.
                // offset (50, 60), fires swipeRight.
                if (offsetSwipe.x > SWIPE_OFFSET)
                {
                    onSwipe(this, swipeRight);
                    isDragged = true;
                    return;
                }
                if (offsetSwipe.x < -SWIPE_OFFSET)
                {
                    onSwipe(this, swipeLeft);
                    isDragged = true;
                    return;
                }
                if (offsetSwipe.y > SWIPE_OFFSET)
                {
                    onSwipe(this, swipeTop);
                    isDragged = true;
                    return;
                }
                if (offsetSwipe.y < -SWIPE_OFFSET)
                {
                    onSwipe(this, swipeBottom);
                    isDragged = true;
                }
            }
        }
    }

    private void OnMouseUp()
    {
        if (!oneLocked && !isDragged && !locked)
        {
            if (onlyLeftRight)
            {
                // A release below the threshold still fires: any positive x offset is right, and
                // zero or negative is left.
                onSwipe(this, new SwipeEventArgs(Input.mousePosition.x - startSwipe.x > 0f, true));
            }
            else
            {
                offsetSwipe = Input.mousePosition - startSwipe;
                // The larger axis wins and ties go vertical; offset (10, -30) gives a vertical
                // swipe with isRightSwipe true, because downward counts as right.
                bool _isDimensionX = Mathf.Abs(offsetSwipe.x) > Mathf.Abs(offsetSwipe.y);
                onSwipe(this, new SwipeEventArgs(_isDimensionX ? (offsetSwipe.x > 0f) : (offsetSwipe.y < 0f), _isDimensionX));
            }
        }
        // Cleared on every release so the next press can swipe again.
        isDragged = false;
    }
}
