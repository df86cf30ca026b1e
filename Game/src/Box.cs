/*
 * Reacts to swipes on one sprite box. Awake subscribes to its SwipeController and judges each
 * swipe against the active sides of the parent Line's corrector, or of the column in level mode.
 * The handler updates the shared score and lock state, then starts a coroutine that slides the box
 * until it leaves the static bounds. When the slide ends, onEndSwipe ends the game, adds a line,
 * refreshes the line or marks the box finished. Normalize stops a running slide and clears the
 * per-box locks so the box can be reused.
 */
using System.Collections;
using UnityEngine;

public class Box : MonoBehaviour
{
    /// <summary>
    /// Units per second: each frame moves SWIPE_SPEED times Time.deltaTime, e.g. 25 × 0.02 = 0.5
    /// units at 50 frames per second.
    /// </summary>
    private const float SWIPE_SPEED = 25f;

    /// <summary>
    /// Added to TimeTick.swipeTimeSpeed on each accepted, non-doubled swipe in endless mode.
    /// </summary>
    private const int TIME_SPEED_INCREMENTOR = 5;

    /// <summary>
    /// Reused every frame; the slide sets only its own axis and zeroes the other once at the start.
    /// </summary>
    private Vector3 speedVector = Vector3.zero;

    [HideInInspector]
    public SwipeController boxSwipeController;

    [HideInInspector]
    public Transform boxTransform;

    private Line line;

    private SidesCorrector subSidesCorrector;

    [HideInInspector]
    public bool reachedEnd = false;

    /// <summary>
    /// Shared by every box to decide when a slide stops; assigned outside this class.
    /// </summary>
    public static float rightBoundsPoint;

    public static float topBoundsPoint;

    public static float bottomBoundsPoint;

    private bool isLast = false;

    /// <summary>
    /// Static, so only the first box to wake measures the sprite, and the size is also handed to
    /// Line.
    /// </summary>
    public static float boxHalfSpriteSize = 0f;

    public SidesCorrector column;

    /// <summary>
    /// Reused for each end-of-slide event, so no new arguments are allocated per swipe.
    /// </summary>
    private SwipeEventArgs swipeArgs = new SwipeEventArgs(false, false);

    private event SwipeController.SwipeEventHandler onEndSwipe;

    private void Awake()
    {
        boxTransform = transform;
        boxSwipeController = GetComponent<SwipeController>();
        // Zero means the size has not been measured yet.
        if (boxHalfSpriteSize == 0f)
        {
            boxHalfSpriteSize = GetComponent<SpriteRenderer>().sprite.bounds.size.y / 2f;
            Line.boxHalfSizeX = boxHalfSpriteSize;
        }
        line = GetComponentInParent<Line>();
        boxSwipeController.onSwipe += delegate (object o, SwipeEventArgs e)
        {
            // Blocks further swipes on this box until its end handler clears the flag or Normalize
            // runs.
            boxSwipeController.oneLocked = true;
            if (Game.Game.isLevelMode)
            {
                boxTransform.position += Vector3.forward;
                // Horizontal swipes are judged by the row's corrector, vertical ones by the
                // column's.
                subSidesCorrector = (e.isDimensionX ? line.sidesCorrector : column);
                if (subSidesCorrector.isRightActive && e.isRightSwipe)
                {
                    subSidesCorrector.SetWin(true);
                    AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_SWIPE);
                    Game.Game.currLevelScores--;
                }
                else if (subSidesCorrector.isLeftActive && !e.isRightSwipe)
                {
                    subSidesCorrector.SetWin(false);
                    Game.Game.currLevelScores--;
                    AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_SWIPE);
                }
                else
                {
                    // A swipe toward an inactive side locks all swipes globally and marks a loss;
                    // the box still slides out, and onEndSwipe then ends the game.
                    SwipeController.locked = true;
                    subSidesCorrector.SetLose(false);
                }
            }
            else
            {
                if (e.isRightSwipe == line.sidesCorrector.isRightActive || e.isRightSwipe != line.sidesCorrector.isLeftActive)
                {
                    if (!line.sidesCorrector.isRightDoubled && !line.sidesCorrector.isLeftDoubled)
                    {
                        // Doubled sides skip the speed-up and the new-line countdown, but the
                        // swipe still scores below.
                        TimeTick.swipeTimeSpeed += TIME_SPEED_INCREMENTOR;
                        if (Game.Game.haveNewLines)
                        {
                            // The swipe that brings toNewLine to zero or below locks input and
                            // flags this box as last, so its end handler adds the new line.
                            if (--Game.Game.toNewLine <= 0)
                            {
                                SwipeController.locked = true;
                                isLast = true;
                            }
                        }
                    }
                    line.sidesCorrector.SetWin(e.isRightSwipe);
                    Game.Game.score++;
                    TimeTick.Instance.UpdateText();
                    TimeTick.Instance.TickTime();
                    AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_SWIPE);
                }
                else
                {
                    SwipeController.locked = true;
                    line.sidesCorrector.SetLose(false);
                }
            }
            // The slide runs for accepted and losing swipes alike.
            StartCoroutine(Swipe(e.isRightSwipe, e.isDimensionX));
        };
        onEndSwipe += delegate (object o, SwipeEventArgs e)
        {
            if (Game.Game.isLevelMode)
            {
                // subSidesCorrector was set by the swipe that started this slide.
                if (subSidesCorrector.isLose)
                {
                    // A loss clears the stars; running out of level scores ends the level and
                    // keeps them.
                    Game.Game.wonStars = 0;
                    Game.Game.Instance.GameOver();
                }
                else if (Game.Game.currLevelScores <= 0)
                {
                    Game.Game.Instance.GameOver();
                }
            }
            else if (!line.sidesCorrector.isLose)
            {
                // The line refreshes only once one of its two boxes has already finished;
                // otherwise the box just marks reachedEnd.
                if (line.box.reachedEnd || line.doubleBox.reachedEnd)
                {
                    if (Game.Game.haveNewLines && Game.Game.toNewLine <= 0)
                    {
                        if (isLast)
                        {
                            SwipeController.locked = true;
                            Game.Game.Instance.AddNewLine();
                        }
                        // Returning here skips clearing oneLocked, so this box stays blocked until
                        // Normalize runs.
                        return;
                    }
                    line.UpdateLine();
                }
                reachedEnd = true;
            }
            else
            {
                Game.Game.Instance.GameOver();
            }
            boxSwipeController.oneLocked = false;
        };
    }

    public void Normalize()
    {
        StopAllCoroutines();
        // Level mode allows vertical swipes; endless mode restricts the box to left and right.
        boxSwipeController.onlyLeftRight = !Game.Game.isLevelMode;
        boxSwipeController.oneLocked = false;
        isLast = false;
    }

    /// <summary>
    /// Moves the box each frame along the swipe's axis until it leaves the bounds, then raises
    /// onEndSwipe once. A vertical swipe flagged right moves down, matching SwipeController, where
    /// a downward drag counts as right.
    /// </summary>
    private IEnumerator Swipe(bool _isRightSwipe, bool _isDimensionX)
    {
        if (_isDimensionX)
        {
            float _speed = _isRightSwipe ? SWIPE_SPEED : -SWIPE_SPEED;
            speedVector.y = 0;
            // The horizontal check passes only rightBoundsPoint to UnityUtils.InBounds.
            while (UnityUtils.InBounds(boxTransform.position.x, rightBoundsPoint))
            {
                speedVector.x = _speed * Time.deltaTime;
                boxTransform.Translate(speedVector);
                yield return null;
            }
        }
        else
        {
            float _speed = _isRightSwipe ? -SWIPE_SPEED : SWIPE_SPEED;
            speedVector.x = 0;
            // The vertical slide stops once y rises above topBoundsPoint or drops below
            // bottomBoundsPoint.
            while (boxTransform.position.y <= topBoundsPoint && boxTransform.position.y >= bottomBoundsPoint)
            {
                speedVector.y = _speed * Time.deltaTime;
                boxTransform.Translate(speedVector);
                yield return null;
            }
        }
        swipeArgs.isRightSwipe = _isRightSwipe;
        swipeArgs.isDimensionX = _isDimensionX;
        onEndSwipe(boxSwipeController, swipeArgs);
    }
}
