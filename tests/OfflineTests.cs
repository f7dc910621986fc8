/*
 * Checks the offline-earnings popup by faking how long the player was away: Away writes
 * offlineTime the given number of minutes back and a TotalLevel of 10, then overlays extra keys.
 * Tests assert on the popup's visibility, the paused time scale, the shown amount, and the gold
 * after claiming, doubling by ad or paying stars, as well as on the pause and resume path.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class OfflineTests
    {
        const string Pop = "CanvasTop/offline";

        static Game Away(double minutes, params (string, object)[] more)
        {
            // Tuples in more are applied after these, so a repeated key overwrites the default.
            var prefs = Game.Played(("offlineTime", Game.Ago(minutes)), ("TotalLevel", 10f));
            foreach (var (k, v) in more) prefs[k] = v;
            return new Game(prefs);
        }

        [Fact]
        public void AfterFiveMinutesAwayThePopupPaysTheEarnings()
        {
            var game = Away(10);
            game.Do("wait 0.5");
            Assert.True(game.Active(Pop));
            Assert.Equal(0, Time.timeScale);
            // Ten minutes away at TotalLevel 10 shows $3,000; claiming adds it once, taking gold
            // from 1000 to 4000.
            Assert.Equal("$3,000", game.Text(Pop + "/gold"));
            Assert.False(game.Find(Pop + "/starBtn").GetComponent<Button>().interactable);
            game.Do("click " + Pop + "/claim", "wait 1.5");
            Assert.False(game.Active(Pop));
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(4000, Game.Gold, 1);

            PlayerPrefs.SetInt("star", 5);
            // offlineTime is rewritten between pause and resume so that resume reads a time six
            // minutes back.
            game.Do("pause");
            PlayerPrefs.SetString("offlineTime", Game.Ago(6));
            game.Do("resume", "wait 0.5");
            Assert.True(game.Active(Pop));
            Assert.True(game.Find(Pop + "/starBtn").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AnAdDoublesAndFiveStarsTripleTheEarnings()
        {
            var game = Away(10);
            game.Do("wait 0.5", "click " + Pop + "/adBtn", "wait 2.5");
            Assert.False(game.Active(Pop));
            // The ad pays twice the shown $3,000, so gold ends at 1000 + 6000 = 7000.
            Assert.Equal(7000, Game.Gold, 1);

            game = Away(300, ("star", 6));
            game.Do("wait 0.5");
            Assert.Equal("$54,000", game.Text(Pop + "/gold"));
            game.Do("click " + Pop + "/starBtn", "wait 1.5");
            Assert.Equal(181000, Game.Gold, 1);
            // The star payout spends five of the six saved stars.
            Assert.Equal(1, PlayerPrefs.GetInt("star"));
        }

        [Fact]
        public void NoPopupUnderFiveMinutesOrStraightAfterTheChallenge()
        {
            var game = Away(3);
            game.Do("wait 0.5");
            Assert.False(game.Active(Pop));

            game = Away(10, ("FromChallenge", 1));
            game.Do("wait 0.5");
            Assert.False(game.Active(Pop));
            // Coming from the challenge suppresses the popup and resets the flag to 0.
            Assert.Equal(0, PlayerPrefs.GetInt("FromChallenge"));
        }

        [Fact]
        public void ComingBackFromTheBackgroundAfterFiveMinutesShowsThePopup()
        {
            var game = new Game(Game.Played());
            game.Do("wait 6", "pause");
            // Pausing saves the current TotalLevel, here 5, and six minutes away at that level is
            // expected to show $900.
            Assert.Equal(5, PlayerPrefs.GetFloat("TotalLevel"));
            PlayerPrefs.SetString("offlineTime", Game.Ago(6));
            game.Do("resume", "wait 0.5");
            Assert.True(game.Active(Pop));
            Assert.Equal("$900", game.Text(Pop + "/gold"));
        }
    }
}
