/*
 * Drives challenge mode end to end through the player's commands. Each test builds a save with
 * Game.Played and presses the level-mode play button to load the Challenge scene. It then clicks
 * levels, popups and the aim control, waiting game time between steps. Results are read back from
 * PlayerPrefs, the scene name, active UI paths and the lines the game logged. Most tests enter
 * through ToChallenge, so they depend on the play button being clickable half a second after
 * start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class ChallengeTests
    {
        /// <summary>
        /// Root of the level buttons in the challenge UI. Its children are named lv1, lv2 and so
        /// on, and each has its own lock and passed markers.
        /// </summary>
        const string List = "Canvas/challengeUI/levels";

        /// <summary>
        /// Extra keys are merged over the played save, so a test can lock, unlock or use up tries
        /// before the scene loads. The first wait lets the main scene come up before the click, and
        /// the second lets the challenge UI settle after it.
        /// </summary>
        static Game ToChallenge(params (string, object)[] more)
        {
            var game = new Game(Game.Played(more));
            game.Do("wait 0.5", "click CanvasTop/levelMode/play", "wait 0.5");
            Assert.Equal("Challenge", Engine.SceneName);
            return game;
        }


        [Fact]
        public void ThePlayButtonSavesTheTimersAndLoadsTheChallenge()
        {
            // Two of fifty challenges are marked passed, which gives the 2/50 counter. The timer
            // prefs start at 300 and 100 so the test can see them written down on leaving.
            var game = new Game(Game.Played(("challenge1", 1), ("challenge50", 1), ("moneyTimeInt", 300), ("AutoMergeTime", 100)));
            game.Do("wait 2");
            Assert.Equal("2/50", game.Text("CanvasTop/levelMode/passed"));
            Assert.True(game.Active("CanvasTop/levelMode/tip"));
            var sdk = TTADManager.Instance;
            game.Do("click CanvasTop/levelMode/play");
            // The two seconds waited before the click are taken off the saved timers. So 300 ends
            // between 297 and 299, and 100 between 97 and 99, which allows for frame timing.
            Assert.InRange(PlayerPrefs.GetInt("moneyTimeInt"), 297, 299);
            Assert.InRange(PlayerPrefs.GetInt("AutoMergeTime"), 97, 99);
            Assert.Equal("Challenge", Engine.SceneName);
            // The ad manager instance must survive the scene load rather than be replaced.
            Assert.Same(sdk, TTADManager.Instance);
            game.Do("wait 0.5");
            Assert.Equal("2/50", game.Text("Canvas/challengeUI/passed"));
        }

        [Fact]
        public void TheTriesTipWaitsForTheTutorial()
        {
            var game = new Game();
            game.Do("wait 1");
            // A fresh save has not finished the tutorial, so the tries tip stays hidden.
            Assert.False(game.Active("CanvasTop/levelMode/tip"));
        }

        [Fact]
        public void LockedAndPassedLevelsCantBePlayedAndPlayingCostsATry()
        {
            var game = ToChallenge(("maxUnLockLv", 3), ("challenge1", 1));
            Assert.True(game.Active(List + "/lv1/passed"));
            // A passed level's button is disabled, not just marked. With no RemainChallenge saved,
            // the tries read 3/3.
            Assert.False(game.Find(List + "/lv1").GetComponent<Button>().interactable);
            Assert.True(game.Active(List + "/lv4/lock"));
            Assert.False(game.Active(List + "/lv3/lock"));
            Assert.Equal("3/3", game.Text("Canvas/challengeUI/tries"));

            // Clicking a locked level spawns nothing. Clicking an open one spawns its level, hides
            // the challenge UI and spends one try, taking the count from 3 to 2.
            game.Do("click " + List + "/lv4", "wait 0.5");
            Assert.False(game.Exists("level4(Clone)"));
            game.Do("click " + List + "/lv3", "wait 0.5");
            Assert.True(game.Exists("level3(Clone)"));
            Assert.False(game.Active("Canvas/challengeUI"));
            Assert.Equal(2, PlayerPrefs.GetInt("RemainChallenge"));
            Assert.Equal("2/3", game.Text("Canvas/challengeUI/tries"));
        }

        [Fact]
        public void WithNoTriesLeftAnAdPlaysTheLevel()
        {
            // With zero tries saved, clicking a level opens the retry popup instead of the level.
            var game = ToChallenge(("RemainChallenge", 0));
            game.Do("click " + List + "/lv1");
            Assert.True(game.Active("Canvas/RetryPop(Clone)"));
            game.Do("click Canvas/RetryPop(Clone)/yes", "wait 2");
            Assert.True(game.Exists("level1(Clone)"));
            Assert.False(game.Exists("Canvas/RetryPop(Clone)"));
            // Watching the ad plays the level without spending a try, so the count stays at 0.
            Assert.Equal(0, PlayerPrefs.GetInt("RemainChallenge"));
        }

        [Fact]
        public void WithNoAdTheRetryIsGreyedAndNoCloses()
        {
            // ads: false builds a session with no ad available, so the test starts the challenge
            // by hand instead of through ToChallenge.
            var game = new Game(Game.Played(("RemainChallenge", 0)), ads: false);
            game.Do("wait 0.5", "click CanvasTop/levelMode/play", "wait 0.5", "click " + List + "/lv1");
            Assert.False(game.Find("Canvas/RetryPop(Clone)/yes").GetComponent<Button>().interactable);
            game.Do("click Canvas/RetryPop(Clone)/no", "wait 0.1");
            Assert.False(game.Exists("Canvas/RetryPop(Clone)"));
        }

        [Fact]
        public void AimingTheTurretClearsTheLevelAndThePassPopupPaysAndUnlocks()
        {
            var game = ToChallenge(("star", 1));
            game.Do("click " + List + "/lv1", "wait 0.5");
            var turret = GameObject.FindGameObjectWithTag("fort").transform;
            game.Do("press Canvas/aim");
            // Points the held aim at each brick off the x = 0 column, for up to three rounds, and
            // stops once no bricks are left. The brick check skips bricks destroyed earlier in the
            // same round.
            for (int i = 1; i <= 3 && Game.Bricks.Length > 0; i++)
                foreach (var brick in Game.Bricks.Where(b => b.transform.position.x != 0))
                    if (brick) game.Do("point level1(Clone)/bricks/" + brick.name + "#1", "wait 2");
            Assert.True(turret.up.x != 0);
            game.Do("release", "wait 1");
            Assert.True(game.Active("Canvas/PassPop(Clone)"));
            // Once the pass popup shows, the turret has stopped firing.
            Assert.False(GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall>().shootSwitch);
            game.Do("click Canvas/PassPop(Clone)/yes", "wait 1");
            // Claiming pays ten stars, taking 1 to 11. It also marks challenge 1 passed and
            // unlocks level 2.
            Assert.Equal(11, PlayerPrefs.GetInt("star"));
            Assert.Equal(1, PlayerPrefs.GetInt("challenge1"));
            Assert.Equal(2, PlayerPrefs.GetInt("maxUnLockLv"));
            Assert.False(game.Exists("level1(Clone)"));
            Assert.True(game.Active("Canvas/challengeUI"));
            Assert.Contains("log: quest&is_success|success&quest_type|1", game.Log);
        }

        [Fact]
        public void ABrickLeftUnderOneHealthOrHitTwiceInAFrameCountsOnceAndTheLastOnePasses()
        {
            var game = ToChallenge(("maxUnLockLv", 2));
            game.Do("click " + List + "/lv2", "wait 0.5");
            // Bricks are sorted left to right, so only the outermost two are kept and every brick
            // between them is destroyed.
            var bricks = Game.Bricks.OrderBy(b => b.transform.position.x).ToArray();
            GameObject first = bricks[0], last = bricks[bricks.Length - 1];
            foreach (var b in bricks.Skip(1).SkipLast(1)) Object.Destroy(b);
            var ball = GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall>().ball;
            for (int i = 0; i < 2; i++)
            {
                // Two balls of attack 1 are spawned in the same frame just under the first brick
                // and sent straight up, so both hit it together.
                var shot = Object.Instantiate(ball, first.transform.position - new Vector3(0, 0.6f, 0), Quaternion.identity, GameObject.Find("BallParent").transform);
                shot.GetComponent<BallAtk>().atk = 1;
                shot.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 10);
            }
            game.Do("wait 1");
            // The first brick is gone but the last still stands, so the level is not passed yet.
            Assert.False(first);
            Assert.True(last);
            Assert.False(game.Exists("Canvas/PassPop(Clone)"));

            // With the last brick moved to x = 0, it is gone within three seconds and the pass
            // popup appears.
            last.transform.position = new Vector3(0, last.transform.position.y, last.transform.position.z);
            game.Do("wait 3");
            Assert.False(last);
            Assert.True(game.Active("Canvas/PassPop(Clone)"));
        }

        [Fact]
        public void ABrickAtTheLineFailsTheLevelOnceAndHomeGoesBackSkippingTheOfflinePopup()
        {
            var game = ToChallenge();
            game.Do("click " + List + "/lv1", "wait 30");
            // Thirty seconds untouched lets the bricks reach the line. Exactly one fail popup is
            // spawned under Canvas, along with one fail log line.
            Assert.Single(GameObject.Find("Canvas").transform.Cast<Transform>(), t => t.name == "FailPop(Clone)");
            Assert.Contains("log: quest&is_success|fail&quest_type|1", game.Log);
            game.Do("click Canvas/FailPop(Clone)/yes", "wait 1");
            Assert.False(game.Exists("level1(Clone)"));
            Assert.True(game.Active("Canvas/challengeUI"));

            // The offline time is set ten minutes back before going home. The main scene must
            // still skip the offline popup and leave FromChallenge at 0.
            PlayerPrefs.SetString("offlineTime", Game.Ago(10));
            game.Do("click Canvas/challengeUI/home", "wait 1");
            Assert.Equal("SampleScene", Engine.SceneName);
            Assert.False(game.Active("CanvasTop/offline"));
            Assert.Equal(0, PlayerPrefs.GetInt("FromChallenge"));
        }

        [Fact]
        public void ThePassPopupsAdDoublesTheStars()
        {
            var game = ToChallenge();
            game.Do("click " + List + "/lv1", "wait 0.5");
            // Destroying every brick off x = 0 clears the level without aiming.
            foreach (var b in Game.Bricks.Where(b => b.transform.position.x != 0)) Object.Destroy(b);
            game.Do("wait 2", "click Canvas/PassPop(Clone)/double", "wait 2");
            // With no stars saved, the doubled payout is 2 × 10 = 20. Level 2 is unlocked just as
            // with a plain claim.
            Assert.Equal(20, PlayerPrefs.GetInt("star"));
            Assert.Equal(2, PlayerPrefs.GetInt("maxUnLockLv"));
        }
    }
}
