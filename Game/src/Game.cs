/*
 * Sets up and runs one play on static state that other classes read directly. RebuildGame resets
 * the score, stars and time speed, works out the playing field below the time bar and between the
 * sides, and hides every pooled line and column. It then either builds a level from its row,
 * column and box pairs or shows one endless line. PlayEndless calls it before handing over to the
 * clock and the menu. AddNewLine grows endless play one line at a time, and GameOver settles each
 * play exactly once.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Lays out a play (the endless lines, or a level's rows, columns and boxes), starts it and
    /// ends it.
    /// </summary>
    public class Game : MonoBehaviour
    {
        public static Game Instance;

        /// <summary>
        /// Coins for the first, second and third star of a level, in the first and the second
        /// half of the levels.
        /// </summary>
        public static readonly int[,] PRIZES_FOR_STARS = new int[,] { { 10, 20, 30 }, { 20, 40, 60 } };

        /// <summary>
        /// Every endless line, the first included, waits for ten right swipes; RebuildGame and
        /// AddNewLine both reset toNewLine to this.
        /// </summary>
        private const int SWIPES_TO_NEW_LINE = 10;
        /// <summary>
        /// PlayerPrefs key where GameOver stores 0 once a game has ended.
        /// </summary>
        private const string I_STILL_LEARN = "StillLearn";

        /// <summary>
        /// RebuildGame sets all of these except stillLearn, currLevel and the two ad counters,
        /// which carry over from play to play; toNewLine is set only in endless play.
        /// </summary>
        public static bool isLevelMode;
        public static bool isGameOver;
        public static bool stillLearn;
        public static bool haveNewLines;
        public static bool canDouble;
        public static int currLevel;
        public static int score;
        public static int currLevelScores; // The right swipes still owed in a level
        public static int toNewLine; // The right swipes before a new line joins
        /// <summary>
        /// Starts at 3 in every play; GameOver treats 0 in a level as a loss.
        /// </summary>
        public static byte wonStars;
        public static Rect gameField;
        public static int toShowAds = 6, toShowAdsLevels = 10; // Games or levels before the next ad

        /// <summary>
        /// Pools reused by every play: endless shows lines from index 0 up, and a level uses lines
        /// as its rows and columns from index 0 up.
        /// </summary>
        [SerializeField] private Line[] lines;
        [SerializeField] private SidesCorrector[] columns;

        /// <summary>
        /// GetLineY and GetLineScale divide by this, so it must be set before they run; a level
        /// leaves it unchanged.
        /// </summary>
        private int linesCount;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        /// <summary>
        /// The Play button: an endless game, as a level button starts a level.
        /// </summary>
        public void PlayEndless()
        {
            // The camera comes back on and the gray look from a lost game is cleared before the
            // field is rebuilt.
            StaticValues.mainCameraGO.SetActive(true);
            GrayScaleEffect.Instance.ResetEffect();

            RebuildGame(false);

            // Only GameOver clears stillLearn, so the learning clock keeps running until a game
            // ends.
            if (stillLearn == false)
            {
                TimeTick.Instance.PrepareTime(true);
            }
            else
            {
                TimeTick.Instance.LearnTime();
            }

            MenuManager.Instance.HideMenu();
        }

        public void RebuildGame(bool _isLevelMode)
        {
            isLevelMode = _isLevelMode;
            isGameOver = false;
            score = 0;
            // All three stars at the start. The swipe time speed returns to its start value, which
            // a level's own time may replace in BuildLevel.
            wonStars = 3;
            currLevelScores = 0;
            TimeTick.swipeTimeSpeed = TimeTick.START_SWIPE_TIME_SPEED;
            DesignManager.Instance.buttonTapToRestart.gameObject.SetActive(false);
            // Star marks on the time bar show only in level mode.
            DesignManager.Instance.SetArrowsActive(_isLevelMode);

            // The field lies between the sides and below the time bar.
            float _top = StaticValues.cameraHalfHeight - UnityUtils.GetRealSizeOrPositionOfUI(DesignManager.Instance.timeBack.rectTransform, DesignManager.Instance.timeBack.canvas).y;
            // Example: with cameraHalfHeight 5 and a time bar 0.625 units tall, _top is 4.375 and
            // the field runs from y -5 to 4.375. Its left edge sits one side-sprite width in from
            // the screen edge, and its width loses two side widths.
            gameField = new Rect(-StaticValues.cameraHalfWidth + SidesCorrector.sideSpriteHalfSizeX * 2, -StaticValues.cameraHalfHeight,
                StaticValues.cameraWidth - SidesCorrector.sideSpriteHalfSizeX * 4, _top + StaticValues.cameraHalfHeight);
            // Box limits lie half a box sprite beyond the camera's right and top edges; the bottom
            // limit mirrors the top one.
            Box.rightBoundsPoint = StaticValues.cameraHalfWidth + Box.boxHalfSpriteSize;
            Box.topBoundsPoint = StaticValues.cameraHalfHeight + Box.boxHalfSpriteSize;
            Box.bottomBoundsPoint = -Box.topBoundsPoint;

            // Everything from the previous play is reset and hidden first. The chosen mode then
            // turns on only what it uses.
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].Normalize();
                lines[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i].gameObject.SetActive(false);
            }

            if (_isLevelMode)
            {
                // currLevel must already point at the level, and the return skips the endless
                // setup.
                BuildLevel(StaticValues.levelsData.levels[currLevel]);
                return;
            }

            haveNewLines = true;
            canDouble = false;
            toNewLine = SWIPES_TO_NEW_LINE;
            // Set before GetLineY and GetLineScale: one line sits at the field's vertical middle
            // with scale 2 / 2 = 1.
            linesCount = 1;
            lines[0].gameObject.SetActive(true);
            lines[0].lineTransform.localPosition = Vector2.up * GetLineY(0);
            lines[0].ScaleLine(GetLineScale());
            lines[0].GenerateLine();
        }

        /// <summary>
        /// True hides the sides (while R-U-N counts down), false shows them.
        /// </summary>
        public void SetLines(bool _isHidden)
        {
            // One index walks the rows' sides and then the columns: with 4 lines, i = 5 is
            // columns[1].
            for (int i = 0; i < lines.Length + columns.Length; i++)
            {
                SidesCorrector _sides = i < lines.Length ? lines[i].sidesCorrector : columns[i - lines.Length];
                if (_sides.gameObject.activeSelf)
                {
                    if (_isHidden)
                    {
                        _sides.HideLine();
                    }
                    else
                    {
                        _sides.SetLine();
                    }
                }
            }
        }

        public void StartGame()
        {
            AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_GAME_START);

            if (isLevelMode)
            {
                TimeTick.Instance.TickTime();
            }
            else
            {
                TimeTick.Instance.UpdateText();
            }
        }

        /// <summary>
        /// Endless: one more line joins and every line moves and shrinks to make room.
        /// </summary>
        public void AddNewLine()
        {
            // Shows the line at the old count, then counts it; haveNewLines turns false once the
            // last pooled line is shown.
            lines[linesCount++].gameObject.SetActive(true);
            haveNewLines = linesCount < lines.Length;
            canDouble = true;
            toNewLine = SWIPES_TO_NEW_LINE;

            for (int i = 0; i < linesCount; i++)
            {
                lines[i].NormalizeBoxes();
                lines[i].LerpLine(GetLineY(i), GetLineScale());
                lines[i].sidesCorrector.SetLine();
            }

            AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_NEW_LINE);
            // Invoke finds UnlockSwipes by this name, so swipes reopen only after the lines finish
            // moving.
            Invoke("UnlockSwipes", Line.LERP_TIME);
        }

        public void GameOver()
        {
            // A second call in the same play returns here, so sounds, counters and the record
            // apply once.
            if (isGameOver)
            {
                return;
            }

            isGameOver = true;
            SwipeController.locked = true;

            // The lose sound and gray look come with every endless end and with a level that lost
            // all its stars.
            if (!isLevelMode || wonStars == 0)
            {
                AudioManager.Instance.PlaySoundShot(AudioManager.SOUND_ID_LOSE);
                GrayScaleEffect.Instance.ReEnable();
            }

            if (isLevelMode)
            {
                toShowAdsLevels--;
                TimeTick.Instance.LevelEnd();
            }
            else
            {
                toShowAds--;
                TimeTick.Instance.TimeEnd();
                PlayServices.SaveLeaderboardRecord(score);
                DesignManager.Instance.buttonTapToRestart.gameObject.SetActive(true);
            }

            if (stillLearn)
            {
                stillLearn = false;
                PlayerPrefs.SetInt(I_STILL_LEARN, 0);
            }
        }

        private void UnlockSwipes()
        {
            // Keeps swipes locked if the game ended while the lines were moving.
            if (!isGameOver)
            {
                SwipeController.locked = false;
            }
        }

        /// <summary>
        /// Rows from the top and columns from the left, each box in its row at its column.
        /// </summary>
        private void BuildLevel(LevelData _level)
        {
            haveNewLines = false;
            canDouble = false;

            // Each row and column takes two entries for its two sides, so a length of 6 gives 3;
            // an odd last entry is dropped.
            int _rowsCount = _level.rows.Length / 2;
            int _columnsCount = _level.columns.Length / 2;
            for (int i = 0; i < _columnsCount; i++)
            {
                columns[i].gameObject.SetActive(true);
                columns[i].transform.localPosition = Vector2.right * GetColumnX(i, _columnsCount);
                columns[i].SetLevelSides(_level.columns[i * 2], _level.columns[i * 2 + 1]);
            }

            int[] _boxesInRow = new int[_rowsCount];
            for (int i = 0; i < _rowsCount; i++)
            {
                lines[i].gameObject.SetActive(true);
                // Spaced by _rowsCount rather than linesCount, because a level does not set
                // linesCount: row 0 of 2 sits a quarter of the field's height below its top.
                lines[i].lineTransform.localPosition = Vector2.up * (gameField.yMax - gameField.height * (i + 0.5f) / _rowsCount);
                lines[i].sidesCorrector.SetLevelSides(_level.rows[i * 2], _level.rows[i * 2 + 1]);
                // Only the boxes the level lists are turned on by the loop below.
                lines[i].box.gameObject.SetActive(false);
            }

            for (int i = 0; i < _level.boxes.Length; i += 2)
            {
                Line _line = lines[_level.boxes[i]];
                // The boxes listed for a row take box, doubleBox and tripleBox in turn: {0, 2, 0,
                // 1} puts row 0's box at column 2 and its doubleBox at column 1.
                Box _box = new Box[] { _line.box, _line.doubleBox, _line.tripleBox }[_boxesInRow[_level.boxes[i]]++];
                _box.gameObject.SetActive(true);
                _box.boxTransform.localPosition = Vector2.right * GetColumnX(_level.boxes[i + 1], _columnsCount);
                _box.column = columns[_level.boxes[i + 1]];
            }

            // A time of 0 keeps the start speed set in RebuildGame.
            if (_level.time > 0)
            {
                TimeTick.setTimeSpeedFromSeconds = _level.time;
            }
        }

        private float GetColumnX(int _column, int _columnsCount)
        {
            // Centres of equal slices: with a width of 6 starting at x = -3 and 3 columns, column
            // 0 sits at -2 and column 2 at 2.
            return gameField.x + gameField.width * (_column + 0.5f) / _columnsCount;
        }

        private float GetLineY(int _line)
        {
            return gameField.yMax - gameField.height * (_line + 0.5f) / linesCount;
        }

        private float GetLineScale()
        {
            // Shrinks as lines join: 1 for one line, 2/3 for two, 0.4 for four.
            return 2f / (linesCount + 1);
        }
    }
}
