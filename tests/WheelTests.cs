/*
 * Tests the prize wheel popup: spins paid by an ad, which counts down FreeTurnTable, or by five
 * stars, the greyed buttons when neither is possible, and the payout of each prize band.
 * EachPrizePaysAsTheWheelSays forces the next roll into a range with Game.NextRandom and then
 * checks the matching reward.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WheelTests
    {
        const string Wheel = "CanvasTop/turntablePop/panel";

        /// <summary>
        /// Reads the interactable flag of the Button at a path.
        /// </summary>
        static bool Interactable(Game game, string path) => game.Find(path).GetComponent<Button>().interactable;

        [Fact]
        public void SpinsByAdCountDownTheFreeSpinsAndStarSpinsCostFive()
        {
            var game = new Game(Game.Played(("star", 10)));
            game.Do("wait 1", "click CanvasTop/TurnTable/open");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("(3/3)", game.Text(Wheel + "/adBtn/free"));
            // Five seconds covers the ad and the spin; afterwards one of prize0 to prize5 is
            // highlighted.
            game.Do("click " + Wheel + "/adBtn", "wait 5");
            Assert.Equal(2, PlayerPrefs.GetInt("FreeTurnTable"));
            Assert.Equal("(2/3)", game.Text(Wheel + "/adBtn/free"));
            Assert.Contains(Enumerable.Range(0, 6), i => game.Active(Wheel + "/wheel/prize" + i));

            int stars = PlayerPrefs.GetInt("star");
            game.Do("click " + Wheel + "/starBtn");
            Assert.Equal(stars - 5, PlayerPrefs.GetInt("star"));
            // Back stays disabled while the wheel turns and is enabled again within four seconds.
            Assert.False(Interactable(game, Wheel + "/back"));
            game.Do("wait 4");
            Assert.True(Interactable(game, Wheel + "/back"));
            game.Do("click " + Wheel + "/back", "wait 0.5");
            Assert.False(game.Active("CanvasTop/turntablePop"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void NoFreeSpinsNoAdOrTooFewStarsGreyTheButtons()
        {
            // Four stars is one short of a star spin, and zero free spins greys the ad button.
            var game = new Game(Game.Played(("star", 4), ("FreeTurnTable", 0)));
            game.Do("wait 1", "click CanvasTop/TurnTable/open");
            Assert.False(Interactable(game, Wheel + "/adBtn"));
            Assert.False(Interactable(game, Wheel + "/starBtn"));

            // With ads off the ad button is grey even though free spins remain, while exactly five
            // stars is enough for a star spin.
            game = new Game(Game.Played(("star", 5)), ads: false);
            game.Do("wait 1", "click CanvasTop/TurnTable/open");
            Assert.False(Interactable(game, Wheel + "/adBtn"));
            Assert.True(Interactable(game, Wheel + "/starBtn"));
        }

        [Theory]
        [InlineData(0, 5)]
        [InlineData(5, 15)]
        [InlineData(15, 25)]
        [InlineData(25, 50)]
        [InlineData(50, 75)]
        [InlineData(75, 100)]
        public void EachPrizePaysAsTheWheelSays(int from, int to)
        {
            var game = new Game(Game.Played(("star", 5), ("plantform0", 1), ("Gold", "0")));
            game.Do("wait 1", "click CanvasTop/TurnTable/open");
            // The predicate keeps only rolls of Random.Range(0, 100) in [from, to), so each
            // InlineData row selects one prize band.
            Game.NextRandom(() => Random.Range(0, 100) is int r && r >= from && r < to);
            game.Do("click " + Wheel + "/starBtn", "wait 4", "click " + Wheel + "/back", "wait 2");
            // one level-1 tank: 0.67 attack every 0.5 s makes a total level of 1.34
            float day = 1.34f * 30 * 60 * 24 / 3, fourHours = 1.34f * 30 * 60 * 4 / 3;
            // day is 1.34 * 43200 / 3 = 19296 and fourHours is 1.34 * 7200 / 3 = 3216; starting
            // from 0 gold, the two gold bands must pay ten times these, 192960 and 32160.
            switch (from)
            {
                case 0: Assert.Equal(day * 10, Game.Gold, 0); Assert.True(game.Find(Wheel + "/wheel/prize3").activeSelf); break;
                case 5: Assert.Equal(20, PlayerPrefs.GetInt("star")); break;
                case 15: Assert.Equal(fourHours * 10, Game.Gold, 0); break;
                // The 25 to 50 band must leave four Package objects on the platforms.
                case 25: Assert.Equal(4, Plantform.Instance.plantforms_go.Count(t => t && t.name.Contains("Package"))); break;
                case 50: Assert.True(game.Find("CanvasTop/5XAmia").activeSelf || game.Active("CanvasTop/goldDown")); break;
                case 75:
                    // The last band sets the shooting speed to 0.5 and a money timer between 140
                    // and 150.
                    Assert.Equal(0.5f, ShootShop.Instance.speed);
                    Assert.InRange(Timer.Instance.moneyTimeInt, 140, 150);
                    break;
            }
        }
    }
}
