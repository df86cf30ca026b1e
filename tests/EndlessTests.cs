using UnityEngine;
using Xunit;

namespace Tests
{
    public class EndlessTests
    {
        [Fact]
        public void Explore()
        {
            using (Play _play = new Play())
            {
                _play.Launch();
                _play.Tap("Fortune");
                _play.Swipe("Wheel", 200, 0, 11);
                Log(_play, "coins " + ShopManager.Coins + " ready " + FortuneManager.isFortuneReady + " prize " + _play.Find("Prize").GetComponent<UnityEngine.UI.Text>().text);
                _play.Tap("Ads");
                Log(_play, "ready " + FortuneManager.isFortuneReady + " ads " + StaticValues.adsCountFortune);
                _play.Swipe("Wheel", -200, 0, 11);
                Log(_play, "coins " + ShopManager.Coins);
                _play.Tap("FortuneMenu/Back");
                _play.Tap("Shop");
                _play.Tap("Box2");
                _play.Tap("Box1");
                _play.Tap("Box1");
                Log(_play, "coins " + ShopManager.Coins + " used " + ShopItem.GetUsedID(DesignManager.DesignType.BOX));
                _play.Tap("ShopMenu/Back");
                _play.Tap("Sound");
                _play.Tap("Achievements");
                _play.Tap("Leaderboard");
                Log(_play, "sound " + AudioManager.soundON);
                Engine.Unload();
                _play.Launch();
                Log(_play, "coins " + ShopManager.Coins + " used " + ShopItem.GetUsedID(DesignManager.DesignType.BOX) + " sound " + AudioManager.soundON + " ready " + FortuneManager.isFortuneReady);
                Log(_play, _play.Output);
            }
        }

        private static void Log(Play _play, string _text)
        {
            System.IO.File.AppendAllText("/tmp/explore.txt", _text + "\n");
        }
    }
}
