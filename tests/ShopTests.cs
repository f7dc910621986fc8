/*
 * Covers buying tanks from the quick-buy button, from the full tank shop and from the upgrade
 * cards. Tests seed gold, stars, maxFortLv, free-buy flags and occupied platforms, click through
 * the UI, then check Game.Gold, the tank level on each platform slot via Game.Level, the price
 * labels and which buttons are active or interactable. When a click is refused, because a button
 * is not interactable or something covers it, Game.Do returns a message, which lets tests assert
 * both the refusal and that nothing changed. Prices are compared as the formatted strings the UI
 * shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        const string Buy = "CanvasTop/ShootShop/buy";


        [Fact]
        public void BuyingChargesTheShownPricePlacesALevelOneTankAndRaisesThePrice()
        {
            var game = new Game(Game.Played());
            game.Do("wait 0.5");
            // The first quick buy costs 100 and the label then shows 107, so the second buy leaves
            // 900 - 107 = 793 gold.
            Assert.Equal("100", game.Text(Buy + "/price"));
            game.Do("click " + Buy, "wait 0.5");
            Assert.Equal(900, Game.Gold, 3);
            // Game.Level(i) is the tank level on platform slot i; successive buys fill slot 0,
            // then slot 1.
            Assert.Equal(1, Game.Level(0));
            Assert.Equal("107", game.Text(Buy + "/price"));
            game.Do("click " + Buy, "wait 0.5");
            Assert.Equal(793, Game.Gold, 3);
            Assert.Equal(1, Game.Level(1));
        }

        [Fact]
        public void ABetterBestTankBuysAHigherTierAtItsPrice()
        {
            // Gold is seeded as a string, while maxFortLv is an int.
            var game = new Game(Game.Played(("maxFortLv", 7), ("Gold", "2000")));
            game.Do("wait 0.5");
            // With a best tank of 7 the quick buy offers a level-2 tank for 1,500, leaving 2000 -
            // 1500 = 500, and the next price becomes 1,763.
            Assert.Equal("1,500", game.Text(Buy + "/price"));
            game.Do("click " + Buy, "wait 0.5");
            Assert.Equal(2, Game.Level(0));
            Assert.Equal(500, Game.Gold, 3);
            Assert.Equal("1,763", game.Text(Buy + "/price"));
        }

        [Fact]
        public void FullParkingShowsTheTipAndChargesNothing()
        {
            var prefs = Game.Played();
            // Filling plantform0 to plantform9 leaves no free slot for the quick buy.
            for (int i = 0; i < 10; i++) prefs["plantform" + i] = 1;
            var game = new Game(prefs);
            game.Do("wait 0.5", "click " + Buy);
            Assert.True(game.Active("CanvasTop/fullTip"));
            Assert.Equal(1000, Game.Gold, 3);
        }

        [Fact]
        public void TooLittleGoldGreysTheButtonAndATapDoesNothing()
        {
            var game = new Game(Game.Played(("Gold", "50")));
            game.Do("wait 0.5");
            Assert.False(game.Find(Buy).GetComponent<Button>().interactable);
            // The click is refused with a message, so no tank appears in slot 0 and the 50 gold
            // stays.
            Assert.Equal("CanvasTop/ShootShop/buy is not interactable", game.Do("click " + Buy));
            Assert.Null(Plantform.Instance.plantforms_go[0]);
            Assert.Equal(50, Game.Gold, 3);
        }
    }
}

namespace Tests
{
    public class TankShopTests
    {
        const string Rows = "CanvasTop/shop/fortView/content";

        /// <summary>
        /// Picks the clone of the shop row for a given tank level by its #index in the content
        /// list.
        /// </summary>
        static string Row(int level) => $"{Rows}/fort(Clone)#{level}";

        [Fact]
        public void TheShopPausesAndSellsByGoldStarsAndAds()
        {
            var game = new Game(Game.Played(("maxFortLv", 12), ("Gold", "100000"), ("star", 20), ("FreeBuy", 1)));
            game.Do("wait 1", "click CanvasTop/shopBtn");
            Assert.Equal(0, Time.timeScale);
            // With maxFortLv 12 the list holds 50 rows: level 1 sells for gold, 8 for an ad, 9 for
            // stars, 12 is locked and 13 hides its name.
            Assert.Equal(50, game.Find(Rows).transform.childCount);
            Assert.True(game.Active(Row(1) + "/button"));
            Assert.True(game.Active(Row(8) + "/AdBtn"));
            Assert.True(game.Active(Row(9) + "/StarBtn"));
            Assert.True(game.Active(Row(12) + "/lockBtn"));
            Assert.Equal("??????", game.Text(Row(13) + "/name"));
            Assert.Equal("$100", game.Text(Row(1) + "/button/price"));

            game.Do("click " + Row(1) + "/button", "wait 0.5");
            Assert.Equal(1, Game.Level(0));
            // Buying level 1 costs $100 and raises that row's price to $107, matching the
            // quick-buy button.
            Assert.Equal(99900, Game.Gold, 1);
            Assert.Equal("$107", game.Text(Row(1) + "/button/price"));

            game.Do("click " + Row(9) + "/StarBtn", "wait 0.5");
            Assert.Equal(9, Game.Level(1));
            // The star row costs five stars: 20 - 5 = 15.
            Assert.Equal(15, PlayerPrefs.GetInt("star"));

            game.Do("click " + Row(8) + "/AdBtn", "wait 2");
            Assert.Equal(8, Game.Level(2));
            Assert.False(game.Active("CanvasTop/shop"));
            Assert.Equal(1, Time.timeScale);
            // The ad purchase closes the shop, restores time and uses up the FreeBuy flag.
            Assert.Equal(0, PlayerPrefs.GetInt("FreeBuy"));
        }

        [Fact]
        public void GoldRowsAfterTheAdRowAreCheckedAgainstTheirOwnPrice()
        {
            // With FreeBuyRandom set and an index of 6, the ad offer sits on the level-4 row.
            var game = new Game(Game.Played(("maxFortLv", 10), ("Gold", "50000"), ("FreeBuyRandom", 1), ("FreeBuyRandomIndex", 6)));
            game.Do("wait 1", "click CanvasTop/shopBtn");
            Assert.True(game.Active(Row(4) + "/AdBtn"));
            // Row 6's gold button stays disabled before and after a purchase while row 5's is
            // enabled, so each gold row is judged by its own price.
            Assert.False(game.Find(Row(6) + "/button").GetComponent<Button>().interactable);
            game.Do("click " + Row(1) + "/button", "wait 0.5");
            Assert.True(game.Find(Row(5) + "/button").GetComponent<Button>().interactable);
            Assert.False(game.Find(Row(6) + "/button").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AfterTenBuysInTheWindowTheUpgradeOfferGivesABetterTankForAnAd()
        {
            // A saved FortLevelUp of 10 makes the next gold buy open the upgrade offer and reset
            // the counter to 0.
            var game = new Game(Game.Played(("maxFortLv", 12), ("Gold", "1000000"), ("FortLevelUp", 10)));
            game.Do("wait 1", "click CanvasTop/shopBtn", "click " + Row(4) + "/button");
            Assert.True(game.Active("CanvasTop/fortLevelUpPop"));
            Assert.Equal(0, PlayerPrefs.GetInt("FortLevelUp"));
            game.Do("click CanvasTop/fortLevelUpPop/ad", "wait 2");
            // Watching the ad places a level-6 tank instead of the level-4 one clicked, and closes
            // the shop.
            Assert.Equal(6, Game.Level(0));
            Assert.False(game.Active("CanvasTop/shop"));
        }

        [Fact]
        public void ClosingTheUpgradeOfferBuysTheNormalTankAndBackResumes()
        {
            var game = new Game(Game.Played(("maxFortLv", 12), ("Gold", "1000000"), ("FortLevelUp", 10)));
            game.Do("wait 1", "click CanvasTop/shopBtn", "click " + Row(4) + "/button", "click CanvasTop/fortLevelUpPop/close", "wait 0.5");
            Assert.Equal(4, Game.Level(0));
            // Declining the offer still buys the clicked level 4 and records it in buyTimes3.
            Assert.Equal(1, PlayerPrefs.GetInt("buyTimes3"));
            game.Do("click CanvasTop/shop/back");
            Assert.False(game.Active("CanvasTop/shop"));
            Assert.Equal(1, Time.timeScale);
        }
    }
}

namespace Tests
{
    public class CardTests
    {
        const string Cards = "CanvasTop/shop/otherView";

        [Fact]
        public void StrengthenAndDiscountCardsRaiseDamageAndLowerPrices()
        {
            var game = new Game(Game.Played(("Gold", "100000"), ("plantform11", 1)));
            game.Do("wait 1", "click CanvasTop/shopBtn", "click CanvasTop/shop/otherTab", "wait 1");
            Assert.True(game.Active(Cards));
            // The first strengthen card costs 46,000, and the second stays locked until the first
            // is owned.
            Assert.Equal("46,000", game.Text(Cards + "/up1/price"));
            Assert.True(game.Active(Cards + "/up2/lock"));

            float gold = Game.Gold;
            game.Do("click " + Cards + "/up1", "wait 0.2");
            Assert.Equal(2, PlayerPrefs.GetInt("upLevel"));
            Assert.Equal(gold - 46000, Game.Gold, 1);
            Assert.True(game.Active(Cards + "/up1/owned"));
            Assert.False(game.Active(Cards + "/up2/lock"));

            game.Do("click " + Cards + "/down1", "wait 0.2");
            Assert.Equal(2, PlayerPrefs.GetInt("downLevel"));
            // down1 also costs 46,000, so 92,000 is spent in total.
            Assert.Equal(gold - 92000, Game.Gold, 1);
            Assert.False(game.Find(Cards + "/down2").GetComponent<UnityEngine.UI.Button>().interactable);

            // Refused clicks name what covers the card, a lock on the unbought up3 and the owned
            // badge on down1, and change neither level nor gold.
            Assert.Equal(Cards + "/up3 is covered by lock", game.Do("click " + Cards + "/up3"));
            Assert.Equal(Cards + "/down1 is covered by owned", game.Do("click " + Cards + "/down1"));
            game.Do("wait 0.2");
            Assert.Equal((2, 2), (PlayerPrefs.GetInt("upLevel"), PlayerPrefs.GetInt("downLevel")));
            Assert.Equal(gold - 92000, Game.Gold, 1);

            game.Do("click CanvasTop/shop/back", "wait 1");
            // The discount card cuts the level-1 price from 100 to 95 on both the quick-buy button
            // and the shop row.
            Assert.Equal("95", game.Text("CanvasTop/ShootShop/buy/price"));
            game.Do("click CanvasTop/shopBtn");
            Assert.Equal("$95", game.Text("CanvasTop/shop/fortView/content/fort(Clone)/button/price"));
            game.Do("click CanvasTop/shop/back", "wait 1");
            var balls = GameObject.Find("BallParent").transform;
            var ball = balls.GetChild(balls.childCount - 1).GetComponent<BallAtk>();
            // The newest ball carries the base 0.67 attack raised by 5 % from the strengthen card,
            // compared to four decimals.
            Assert.Equal(0.67f * 1.05f, ball.atk, 4);
        }
    }
}
