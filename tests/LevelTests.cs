using System;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The levels: one won from the menu, and the rules under it.
    public sealed class LevelTests : IDisposable
    {
        private readonly Play m_play = new Play();

        public LevelTests()
        {
            Game.Game.toShowAdsLevels = 10;
        }

        public void Dispose()
        {
            m_play.Dispose();
        }

        // A fresh install's first level (learn mode) won from the menu: stars, coins, the next
        // level opened, the ad owed after the tenth level; Next plays level 2, then the menu.
        [Fact]
        public void LevelFromMenu_Win_SavesStarsPaysAndOpensNext()
        {
            m_play.Launch();
            Game.Game.toShowAdsLevels = 1;
            m_play.Tap("Levels");
            Button _level2 = Btn("Level2");
            Assert.False(_level2.interactable);
            m_play.Tap("Level1");
            SwipeOpen("Line0/Box", 3);

            m_play.Find("LevelFinishBox");
            Assert.Equal(3, Saved(0).wonStars);
            // Learn mode has no timer, yet the best time counts from the level's start.
            Assert.InRange(Saved(0).bestTime, 0.01f, 1f);
            Assert.Equal(60u, ShopManager.Coins);
            Assert.True(_level2.interactable);
            Assert.Contains("[ads] shown video", m_play.Output);
            Assert.Equal(10, Game.Game.toShowAdsLevels);

            m_play.Tap("Next", 2.5f);
            SwipeOpen("Line0/Box", 3);
            Assert.Equal(3, Saved(1).wonStars);
            m_play.Tap("Menu");
            Assert.Equal("114|006", m_play.Find("StarsText").GetComponent<Text>().text);
            Assert.Equal("MiniStarGold", m_play.Find("Level1/Star3").GetComponent<Image>().sprite.name);
        }

        // The second half of the levels pays its own prizes from its first level on.
        [Fact]
        public void SecondHalf_PaysItsOwnPrizes()
        {
            m_play.Launch();
            Game.Game.isLevelMode = true;
            Game.Game.currLevel = 20;
            Game.Game.wonStars = 3;
            TimeTick.Instance.LevelEnd();
            Engine.Wait(3);
            Assert.Equal(120u, ShopManager.Coins);
            Assert.Equal("+60", m_play.Find("StarPrize3").GetComponent<Text>().text);
        }

        // The lock (open once the level before has a star; the first always) and the next
        // level: within a group, across a group boundary, and the last one itself.
        [Fact]
        public void LevelButton_LockAndNext()
        {
            m_play.Launch();
            m_play.Tap("Levels");
            Assert.True(Btn("Level1").interactable);

            LevelButton.SetCurrent(Level("Level3"));
            Assert.Same(Level("Level4"), LevelButton.GetNext());
            LevelButton.SetCurrent(Level("Level10"));
            Assert.Same(Level("Level11"), LevelButton.GetNext());

            LevelButton.OpenNext();
            Assert.False(Btn("Level11").interactable);
            Saved(9).wonStars = 1;
            LevelButton.OpenNext();
            Assert.True(Btn("Level11").interactable);
            Assert.Null(Engine.Find("Level11/Lock"));

            LevelButton.SetCurrent(Level("Level40"));
            Assert.Same(Level("Level40"), LevelButton.GetNext());
        }

        // Level 2 (5.5 s): waiting loses a star at each mark (425, 850, 1080 of 1080), the last
        // loses the level; nothing is saved.
        [Fact]
        public void TimeBar_Waiting_LosesAStarAtEachMarkThenTheLevel()
        {
            LaunchOpened(1);
            m_play.Tap("Levels");
            m_play.Tap("Level2", 0);
            while (SwipeController.locked)
            {
                Engine.Step();
            }
            float _start = Time.time;
            float[] _at = { 1.9f, 2.45f, 4.1f, 4.6f, 5.3f, 5.8f };
            int[] _stars = { 3, 2, 2, 1, 1, 0 };
            for (int i = 0; i < _at.Length; i++)
            {
                Engine.Wait(_start + _at[i] - Time.time);
                Assert.Equal(_stars[i], Game.Game.wonStars);
                Assert.Equal(i == 5, Game.Game.isGameOver);
            }

            Assert.Contains("[sound] Lose", m_play.Output);
            Assert.Equal(0, Saved(1).wonStars);
            Assert.Equal(0, Saved(1).bestTime);
        }

        // A swipe down into level 1's blind column (its row is open to the right) loses: no
        // stars, no coins, learn mode ends, and Next does not start the shut level 2.
        [Fact]
        public void WrongSwipe_NoStars_EndsLearnMode_NextStaysShut()
        {
            m_play.Launch();
            m_play.Tap("Levels");
            m_play.Tap("Level1");
            m_play.Swipe("Line0/Box", 0, -100, 3);

            Assert.Equal(0, Game.Game.wonStars);
            Assert.Contains("[sound] Lose", m_play.Output);
            Assert.Equal(0, Saved(0).wonStars);
            Assert.Equal(0u, ShopManager.Coins);
            Assert.False(Game.Game.stillLearn);
            Assert.True(PlayerPrefs.HasKey("StillLearn"));

            m_play.Tap("Next");
            Assert.True(Game.Game.isGameOver);
            m_play.Find("LevelFinishBox");
        }

        // Level 15: row 0's doubled left side takes both its boxes, row 1's leave by their
        // columns (down and up); the level ends only when all four are in.
        [Fact]
        public void DoubledSide_TakesTwoBoxes()
        {
            LaunchOpened(14);
            m_play.Tap("Levels");
            Button _level16 = Btn("Level16");
            m_play.Tap("Level15", 2.5f);
            SidesCorrector _row = m_play.Find("Line0").GetComponent<SidesCorrector>();
            Assert.True(_row.isLeftDoubled);

            SwipeOpen("Line0/Box", 0.5f);
            Assert.True(_row.isLeftActive);
            Assert.Equal(3, Game.Game.currLevelScores);
            SwipeOpen("Line0/DoubleBox", 0.5f);
            Assert.False(_row.isLeftActive);
            SwipeOpen("Line1/Box", 0.5f);
            Assert.False(Game.Game.isGameOver);
            SwipeOpen("Line1/DoubleBox", 3);

            Assert.Equal(3, Saved(14).wonStars);
            Assert.True(_level16.interactable);
            m_play.Tap("Menu");
        }

        // Level 2 won late (2 stars, 30 coins), fast (the third star pays its own 30, the best
        // time drops), late again (nothing changes); a second launch loads the same results.
        [Fact]
        public void LevelsSave_KeepsBest_SecondLaunchLoadsIt()
        {
            LaunchOpened(1);
            m_play.Tap("Levels");
            m_play.Tap("Level2", 5);
            SwipeOpen("Line0/Box", 3);
            Assert.Equal(2, Saved(1).wonStars);
            Assert.Equal(30u, ShopManager.Coins);
            float _lateTime = Saved(1).bestTime;

            m_play.Tap("Menu");
            m_play.Tap("Level2", 2.5f);
            SwipeOpen("Line0/Box", 3);
            float _bestTime = Saved(1).bestTime;
            Assert.InRange(_bestTime, 0.01f, _lateTime - 2);
            m_play.Tap("Menu");
            m_play.Tap("Level2", 5);
            SwipeOpen("Line0/Box", 3);
            Assert.Equal(3, Saved(1).wonStars);
            Assert.Equal(_bestTime, Saved(1).bestTime);
            Assert.Equal(60u, ShopManager.Coins);
            string _save = SaveManager.GetLevelsSaveString();

            // As a new process would.
            ShopManager.Coins = 0;
            LevelData.wonStarsCount = 0;
            m_play.Launch();
            Assert.Equal(_save, SaveManager.GetLevelsSaveString());
            Assert.Equal(_bestTime, Saved(1).bestTime);
            Assert.Equal(60u, ShopManager.Coins);
            m_play.Tap("Levels");
            Assert.Equal("116|004", m_play.Find("StarsText").GetComponent<Text>().text);
            Assert.True(Btn("Level3").interactable);
        }

        // The levels menu's pages: a short drag snaps back, a drag past a sixth of a page moves
        // one page however long, the page buttons jump, and only the current page's is shut.
        [Fact]
        public void ScrollSnap_DragsAndPageButtons()
        {
            m_play.Launch();
            m_play.Tap("Levels");
            ScrollRect _view = m_play.Find("ScrollView").GetComponent<ScrollRect>();

            m_play.Swipe("ScrollView", -150, 0, 1);
            AssertPage(_view, 0);
            m_play.Swipe("ScrollView", -400, 0, 1);
            AssertPage(_view, 1);
            Assert.True(Btn("Page1").interactable);
            m_play.Swipe("ScrollView", -3000, 0, 1);
            AssertPage(_view, 2);
            m_play.Tap("Page4", 1.5f);
            AssertPage(_view, 3);
            Assert.True(Btn("Page3").interactable);
            m_play.Swipe("ScrollView", 400, 0, 1);
            AssertPage(_view, 2);
            m_play.Tap("Page1", 1.5f);
            AssertPage(_view, 0);
        }

        private void AssertPage(ScrollRect _view, int _page)
        {
            Assert.Equal(_page / 3f, _view.horizontalNormalizedPosition, 4);
            Assert.False(Btn("Page" + (_page + 1)).interactable);
        }

        // A second launch on saves where the first _count levels have a star, past learn mode.
        private void LaunchOpened(int _count)
        {
            m_play.Launch();
            for (int i = 0; i < _count; i++)
            {
                Saved(i).wonStars = 1;
            }
            LevelData.wonStarsCount = (ushort)_count;
            SaveManager.SaveLevels();
            PlayerPrefs.SetInt("StillLearn", 0);
            m_play.Launch();
        }

        // Swipes the box toward an open side: its row's, else its column's (right is down).
        private void SwipeOpen(string _name, float _waitAfter)
        {
            Box _box = m_play.Find(_name).GetComponent<Box>();
            SidesCorrector _row = _box.GetComponentInParent<Line>().sidesCorrector;
            if (_row.isRightActive || _row.isLeftActive)
            {
                m_play.Swipe(_name, _row.isRightActive ? 100 : -100, 0, _waitAfter);
            }
            else
            {
                m_play.Swipe(_name, 0, _box.column.isRightActive ? -100 : 100, _waitAfter);
            }
        }

        private static LevelData Saved(int _index)
        {
            return StaticValues.levelsData.levels[_index];
        }

        private Button Btn(string _name)
        {
            return m_play.Find(_name).GetComponent<Button>();
        }

        private LevelButton Level(string _name)
        {
            return m_play.Find(_name).GetComponent<LevelButton>();
        }
    }
}
