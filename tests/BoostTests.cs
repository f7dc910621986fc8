/*
 * Checks the two paid boosts in played games. The speed-up is bought with stars or an ad, doubles
 * the fire rate and adds 150 s per purchase up to 1800 s. Auto-merge merges equal tanks once a
 * second for three minutes and resumes after a restart, less the time away. Tests buy through the
 * popups with game.Do and read saved stars, timers and slot contents.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SpeedUpTests
    {
        const string Pop = "CanvasTop/speedUpPop";

        /// <summary>How many balls are fired in the given seconds.</summary>
        static int Shots(Game game, float seconds)
        {
            var before = GameObject.Find("BallParent").transform.Cast<Transform>().Select(b => b.gameObject).ToList();
            var seen = new System.Collections.Generic.HashSet<GameObject>();
            for (float t = 0; t < seconds; t += 0.1f)
            {
                game.Do("wait 0.1");
                foreach (Transform b in GameObject.Find("BallParent").transform) seen.Add(b.gameObject);
            }
            seen.ExceptWith(before);
            return seen.Count;
        }

        [Fact]
        public void StarsBuyA150SecondSpeedUpThatDoublesTheFireRateUntilItEnds()
        {
            var game = new Game(Game.Played(("star", 20), ("plantform11", 1)));
            game.Do("wait 1");
            int normal = Shots(game, 5);
            game.Do("click CanvasTop/speedBtn");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("3", game.Text(Pop + "/starBtn/price"));
            game.Do("click " + Pop + "/starBtn", "wait 1.2");
            Assert.Equal(17, PlayerPrefs.GetInt("star"));
            // 150 s less the roughly 1.2 s waited is 148.8, shown in whole seconds as 02:28.
            Assert.Equal("02:28", game.Text(Pop + "/timeBar/remaining"));
            game.Do("click " + Pop + "/back");
            Assert.Equal(1, Time.timeScale);
            Assert.True(game.Find("CanvasTop/SpeedAmia").activeSelf);
            int fast = Shots(game, 5);
            // This allows 20% either side of twice the normal count.
            Assert.InRange(fast, normal * 1.6, normal * 2.4);

            game.Do("wait 150");
            Assert.False(ShootShop.Instance.speedUp);
            Assert.Equal(1, ShootShop.Instance.speed);
            Assert.Equal(0, Timer.Instance.moneyTimeInt);
            int after = Shots(game, 5);
            // After the boost ends, the rate must be back within one shot of normal.
            Assert.True(after >= normal - 1 && after <= normal + 1, $"normal {normal} fast {fast} after {after}");
        }

        [Fact]
        public void EachBuyAdds150SecondsUpTo1800AndTooFewStarsGrey()
        {
            var game = new Game(Game.Played(("star", 20), ("moneyTimeInt", 1700)));
            game.Do("wait 1", "click CanvasTop/speedBtn", "click " + Pop + "/adBtn", "wait 1.5");
            // 1700 + 150 = 1850 is capped at 1800. The range allows for seconds passed during the
            // waits, as does 247 to 250 for 100 + 150 below.
            Assert.InRange(Timer.Instance.moneyTimeInt, 1797, 1800);

            game = new Game(Game.Played(("star", 20), ("moneyTimeInt", 100)));
            game.Do("wait 1", "click CanvasTop/speedBtn", "click " + Pop + "/starBtn");
            Assert.InRange(Timer.Instance.moneyTimeInt, 247, 250);

            game = new Game(Game.Played(("star", 2)));
            game.Do("wait 1", "click CanvasTop/speedBtn");
            Assert.False(game.Find(Pop + "/starBtn").GetComponent<Button>().interactable);
        }
    }

    public class AutoMergeTests
    {
        const string Pop = "CanvasTop/autoMergePop/panel";


        [Fact]
        public void StarsBuyThreeMinutesOfMergingEqualParkedTanks()
        {
            // Stars go from 20 to 11. The level-1 tanks in slots 0 and 1 merge into a level 2 in
            // slot 0, which merges with slot 2's level 2 into a 3 a second later. Slot 4's lone
            // level 5 stays.
            var game = new Game(Game.Played(("star", 20), ("maxFortLv", 10), ("plantform0", 1), ("plantform1", 1), ("plantform2", 2), ("plantform4", 5)));
            game.Do("wait 1", "click CanvasTop/AutoMerge/open", "click " + Pop + "/starBtn", "wait 0.5");
            Assert.Equal(11, PlayerPrefs.GetInt("star"));
            Assert.True(game.Active("CanvasTop/AutoMerge/cd"));
            Assert.Equal("03:00", game.Text("CanvasTop/AutoMerge/cd/text"));
            game.Do("wait 1.5");
            Assert.Equal(2, Game.Level(0));
            Assert.False(Plantform.Instance.plantforms_go[1]);
            game.Do("wait 1.5");
            Assert.Equal(3, Game.Level(0));
            Assert.False(Plantform.Instance.plantforms_go[2]);
            Assert.Equal(5, Game.Level(4));
        }

        [Fact]
        public void BuyingAgainWhileItRunsRestartsTheCountdownAndStillMergesOnceASecond()
        {
            var game = new Game(Game.Played(("star", 20), ("plantform0", 1), ("plantform1", 1), ("plantform2", 1), ("plantform3", 1)));
            game.Do("wait 1", "click CanvasTop/AutoMerge/open", "click " + Pop + "/starBtn", "wait 0.5");
            // The second buy, 0.5 s after the first, restarts the merge clock. At 1.4 s after the
            // first buy nothing has merged, and by 1.9 s only one pair has.
            game.Do("click CanvasTop/AutoMerge/open", "click " + Pop + "/starBtn", "wait 0.9");
            Assert.Equal(4, Plantform.Instance.plantforms_go.Count(t => t));
            game.Do("wait 0.5");
            Assert.Equal(3, Plantform.Instance.plantforms_go.Count(t => t));
        }

        [Fact]
        public void ItResumesAfterARestartLessTheTimeAwayAndNotOnceOver()
        {
            var game = new Game(Game.Played(("AutoMergeTime", 100), ("offlineTime", Game.Ago(0.5))));
            game.Do("wait 0.5");
            Assert.True(game.Active("CanvasTop/AutoMerge/cd"));
            // A saved 100 s with offlineTime set by Game.Ago(0.5) resumes at 68 to 71 s, so about
            // 30 s are taken off. Once it runs out, quitting saves 0, so it does not resume.
            Assert.InRange(AutoMergePop.Instance.remainTime, 68, 71);
            game.Do("wait 72");
            Assert.False(game.Active("CanvasTop/AutoMerge/cd"));
            Assert.Equal(0, AutoMergePop.Instance.remainTime);
            game.Do("quit");
            Assert.Equal(0, PlayerPrefs.GetInt("AutoMergeTime"));
        }

        [Fact]
        public void AnAdBuysItToo()
        {
            var game = new Game(Game.Played());
            game.Do("wait 1", "click CanvasTop/AutoMerge/open", "click " + Pop + "/adBtn");
            Assert.Equal(0, Time.timeScale);
            game.Do("wait 1.5");
            Assert.Equal(1, Time.timeScale);
            // An ad buys the full three minutes, less the time spent waiting.
            Assert.InRange(AutoMergePop.Instance.remainTime, 178, 180);
        }
    }
}
