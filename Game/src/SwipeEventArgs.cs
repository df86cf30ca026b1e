/*
 * Carries a swipe's axis and direction; for vertical swipes, right means downward.
 */
using System;

public class SwipeEventArgs : EventArgs
{
    public bool isRightSwipe;

    public bool isDimensionX;

    public SwipeEventArgs(bool _isRightSwipe, bool _isDimensionX)
    {
        isRightSwipe = _isRightSwipe;
        isDimensionX = _isDimensionX;
    }
}
