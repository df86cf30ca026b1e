/*
 * Plays the menus, the shop, the fortune wheel, Play Games, sound and the rate prompt, and checks
 * what survives a restart. Each test owns a Play in a using block, so its saves and captured
 * output are its own. Relaunch puts the game's statics back to fresh-process values before
 * launching on the same saves, so any value seen after it was loaded from PlayerPrefs. Spin swipes
 * the wheel and waits the spin out; Label and Look read a text or a sprite name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ProgressTests
    {
        // Short of coins, then wheel coins buy Box1; its use shows and stays.
        [Fact]
        public void Shop_BuyWithWheelCoinsThenUse_LookStays()
        {
            using Play _play = new Play();
            _play.Launch();
            _play.Tap("Shop");
            // A fresh install cannot afford Box1 yet.
            _play.Tap("Box1");
            Assert.Contains("[sound] BuyError", _play.Output);
            _play.Tap("ShopMenu/Back");
            _play.Tap("Fortune");
            Spin(_play);
            _play.Tap("FortuneMenu/Back");
            _play.Tap("Shop");
            Assert.Equal(ShopManager.Coins.ToString(), Label(_play, "ShopMenu/Coins"));
            // Box1 costs 10, as the shop's coin label must show after buying.
            uint _coins = ShopManager.Coins - 10;
            _play.Tap("Box1", 1.5f);
            Assert.Equal(_coins, ShopManager.Coins);
            Assert.Equal(_coins.ToString(), Label(_play, "ShopMenu/Coins"));
            // A bought item's price label is emptied.
            Assert.Equal("", Label(_play, "Box1/Price"));
            // The second tap uses what the first bought; the output holds the purchase's sound,
            // then the use's.
            _play.Tap("Box1");
            Assert.Contains("[sound] Buy\n[sound] Click\n[sound] SkinChange", _play.Output);
            // BoxFrame sits under whichever box design is in use.
            Assert.Equal("Box1", _play.Find("BoxFrame").transform.parent.name);
            _play.Tap("ShopMenu/Back");
            _play.Tap("Play", 3);
            Assert.Equal("Box1Box", Look(_play, "Line0/Box"));
            // Relaunch clears the used designs with SetUsed(-1, -1, -1), so Box1 here comes from
            // the save.
            Relaunch(_play);
            _play.Tap("Play", 3);
            Assert.Equal("Box1Box", Look(_play, "Line0/Box"));
        }

        // The spin pays and stops on its prize; a swipe more pays nothing; an ad re-spins.
        [Fact]
        public void Fortune_SpinPaysPrize_AdGivesAnother()
        {
            using Play _play = new Play();
            _play.Launch();
            _play.Tap("Fortune");
            // No Ads button until the free spin is used.
            Assert.Null(Engine.Find("Ads"));
            Spin(_play);
            uint _prize = ShopManager.Coins;
            Assert.Equal("+" + _prize, Label(_play, "Prize"));
            Assert.Equal(_prize.ToString(), Label(_play, "FortuneMenu/Coins"));
            float _angle = _play.Find("Wheel").transform.eulerAngles.z;
            // The wheel stops mid-sector in 45° sectors: an angle of 112.5 gives sector 2 and a
            // prize of 25.
            Assert.Equal(22.5f, _angle % 45);
            Assert.Equal((int)_prize, new[] { 1000, 10, 25, 500, 10, 100, 25, 50 }[(int)(_angle / 45)]);
            // The spin is used, so another swipe pays nothing.
            Spin(_play);
            Assert.Equal(_prize, ShopManager.Coins);
            _play.Tap("Ads");
            Assert.Contains("[ads] shown rewardedVideo: Finished", _play.Output);
            // A negative dx turns the wheel the other way.
            Spin(_play, -200);
            // The label shows only the new prize: the total minus the first.
            Assert.Equal("+" + (ShopManager.Coins - _prize), Label(_play, "Prize"));
        }

        // Buttons, endless score; sign-in at launch only if the last worked; stars catch up.
        [Fact]
        public void PlayServices_ButtonsScoreAndSignIn()
        {
            using Play _play = new Play();
            _play.Launch();
            Assert.Contains("[play games] signed in", _play.Output);
            _play.Tap("Achievements");
            Assert.Contains("[play games] achievements screen shown", _play.Output);
            _play.Tap("Leaderboard");
            Assert.Contains("[play games] leaderboard YOUR_LEADERBOARD_ID shown", _play.Output);
            _play.Tap("Play", 3);
            // Swipes row 0's box toward its open side, then waits 20 seconds before the posted
            // score of 1 is checked.
            bool _isRight = _play.Find("Line0").GetComponent<SidesCorrector>().isRightActive;
            _play.Swipe("Line0/Box", _isRight ? 300 : -300, 0, 20);
            Assert.Contains("[play games] score 1 to YOUR_LEADERBOARD_ID", _play.Output);

            Game.LevelData.wonStarsCount = 4;
            SaveManager.SaveLevels();
            // Four stars are saved and Authorized is cleared, so the next launch must skip
            // sign-in.
            PlayerPrefs.SetInt("Authorized", 0);
            // Output before this length belongs to earlier launches and is left out of the checks.
            int _from = _play.Output.Length;
            Relaunch(_play);
            Assert.DoesNotContain("[play games]", _play.Output.Substring(_from));
            _play.Tap("Achievements");
            // Tapping Achievements signs in, then sends the saved stars as +4, the last being ID_6
            // before the screen shows.
            Assert.Contains("signed in\n[play games] achievement YOUR_ACHIEVEMENT_ID_1 +4", _play.Output.Substring(_from));
            Assert.EndsWith("ID_6 +4\n[play games] achievements screen shown\n", _play.Output);
            _from = _play.Output.Length;
            // That sign-in worked, so this launch signs in on its own.
            Relaunch(_play);
            Assert.Contains("[play games] signed in", _play.Output.Substring(_from));
        }

        // The Sound button silences the sounds, and the choice is kept.
        [Fact]
        public void Sound_ButtonSwitchesOffAndOn_Kept()
        {
            using Play _play = new Play();
            _play.Launch();
            _play.Tap("Sound");
            // Sound off removes the AudioManager object.
            Assert.Null(Engine.Find("AudioManager"));
            int _from = _play.Output.Length;
            _play.Tap("Shop");
            _play.Tap("Box1");
            _play.Tap("ShopMenu/Back");
            // A shop tap with a failed purchase plays nothing while off.
            Assert.DoesNotContain("[sound]", _play.Output.Substring(_from));

            // The off choice is saved.
            Relaunch(_play);
            Assert.Null(Engine.Find("AudioManager"));
            _play.Tap("Sound");
            _play.Tap("Shop");
            // On again, a tap plays its click.
            Assert.EndsWith("[sound] Click\n", _play.Output);
            _play.Tap("ShopMenu/Back");
            Relaunch(_play);
            // Find asserts the AudioManager is back after the on choice was saved.
            _play.Find("AudioManager");

            // A delayed loop that is ended leaves its sound unlooped.
            AudioManager.Instance.SetLoop("Swipe", true);
            // The loop is switched off 1.2 seconds in, after the 0.5-second delay has started the
            // sound.
            AudioManager.Instance.PlaySoundDelayed("Swipe", 0.5f);
            Engine.Wait(1.2f);
            AudioManager.Instance.SetLoop("Swipe", false);
            Engine.Wait(1);
            Assert.False(_play.Find("Sound_Swipe").GetComponent<AudioSource>().loop);
        }

        // Coins, ads left, the used spin, sound off and a bought design stay.
        [Fact]
        public void Progress_KeptAcrossLaunches()
        {
            using Play _play = new Play();
            _play.Launch();
            _play.Tap("Fortune");
            Spin(_play);
            _play.Tap("Ads");
            // Free spin, one ad, its spin; then sound off and Box1 bought with the winnings.
            Spin(_play);
            _play.Tap("FortuneMenu/Back");
            _play.Tap("Sound");
            _play.Tap("Shop");
            _play.Tap("Box1", 1.5f);
            string _coins = ShopManager.Coins.ToString();

            Relaunch(_play);
            Assert.Null(Engine.Find("AudioManager"));
            _play.Tap("Shop");
            Assert.Equal(_coins, Label(_play, "ShopMenu/Coins"));
            Assert.Equal("", Label(_play, "Box1/Price"));
            _play.Tap("ShopMenu/Back");
            _play.Tap("Fortune");
            // Relaunch sets 10 ads, so 9 here comes from the save.
            Assert.Equal("9", Label(_play, "Ads/Text"));
            // The used free spin is kept: no swipe arrow shows.
            Assert.Null(Engine.Find("SwipeArrow"));
        }

        // Each main-save field comes back in its place, an ad count of 0 too.
        [Fact]
        public void SaveMain_RoundTrip()
        {
            using Play _play = new Play();
            _play.Launch();
            // Values unlike Relaunch's defaults, so a match after it proves a load; an ad count of
            // 0 checks that zero survives.
            ShopManager.Coins = 123456;
            StaticValues.adsCountFortune = 0;
            StaticValues.adsCountAlive = 3;
            FortuneManager.isFortuneReady = false;
            SaveManager.SaveMain();
            Relaunch(_play);
            Assert.Equal(123456u, ShopManager.Coins);
            Assert.Equal(0, StaticValues.adsCountFortune);
            Assert.Equal(3, StaticValues.adsCountAlive);
            Assert.False(FortuneManager.isFortuneReady);
        }

        // Each design type gets back its own used id and bought flags.
        [Fact]
        public void SaveShop_RoundTrip()
        {
            using Play _play = new Play();
            _play.Launch();
            ShopManager.Coins = 1000;
            _play.Tap("Shop");
            // A first tap buys, a second uses: Box1 is only bought, while Box2, Time1 and
            // Background2 are bought and used.
            foreach (string _name in "Box1 Box2 Box2 Time1 Time1 Background2 Background2".Split(' '))
            {
                _play.Tap(_name);
            }

            Relaunch(_play);
            _play.Tap("Shop");
            // Bought items have empty prices; Time2 and Background1 still show theirs.
            string[] _prices = { "", "", "", "100", "10", "" };
            string[] _names = "Box1 Box2 Time1 Time2 Background1 Background2".Split(' ');
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(_prices[i], Label(_play, _names[i] + "/Price"));
            }
            Assert.Equal("Box2", _play.Find("BoxFrame").transform.parent.name);
            Assert.Equal("Time1", _play.Find("TimeFrame").transform.parent.name);
            Assert.Equal("Background2", _play.Find("BackgroundFrame").transform.parent.name);
            _play.Tap("ShopMenu/Back");
            _play.Tap("Play", 3);
            Assert.Equal("Box2Box", Look(_play, "Line0/Box"));
            Assert.Equal("Time1TimeBack", Look(_play, "TimeBack"));
            Assert.Equal("Background2Background", Look(_play, "Background"));
            // The side sprite follows the background design; only its start is checked.
            Assert.StartsWith("Background2Side", Look(_play, "Line0/Left"));
        }

        // A prize on top and a save holding more both end at 999999.
        [Fact]
        public void Coins_NeverAbove999999()
        {
            using Play _play = new Play();
            _play.Launch();
            // Any prize takes 999990 past the cap.
            ShopManager.Coins = 999990;
            _play.Tap("Fortune");
            Spin(_play);
            Assert.Equal(999999u, ShopManager.Coins);
            Relaunch(_play);
            Assert.Equal(999999u, ShopManager.Coins);
            // The save starts with the six digits of 999999; swapping them for seven digits stores
            // a value above the cap.
            PlayerPrefs.SetString("MainSave", "1234567" + SaveManager.GetMainSaveString().Substring(6));
            Relaunch(_play);
            Assert.Equal(999999u, ShopManager.Coins);
        }

        // A swipe mid-spin pays nothing; no ad is left after the last.
        [Fact]
        public void Fortune_OneSpinPerAllowance()
        {
            using Play _play = new Play();
            _play.Launch();
            // One ad left.
            StaticValues.adsCountFortune = 1;
            _play.Tap("Fortune");
            // A one-second wait leaves the wheel turning, so the next swipe lands mid-spin; the
            // prize label matching the coins shows only one prize was paid.
            _play.Swipe("Wheel", 200, 0, 1);
            Spin(_play);
            uint _coins = ShopManager.Coins;
            Assert.Equal("+" + _coins, Label(_play, "Prize"));
            _play.Tap("Ads");
            Spin(_play);
            Assert.True(ShopManager.Coins > _coins);
            _coins = ShopManager.Coins;
            Assert.Equal("0", Label(_play, "Ads/Text"));
            _play.Tap("Ads");
            // With no ads left, tapping Ads gives no spin.
            Spin(_play);
            Assert.Equal(_coins, ShopManager.Coins);
            Assert.Single(_play.Output.Split('\n'), _line => _line.StartsWith("[ads] shown"));
        }

        // A new day gives back the spin and the ads, keeps the coins, and is saved.
        [Fact]
        public void DailyReset_NewDayRestoresSpinAndAds()
        {
            using Play _play = new Play();
            _play.Launch();
            _play.Tap("Fortune");
            Spin(_play);
            _play.Tap("Ads");
            Spin(_play);
            // Lowered so the reset shows.
            StaticValues.adsCountAlive = 2;
            SaveManager.SaveMain();
            uint _coins = ShopManager.Coins;

            // A stored CurrentDate that is not today's makes the launch treat it as a new day.
            PlayerPrefs.SetString("CurrentDate", "yesterday");
            Relaunch(_play);
            // Relaunch sets these values already, so they hold only if the load reset them instead
            // of loading the lowered ones.
            Assert.Equal(10, StaticValues.adsCountFortune);
            Assert.Equal(5, StaticValues.adsCountAlive);
            Assert.Equal(_coins, ShopManager.Coins);
            _play.Tap("Fortune");
            Spin(_play);
            Assert.True(ShopManager.Coins > _coins);
            Relaunch(_play);
            // The new day's spin was used and saved.
            Assert.False(FortuneManager.isFortuneReady);
        }

        // At the 6th launch; "Later" brings it back 15 launches on; "Rate" stops it.
        [Fact]
        public void RatePrompt_CountsLaunches()
        {
            using Play _play = new Play();
            // The launch count starts at zero with the fresh prefs folder.
            Assert.Equal(6, LaunchUntilRatePanel(_play, 6));
            _play.Tap("Later");
            Assert.Null(Engine.Find("RatePanel"));
            Assert.Equal(15, LaunchUntilRatePanel(_play, 15));
            _play.Tap("Rate");
            string[] _lines = _play.Output.TrimEnd('\n').Split('\n');
            // Rate opens the store page, the last output line.
            Assert.StartsWith("[app] open URL market://details?id=", _lines[_lines.Length - 1]);
            // After Rate, 26 more launches never show it.
            Assert.Equal(0, LaunchUntilRatePanel(_play, 26));
        }

        // A restart: the game's statics as a new process has them, then a launch.
        private static void Relaunch(Play _play)
        {
            // The values a new process starts with; soundON true and no design in use.
            ShopManager.Coins = 0;
            StaticValues.adsCountFortune = 10;
            StaticValues.adsCountAlive = 5;
            FortuneManager.isFortuneReady = AudioManager.soundON = true;
            ShopItem.SetUsed(-1, -1, -1);
            Game.LevelData.wonStarsCount = 0;
            _play.Launch();
        }

        // The launch (1 to _max) that showed the rate panel, or 0.
        private static int LaunchUntilRatePanel(Play _play, int _max)
        {
            // Returns at the first launch that shows the panel, counting from 1.
            for (int i = 1; i <= _max; i++)
            {
                _play.Launch();
                if (Engine.Find("RatePanel") != null)
                {
                    return i;
                }
            }
            return 0;
        }

        // A swipe on the wheel, waiting the spin out.
        private static void Spin(Play _play, float _dx = 200)
        {
            // An 11-second wait outlasts the spin.
            _play.Swipe("Wheel", _dx, 0, 11);
        }

        private static string Label(Play _play, string _name)
        {
            return _play.Find(_name).GetComponent<Text>().text;
        }

        private static string Look(Play _play, string _name)
        {
            SpriteRenderer _renderer = _play.Find(_name).GetComponent<SpriteRenderer>();
            // World objects carry a SpriteRenderer; UI ones fall back to an Image.
            return _renderer != null ? _renderer.sprite.name : _play.Find(_name).GetComponent<Image>().sprite.name;
        }
    }
}
