/*
 * Tests the daily check-in popup and the star gift popup in the main scene. NewDay saves a stored
 * day of 0, so the game sees a new day once it has brought the stored day up to today, which the
 * tests give 3.5 seconds. Each popup pauses the game with timeScale 0 until it is closed. Check-in
 * saves start with one star, so payouts show as increases.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CheckInTests
    {
        const string Pop = "CanvasTop/checkInPop";

        /// <summary>
        /// checkedDays is how many days were already claimed, so the next claim pays day
        /// checkedDays + 1.
        /// </summary>
        static Game NewDay(int checkedDays) =>
            new Game(Game.Played(("DayOfYear", 0), ("CheckInDay", checkedDays), ("star", 1)));

        [Fact]
        public void ANewDayFromTheClockServiceOpensTheCheckInAndClaimPaysTheDaysStars()
        {
            var game = NewDay(0);
            game.Do("wait 3.5");
            Assert.Equal(System.DateTime.Now.DayOfYear, PlayerPrefs.GetInt("DayOfYear"));
            Assert.True(game.Active("CanvasTop/menuBtn/tip"));
            Assert.True(game.Active(Pop));
            Assert.Equal(0, Time.timeScale);

            game.Do("click " + Pop + "/content/claim", "wait 1");
            // Day one pays five stars, taking 1 to 6. The claim records one day claimed and clears
            // the NewDay flag and the menu tip.
            Assert.Equal(6, PlayerPrefs.GetInt("star"));
            Assert.Equal(1, PlayerPrefs.GetInt("CheckInDay"));
            Assert.Equal(0, PlayerPrefs.GetInt("NewDay"));
            Assert.True(game.Active(Pop + "/content/day1"));
            Assert.True(game.Active(Pop + "/content/tomorrow"));
            Assert.False(game.Active(Pop + "/content/claim"));
            Assert.False(game.Active("CanvasTop/menuBtn/tip"));
            Assert.Contains("log: daily_reward&count_days|1&is_double|no", game.Log);

            game.Do("click " + Pop + "/content/close", "wait 0.5");
            Assert.False(game.Active(Pop));
            Assert.Equal(1, Time.timeScale);

            // A day stored late last year has a larger day of the year than today's.
            game = new Game(Game.Played(("DayOfYear", System.DateTime.Now.DayOfYear + 1)));
            game.Do("wait 3.5");
            Assert.True(game.Active(Pop));
            Assert.Equal(System.DateTime.Now.DayOfYear, PlayerPrefs.GetInt("DayOfYear"));
        }

        [Fact]
        public void TheAdDoublesTheDaysStarsAndAfterSevenDaysItStartsAgain()
        {
            var game = NewDay(3);
            game.Do("wait 3.5", "click " + Pop + "/content/ad", "wait 1.5");
            // The ad doubles day four's stars: 1 + 30 = 31, so day four pays 15.
            Assert.Equal(31, PlayerPrefs.GetInt("star"));
            Assert.Equal(4, PlayerPrefs.GetInt("CheckInDay"));

            // After seven claimed days the cycle starts again. The day-one mark is cleared, and
            // claiming pays day one's five stars.
            game = NewDay(7);
            game.Do("wait 3.5");
            Assert.False(game.Active(Pop + "/content/day1"));
            game.Do("click " + Pop + "/content/claim");
            Assert.Equal(6, PlayerPrefs.GetInt("star"));
        }

        [Fact]
        public void DuringTheTutorialOrOnTheSameDayOnlyTheTipsOrNothingShow()
        {
            // An empty save has not done the tutorial, so the menu tip shows but the popup waits.
            var game = new Game(new System.Collections.Generic.Dictionary<string, object>());
            game.Do("wait 3.5");
            Assert.True(game.Active("CanvasTop/menuBtn/tip"));
            Assert.False(game.Active(Pop));

            // Played saves today's day with NewDay 0, so neither the tip nor the popup shows.
            game = new Game(Game.Played());
            game.Do("wait 3.5");
            Assert.False(game.Active("CanvasTop/menuBtn/tip"));
            Assert.False(game.Active(Pop));
        }
    }

    /// <summary>
    /// The star gift pays stars per ad watched, in tiers. Each tier's counter reads ads seen
    /// against the tier's size.
    /// </summary>
    public class StarGiftTests
    {
        const string Gift = "CanvasTop/starGiftBG/starGift";

        [Fact]
        public void AdsGiveFiveSevenAndTenStarsThroughTheTiersThenReceived()
        {
            var game = new Game(Game.Played());
            game.Do("wait 1", "click CanvasTop/giftBtn");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("0/2", game.Text(Gift + "/count"));
            // Ten ads run across tiers of 2, 3 and 5 views, paying 5, 7 and 10 stars each. The
            // running total is checked after every ad.
            int[] rewards = { 5, 5, 7, 7, 7, 10, 10, 10, 10, 10 };
            int stars = 0;
            foreach (int r in rewards)
            {
                game.Do("click " + Gift + "/adBtn", "wait 1.5");
                stars += r;
                Assert.Equal(stars, PlayerPrefs.GetInt("star"));
            }
            // After the last tier the counter reads RECEIVED, the ad button is disabled, and
            // giftLevel stands at 4. Reopening the popup keeps the button disabled.
            Assert.Equal("RECEIVED", game.Text(Gift + "/count"));
            Assert.False(game.Find(Gift + "/adBtn").GetComponent<Button>().interactable);
            Assert.Equal(4, PlayerPrefs.GetInt("giftLevel"));

            game.Do("click " + Gift + "/close", "wait 0.5");
            Assert.False(game.Active("CanvasTop/starGiftBG"));
            Assert.Equal(1, Time.timeScale);
            game.Do("click CanvasTop/giftBtn");
            Assert.False(game.Find(Gift + "/adBtn").GetComponent<Button>().interactable);
        }

        [Fact]
        public void TheCounterFollowsTheSavedTier()
        {
            // Tier 2 with 2 of 3 ads seen: one more ad completes it and moves to the 5-ad tier,
            // which pays 10.
            var game = new Game(Game.Played(("giftLevel", 2), ("adViewNumber", 2)));
            game.Do("wait 1", "click CanvasTop/giftBtn");
            Assert.Equal("2/3", game.Text(Gift + "/count"));
            Assert.Equal("+7", game.Text(Gift + "/reward"));
            game.Do("click " + Gift + "/adBtn", "wait 1.5");
            Assert.Equal("0/5", game.Text(Gift + "/count"));
            Assert.Equal("+10", game.Text(Gift + "/reward"));
        }
    }
}
