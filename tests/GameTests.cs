/*
 * xUnit tests that run the game on the stub engine. A Play helper launches the game and taps or
 * swipes objects found by path, and Engine.Wait moves time on. Assertions read three things:
 * static state such as StaticValues, Game.Game, TimeTick and SwipeController.locked; the scene
 * through Engine.Find; and the console lines that the stubs and services print, such as "[sound]
 * ...", "[play games] ..." and "[ads] ...". Because this state is static and shared, tests that
 * build objects without Play call Engine.Unload to leave no scene behind.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The launch, the menus and the endless game, and the rules they rest on.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Two launches in one Play. After the first, the test expects 40 levels loaded, first play
        /// and learn mode both on, the preview sound queued 0.4 s late, a sign-in, the preview gone
        /// behind the main menu, and all three save keys written. The second launch must then see
        /// the saves and turn isFirstPlay off.
        /// </summary>
        [Fact]
        public void Launch_FirstWritesSavesAndSignsIn_LaterLoadsThem()
        {
            using (Play _play = new Play())
            {
                _play.Launch();
                Assert.Equal(40, StaticValues.levelsData.levels.Length);
                Assert.True(StaticValues.isFirstPlay && Game.Game.stillLearn);
                Assert.Contains("[sound] Preview in 0.4s", _play.Output);
                Assert.Contains("[play games] signed in", _play.Output);
                Assert.Null(Engine.Find("Preview"));
                Assert.True(Engine.Find("MainMenu") != null);
                Assert.True(PlayerPrefs.HasKey("MainSave") && PlayerPrefs.HasKey("ShopSave") && PlayerPrefs.HasKey("LevelsSave"));

                _play.Launch();
                Assert.False(StaticValues.isFirstPlay);
                // The last sign-in worked, so this launch signs in again.
                Assert.Equal(2, _play.Output.Split("signed in").Length - 1);
            }
        }

        [Fact]
        public void Menus_OpenAndCloseWithTransitions_InputBlockedMeanwhile()
        {
            using (Play _play = new Play())
            {
                _play.Launch();
                foreach (string _menu in new[] { "Levels", "Shop", "Fortune" })
                {
                    // Engine.Tap followed by Engine.Wait(0.1f) leaves the test 0.1 s into the
                    // opening transition, where input must be off.
                    Engine.Tap(_play.Find(_menu));
                    Engine.Wait(0.1f);
                    Assert.True(AnimatorEvents.InTransition && !EventSystem.current.enabled);
                    // A tap while the transition runs does nothing.
                    _play.Tap(_menu + "Menu/Back");
                    Assert.True(EventSystem.current.enabled && Engine.Find("MainMenu") == null && Engine.Find(_menu + "Menu") != null);
                    // This Back comes after input is back on, so it closes the menu and returns to
                    // the main menu; the loop then opens the next menu from there.
                    _play.Tap(_menu + "Menu/Back");
                    Assert.True(Engine.Find(_menu + "Menu") == null && Engine.Find("MainMenu") != null);
                }
            }
        }

        /// <summary>
        /// The first game after launch is in learn mode. A wrong swipe ends it with score 0 and
        /// clears learn mode. The restart that follows plays the R-U-N countdown, one right swipe
        /// scores 1 and raises the swipe speed by 5, and three idle seconds end that game.
        /// </summary>
        [Fact]
        public void Endless_LearnGameThenCountdownScoreAndEnd()
        {
            using (Play _play = new Play())
            {
                _play.Launch();
                _play.Tap("Play");
                // Learn mode: no countdown, the sides show at once.
                Assert.DoesNotContain("[sound] R", _play.Output);
                Assert.False(SwipeController.locked);
                Line _line = _play.Find("Line0").GetComponent<Line>();
                // The ternary swipes away from the active side: with the right side active, dx is
                // -100, a left swipe, which loses.
                _play.Swipe("Line0/Box", _line.sidesCorrector.isRightActive ? -100 : 100, 0);
                Assert.True(Game.Game.isGameOver);
                Assert.Contains("[sound] Lose", _play.Output);
                Assert.Contains("[play games] score 0", _play.Output);
                Assert.False(Game.Game.stillLearn);

                _play.Tap("TapToRestart");
                Assert.Null(Engine.Find("Main Camera"));
                _play.Tap("Restart", 2.5f);
                // Carriage returns are removed so the check holds whichever line ending the
                // console writes.
                Assert.Contains("[sound] R\n[sound] U\n[sound] N\n[sound] GameStart", _play.Output.Replace("\r", ""));
                _play.Swipe("Line0/Box", _line.sidesCorrector.isRightActive ? 100 : -100, 0);
                Assert.Equal("1", _play.Find("TimeText").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal(TimeTick.START_SWIPE_TIME_SPEED + 5, TimeTick.swipeTimeSpeed);
                // Nothing more is swiped: the time runs out.
                Engine.Wait(3);
                Assert.True(Game.Game.isGameOver);
                Assert.Contains("[play games] score 1", _play.Output);
                Assert.True(_play.Find("TapToRestart") != null);
            }
        }

        /// <summary>
        /// Before each of the ten correct swipes, toNewLine must read 10 - i, so 10, 9, ... 1; the
        /// tenth swipe adds Line1, allows doubles and resets the count to 10.
        /// </summary>
        [Fact]
        public void Endless_NewLineAfterTenRightSwipes_DoubledSideTakesTwoBoxes()
        {
            using (Play _play = new Play())
            {
                _play.Launch();
                _play.Tap("Play");
                Line _line = _play.Find("Line0").GetComponent<Line>();
                for (int i = 0; i < 10; i++)
                {
                    Assert.Equal(10 - i, Game.Game.toNewLine);
                    _play.Swipe("Line0/Box", _line.sidesCorrector.isRightActive ? 100 : -100, 0);
                }
                Assert.True(_play.Find("Line1") != null && Game.Game.canDouble);
                Assert.Equal(10, Game.Game.toNewLine);
                Assert.Contains("[sound] NewLine", _play.Output);
                Engine.Wait(0.5f);

                // A doubled right side: the first box keeps it open and doesn't speed the time up.
                _line.sidesCorrector.SetLevelSides(0, 2);
                _line.doubleBox.gameObject.SetActive(true);
                _line.doubleBox.reachedEnd = false;
                int _speed = TimeTick.swipeTimeSpeed;
                _play.Swipe("Line0/Box", 100, 0, 0.1f);
                Assert.True(_line.sidesCorrector.isRightActive && !_line.sidesCorrector.isRightDoubled);
                Assert.Equal(_speed, TimeTick.swipeTimeSpeed);
                // Swiping the second box finishes the doubled side. Only then does the speed rise
                // by 5. The score is 12, the ten earlier swipes plus both boxes, and toNewLine is
                // 9, so the doubled side counts as one step toward a new line.
                _play.Swipe("Line0/DoubleBox", 100, 0, 0.1f);
                Assert.Equal(_speed + 5, TimeTick.swipeTimeSpeed);
                Assert.Equal(12, Game.Game.score);
                Assert.Equal(9, Game.Game.toNewLine);
                Assert.False(Game.Game.isGameOver);
            }
        }

        /// <summary>
        /// toShowAds is set to 2 so that the second finished game brings the ad. Output
        /// accumulates, so for i = 0 the test expects no ad line yet, and for i = 1 it expects one.
        /// After the ad, the counter is back at 6 and input is on again.
        /// </summary>
        [Fact]
        public void AdAfterEverySixthEndlessGame()
        {
            using (Play _play = new Play())
            {
                _play.Launch();
                Game.Game.toShowAds = 2;
                for (int i = 0; i < 2; i++)
                {
                    // The first game starts from Play and the second from Restart; the 2.5 s wait
                    // lets any countdown end before the losing swipe.
                    _play.Tap(i == 0 ? "Play" : "Restart", 2.5f);
                    Line _line = _play.Find("Line0").GetComponent<Line>();
                    _play.Swipe("Line0/Box", _line.sidesCorrector.isRightActive ? -100 : 100, 0);
                    _play.Tap("TapToRestart");
                    Assert.Equal(i == 1, _play.Output.Contains("[ads] shown"));
                }
                Assert.Contains("[ads] shown video", _play.Output);
                Assert.Equal(6, Game.Game.toShowAds);
                Assert.True(EventSystem.current.enabled);
            }
        }

        [Fact]
        public void Transitions_InputComesBackOnlyWhenTheLastEnds()
        {
            using (Play _play = new Play())
            {
                _play.Launch();
                AnimatorEvents _first = _play.Find("MainMenu").GetComponent<AnimatorEvents>();
                AnimatorEvents _second = MenuManager.Instance.AEMenu;
                // Input is turned off by hand first, so the test can see when the transitions give
                // it back.
                MenuManager.Instance.SetActiveEventSystem(false);
                _first.ChangeTransition();
                _second.ChangeTransition();
                _first.ChangeTransition();
                // The calls go first, second, first; the second object's transition is still open,
                // so InTransition holds and input stays off until the fourth call closes it.
                Assert.True(AnimatorEvents.InTransition);
                Assert.False(EventSystem.current.enabled);
                _second.ChangeTransition();
                Assert.False(AnimatorEvents.InTransition);
                Assert.True(EventSystem.current.enabled);
            }
        }

        // A fade on an object that has never been active wakes it first, then runs.
        [Fact]
        public void Fades_WakeAnObjectNeverActive()
        {
            // Objects are made and deactivated while nothing is loaded, so after Engine.Load they
            // have never been active. The fades must still bring both alphas to 1 within 1.5 s.
            Engine.Unload();
            CanvasGroupHiderController _group = new GameObject("Faded", typeof(CanvasGroupHiderController)).GetComponent<CanvasGroupHiderController>();
            TextAnimationsController _text = new GameObject("FadedText", typeof(TextAnimationsController)).GetComponent<TextAnimationsController>();
            _group.gameObject.SetActive(false);
            _text.gameObject.SetActive(false);
            Engine.Load();
            _group.UseHider(false);
            _text.UseShowHide();
            Engine.Wait(1.5f);
            Assert.Equal(1f, _group.canvasGroup.alpha);
            Assert.Equal(1f, _text.text.color.a);
            Engine.Unload();
        }

        /// <summary>
        /// Rows give onlyLeftRight, dx, dy, the expected isRightSwipe and the expected
        /// isDimensionX. With onlyLeftRight set, (10, 30) counts as a horizontal right swipe even
        /// though it moves mostly upward. Without it, (0, 100) is vertical with isRight false, (0,
        /// -100) is vertical with isRight true, and the tie (100, 100) goes to the x dimension.
        /// </summary>
        [Theory]
        [InlineData(true, 100, 0, true, true)]
        [InlineData(true, -100, 0, false, true)]
        [InlineData(true, 10, 30, true, true)]
        [InlineData(false, 0, 100, false, false)]
        [InlineData(false, 0, -100, true, false)]
        [InlineData(false, 100, 100, true, true)]
        [InlineData(false, 10, -30, true, false)]
        public void SwipeDirections(bool _onlyLeftRight, float _dx, float _dy, bool _isRight, bool _isDimensionX)
        {
            GameObject _go = new GameObject("Swiped", typeof(SwipeController));
            SwipeController _swipe = _go.GetComponent<SwipeController>();
            _swipe.onlyLeftRight = _onlyLeftRight;
            SwipeEventArgs _got = null;
            int _count = 0;
            _swipe.onSwipe += (_sender, _args) => { _got = _args; _count++; };
            // locked is static and other tests or games can leave it set, so it is cleared before
            // the first gesture.
            SwipeController.locked = false;
            Engine.Swipe(_go, _dx, _dy);
            Assert.Equal(1, _count);
            Assert.Equal(_isRight, _got.isRightSwipe);
            Assert.Equal(_isDimensionX, _got.isDimensionX);

            // A press while locked spends the gesture.
            SwipeController.locked = true;
            Engine.Swipe(_go, _dx, _dy);
            // The count stays at 1: the locked gesture raised no event.
            Assert.Equal(1, _count);
            // Unload removes the Swiped object so later tests start with no scene.
            Engine.Unload();
        }
    }
}
