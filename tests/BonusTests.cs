/*
 * Drives played games through the Game helper, starting from saved values given to Game.Played,
 * and checks the bonus features: the piggy bank, UFO offers, tank packages, the trash can and the
 * star shop. Tests script clicks, keys and waits with game.Do, then read PlayerPrefs, UI text,
 * button states, slots and Time.timeScale. Popups must pause with timeScale 0 and restore 1 on
 * closing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class PiggyTests
    {
        const string Pop = "CanvasTop/piggyPop/panel";

        [Fact]
        public void BlastsFillThePiggyBankAndStarsCrackItForTheGold()
        {
            var game = new Game(Game.Played(("PiggyGold", "250"), ("star", 5)));
            game.Do("wait 0.5", "click CanvasTop/piggy/open");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("250$", game.Text(Pop + "/amount"));
            // 600 is twice the league target of 300 that the last piggy test asserts, and it is
            // the cap on what the bank holds.
            Assert.Equal(600, game.Find(Pop + "/bar").GetComponent<Slider>().maxValue);
            // Closing the popup and pressing A, which the test name calls a blast, must add to the
            // stored 250.
            game.Do("click " + Pop + "/back", "key A", "wait 1");
            float piggy = float.Parse(PlayerPrefs.GetString("PiggyGold"));
            Assert.True(piggy > 250);
            // The label is the stored amount formatted by Conversion.StringUnit plus a dollar
            // sign, so the check follows that formatter rather than a fixed string.
            Assert.Equal(Conversion.StringUnit(piggy) + "$", game.Text(Pop + "/amount"));

            game.Do("click CanvasTop/piggy/open");
            Assert.Equal("3", game.Text(Pop + "/claim/price"));
            game.Do("click " + Pop + "/claim", "wait 1.5");
            // Claiming costs the 3 stars shown on the button, so 5 stars leave 2, and the bank is
            // emptied to "0".
            Assert.Equal(2, PlayerPrefs.GetInt("star"));
            Assert.Equal("0", PlayerPrefs.GetString("PiggyGold"));
            // Played games start at 1000 gold, as NoPutsTheTankBack also shows, so the whole piggy
            // amount is added; precision 0 compares rounded whole values.
            Assert.Equal(1000 + piggy, Game.Gold, 0);
            Assert.False(game.Active("CanvasTop/piggyPop"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void ABlastWorthUnderHalfACoinLeavesTheStoredAmountReadable()
        {
            var game = new Game(Game.Played());
            game.Do("wait 0.2");
            // Removing every brick and spawning one with 0.1 health makes that brick the only
            // target.
            foreach (var b in Game.Bricks) Object.Destroy(b);
            var brick = Object.Instantiate(BrickGenerate.Instance.bricks[0], BrickGenerate.Instance.parent);
            brick.GetComponent<Brick>().healthInt = 0.1f;
            brick.transform.position = new Vector3(0, 0.5f, 90);
            game.Do("wait 0.1", "key A", "wait 1.5");
            // Unity's object-to-bool conversion is false once the brick is destroyed.
            Assert.False(brick);
            // Per the test name that brick is worth under half a coin, and the stored string must
            // stay exactly "0".
            Assert.Equal("0", PlayerPrefs.GetString("PiggyGold"));
        }

        [Fact]
        public void ItHoldsUpToTwiceTheLeagueTargetAndTooFewStarsGrey()
        {
            var game = new Game(Game.Played(("PiggyGold", "900"), ("star", 2)));
            game.Do("wait 0.5", "click CanvasTop/piggy/open");
            // 900 is stored but 600 is shown, because the amount and bar are capped at twice
            // leagueTarget[0], 2 × 300.
            Assert.Equal("600", game.Text(Pop + "/amount"));
            Assert.Equal(600, game.Find(Pop + "/bar").GetComponent<Slider>().value);
            Assert.False(game.Find(Pop + "/claim").GetComponent<Button>().interactable);
            Assert.Equal(300, League.Instance.leagueTarget[0]);
        }
    }

    public class UfoTests
    {
        const string Pop = "CanvasTop/eventPop";

        /// <summary>
        /// Builds a played game with the given stars and ad setting, waits 52 s and checks that the
        /// UFO has left its start point. The check given to NextRandom holds only when
        /// Random.Range(1, 3), which for ints yields 1 or 2, equals type. Clicking the UFO must
        /// then pause the game.
        /// </summary>
        static Game Ufo(int type, int stars = 20, bool ads = true)
        {
            var game = new Game(Game.Played(("star", stars)), ads);
            var home = game.Find("CanvasTop/ufo").transform.position;
            game.Do("wait 52");
            Assert.NotEqual(home, game.Find("CanvasTop/ufo").transform.position);
            Game.NextRandom(() => Random.Range(1, 3) == type);
            game.Do("click CanvasTop/ufo");
            Assert.Equal(0, Time.timeScale);
            return game;
        }

        [Fact]
        public void ThePackageOfferGivesFourTanksOnEmptySlots()
        {
            var game = Ufo(1);
            Assert.True(game.Active(Pop + "/package"));
            Assert.False(game.Active(Pop + "/earnings"));
            int tanks = Plantform.Instance.plantforms_go.Count(t => t && t.name.StartsWith("fort1"));
            game.Do("click " + Pop + "/package/starBtn", "wait 2");
            Assert.Equal(17, PlayerPrefs.GetInt("star"));
            Assert.Equal(1, Time.timeScale);
            // Four slots now hold packages (20 stars less 3 leave 17), and 9 s later they have
            // opened into four more fort1 tanks.
            Assert.Equal(4, Plantform.Instance.plantforms_go.Count(t => t && t.name.Contains("Package")));
            game.Do("wait 9");
            Assert.Equal(tanks + 4, Plantform.Instance.plantforms_go.Count(t => t && t.name.StartsWith("fort1")));
        }

        [Fact]
        public void FiveTimesEarningsPaysBrickGoldFiveFoldForAMinuteWithGoldRain()
        {
            var game = Ufo(2);
            Assert.True(game.Active(Pop + "/earnings"));
            game.Do("click " + Pop + "/earnings/adBtn", "wait 3");
            Assert.True(game.Active("CanvasTop/goldDown"));
            Assert.NotEmpty(game.Find("CanvasTop/goldDown").transform.Cast<Transform>());

            float gold = Game.Gold, bar = Progress.Instance.slider.value;
            Kill(game);
            // A kill must pay five times the progress bar's rise in gold, to one decimal place.
            Assert.Equal(5 * (Progress.Instance.slider.value - bar), Game.Gold - gold, 1);

            // After the 60-second boost plus one second, the rain is gone and gold matches the
            // bar's rise one to one.
            game.Do("wait 61");
            Assert.False(game.Active("CanvasTop/goldDown"));
            gold = Game.Gold; bar = Progress.Instance.slider.value;
            Kill(game);
            Assert.Equal(Progress.Instance.slider.value - bar, Game.Gold - gold, 1);
        }

        /// <summary>
        /// Kills one brick for certain. A health-1 brick sits at (-2.2, -3.4), and 0.8 below it a
        /// copy of the first fort's ball with atk 5 moves up at 10 units per second under
        /// BallParent. After 1.5 s the brick must be destroyed.
        /// </summary>
        static void Kill(Game game)
        {
            var brick = Object.Instantiate(BrickGenerate.Instance.bricks[0], BrickGenerate.Instance.parent);
            brick.GetComponent<Brick>().healthInt = 1;
            brick.transform.position = new Vector3(-2.2f, -3.4f, 90);
            var ball = Object.Instantiate(Plantform.Instance.forts[0].Find("RealTank").GetComponent<ShootBall>().ball, new Vector3(-2.2f, -4.2f, 90), Quaternion.identity, GameObject.Find("BallParent").transform);
            ball.GetComponent<BallAtk>().atk = 5;
            ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 10);
            game.Do("wait 1.5");
            Assert.False(brick);
        }

        [Fact]
        public void TooFewStarsOrNoAdGreyTheOffers()
        {
            var game = Ufo(1, stars: 2, ads: false);
            Assert.False(game.Find(Pop + "/package/starBtn").GetComponent<Button>().interactable);
            Assert.False(game.Find(Pop + "/package/adBtn").GetComponent<Button>().interactable);
            game.Do("click " + Pop + "/back");
            Assert.False(game.Active(Pop));
            Assert.Equal(1, Time.timeScale);
        }
    }
}

namespace Tests
{
    public class PackageTests
    {
        /// <summary>
        /// Counts occupied slots whose tank name starts with name, and the t &amp;&amp; check skips
        /// empty or destroyed slots. "fortPackage" also matches "fortPackage_big".
        /// </summary>
        static int Count(string name) => Plantform.Instance.plantforms_go.Count(t => t && t.name.StartsWith(name));

        [Fact]
        public void EveryTwentySecondsAPackageDropsAndOpensIntoATankByTapOrAfterEightSeconds()
        {
            // Outside the tutorial a package drops every 20 s, so there is none at 19 s and one by
            // 20.5 s.
            var game = new Game(Game.Played(("maxFortLv", 9)));
            game.Do("wait 19");
            Assert.Equal(0, Count("fortPackage"));
            game.Do("wait 1.5");
            Assert.Equal(1, Count("fortPackage"));
            int slot = System.Array.FindIndex(Plantform.Instance.plantforms_go, t => t);
            // The slot's saved level is already 3 while it still holds the package, and a tap
            // turns it into a fort3 tank.
            Assert.Equal(3, PlayerPrefs.GetInt("plantform" + slot));
            game.Do("click Canvas/fortPackage(Clone)", "wait 0.5");
            Assert.Equal(0, Count("fortPackage"));
            Assert.StartsWith("fort3", Plantform.Instance.plantforms_go[slot].name);

            // The next package drops 20 s later and opens by itself within 8 s, leaving two fort3
            // tanks.
            game.Do("wait 20");
            Assert.Equal(1, Count("fortPackage"));
            game.Do("wait 8");
            Assert.Equal(0, Count("fortPackage"));
            Assert.Equal(2, Count("fort3"));
        }

        [Fact]
        public void DuringTheTutorialNoPackagesDrop()
        {
            var game = new Game();
            game.Do("wait 21");
            Assert.Equal(0, Count("fortPackage"));
        }

        [Fact]
        public void AfterFivePackagesABigOneOffersFourMoreForAnAd()
        {
            var game = new Game(Game.Played());
            // Packages at 20, 40, 60, 80 and 100 s make five, so the drop at 120 s is the big one.
            game.Do("wait 120.5");
            Assert.Equal(1, Count("fortPackage_big"));
            game.Do("click Canvas/fortPackage_big(Clone)");
            Assert.True(game.Active("CanvasTop/popMask"));
            Assert.Equal(0, Time.timeScale);
            game.Do("click CanvasTop/popMask/bigPop/sure", "wait 3");
            Assert.Equal(0, Count("fortPackage_big"));
            Assert.Equal(1, Time.timeScale);
            // Count("fortPackage") also counts fortPackage_big, which is 0 here, so the 4 are
            // plain packages.
            Assert.Equal(4, Count("fortPackage"));
            Assert.False(game.Active("CanvasTop/popMask"));

            game = new Game(Game.Played());
            game.Do("wait 120.5", "click Canvas/fortPackage_big(Clone)", "click CanvasTop/popMask/bigPop/close", "wait 1");
            Assert.Equal(0, Count("fortPackage"));
            Assert.Equal(1, Time.timeScale);
        }
    }

    public class TrashTests
    {
        [Fact]
        public void DroppingATankOnTheTrashAsksThenRefundsItsStartingPrice()
        {
            var game = new Game(Game.Played(("plantform0", 3)));
            game.Do("wait 0.5", "drag Canvas/plantform0 Canvas/trashcan");
            Assert.Equal(0, Time.timeScale);
            // A level-3 tank refunds $4,650. Accepting empties slot 0, saves level 0 and brings
            // gold from 1000 to 5650.
            Assert.Equal("$4,650", game.Text("CanvasTop/TrashPop(Clone)/panel/gold"));
            game.Do("click CanvasTop/TrashPop(Clone)/panel/yes", "wait 1.5");
            Assert.False(Plantform.Instance.plantforms_go[0]);
            Assert.Equal(0, PlayerPrefs.GetInt("plantform0"));
            Assert.Equal(5650, Game.Gold, 1);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void NoPutsTheTankBack()
        {
            var game = new Game(Game.Played(("plantform0", 3)));
            game.Do("wait 0.5");
            var home = Plantform.Instance.plantforms_go[0].position;
            game.Do("drag Canvas/plantform0 Canvas/trashcan", "click CanvasTop/TrashPop(Clone)/panel/no", "wait 0.5");
            Assert.Equal(home, Plantform.Instance.plantforms_go[0].position);
            Assert.False(game.Exists("CanvasTop/TrashPop(Clone)"));
            Assert.Equal(1000, Game.Gold, 1);
        }
    }

    public class StarShopTests
    {
        static StarShopBtn Shop => Object.FindObjectOfType<StarShopBtn>();

        [Fact]
        public void TheStarShopSlidesInAndPausesAndNoPurchaseCompletesFromThePlayer()
        {
            var game = new Game(Game.Played(("star", 12)));
            game.Do("wait 1", "click CanvasTop/star/addStar", "wait 0.5");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(0, game.Find("CanvasTop/starShop").transform.localPosition.y, 1);
            Assert.Equal("12", game.Text("CanvasTop/starShop/stars"));
            game.Do("click CanvasTop/starShop/star_0.99", "wait 1");
            // The store answers the click unpaid, so the 12 stars stay.
            Assert.Contains(game.Log, l => l.Contains("the store answered unpaid"));
            Assert.Equal(12, PlayerPrefs.GetInt("star"));
            game.Do("click CanvasTop/starShop/back", "wait 0.5");
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void APurchaseGrantsItsStarsNoAdsOrTheBundleOnce()
        {
            var game = new Game(Game.Played());
            game.Do("wait 1", "click CanvasTop/star/addStar", "wait 0.5");
            // Calling OnPurchasFinish directly acts as a completed purchase of star_4.99, which
            // brings stars to 180 and makes one upload call to the SDK.
            Shop.OnPurchasFinish(new Product("star_4.99"));
            game.Do("wait 1");
            Assert.Equal(180, PlayerPrefs.GetInt("star"));
            Assert.Contains("TTT.UploadPurchase(star, 180, 30, True)", UnityStandIn.Sdk.Calls);
            Assert.Equal(1, Time.timeScale);

            Shop.OnPurchasFinish(new Product("bundle_8.99"));
            Shop.OnPurchasFinish(new Product("bundle_8.99"));
            Shop.OnPurchasFinish(new Product("remove_ad"));
            Shop.OnPurchasFinish(new Product("gems_1"));
            game.Do("wait 1");
            // The four finishes take stars from 180 to 660, remove_ad sets NoAds to 1, and the
            // unknown gems_1 is only logged.
            Assert.Equal(660, PlayerPrefs.GetInt("star"));
            Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
            Assert.Contains("log: Unrecognized productId \"gems_1\"", game.Log);

            game.Do("click CanvasTop/star/addStar", "wait 0.5");
            Assert.False(game.Active("CanvasTop/starShop/bundle_8.99"));
            Assert.False(game.Active("CanvasTop/starShop/remove_ad"));
        }
    }
}
