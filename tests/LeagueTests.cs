/*
 * Covers moving up or down a league through the suggest popup in the main scene. Tests save a
 * league, its bar progress and tanks, then click the League next button to open the popup, which
 * pauses the game. They then confirm, go down or follow the guide, and check the saved league,
 * rank rewards, logs and the league name shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LeagueTests
    {
        const string Suggest = "CanvasTop/suggestPop";

        [Fact]
        public void AFullBarLeadsUpALeagueToTheRankPopup()
        {
            // Progress of 300 fills the first league's bar, and a level-5 tank gives enough power
            // to go up on the first press.
            var game = new Game(Game.Played(("leagueProgress", 300f), ("plantform10", 5), ("star", 3)));
            game.Do("wait 0.5");
            Assert.True(game.Active("CanvasTop/League/next"));
            game.Do("click CanvasTop/League/next");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("21", game.Text(Suggest + "/panel/curPower"));
            Assert.Equal("6", game.Text(Suggest + "/panel/nextPower"));
            Assert.Equal("+0%", game.Text(Suggest + "/panel/atk"));
            // In the first league the down button is hidden.
            Assert.False(game.Find(Suggest + "/panel/down/downBtn").activeSelf);

            game.Do("click " + Suggest + "/panel/sure", "wait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("league"));
            // Going up clears every brick at or below the top line. It also resets the bar to 0
            // out of the next league's 4500.
            Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Brick"), b => b.transform.position.y <= BrickGenerate.Instance.TopPos.position.y);
            Assert.Equal(0, Progress.Instance.slider.value);
            Assert.Equal(4500, Progress.Instance.slider.maxValue);
            Assert.False(game.Active(Suggest));
            Assert.Equal("+1", game.Text("CanvasTop/RankPop(Clone)/stars"));
            Assert.Equal("+1%", game.Text("CanvasTop/RankPop(Clone)/award/awardText"));
            Assert.Contains("log: update_level_rank&level_rank|1", game.Log);

            // Claiming adds the one star, taking 3 to 4, stores the 1% attack bonus and unpauses
            // the game.
            game.Do("click CanvasTop/RankPop(Clone)/claim", "wait 3");
            Assert.Equal(4, PlayerPrefs.GetInt("star"));
            Assert.Equal(1, PlayerPrefs.GetFloat("rankAddition_ATK"));
            Assert.Equal(1, Time.timeScale);
            Assert.Equal("bronze3", game.Text("CanvasTop/League/name"));
        }

        [Fact]
        public void UnderpoweredTheFirstPressWarnsAndTheSecondGoesUp()
        {
            // With no tanks the power is short, so the first sure shows the warning and keeps
            // league 0. Confirming the warning goes up anyway.
            var game = new Game(Game.Played(("leagueProgress", 300f)));
            game.Do("wait 0.5", "click CanvasTop/League/next", "click " + Suggest + "/panel/sure");
            Assert.True(game.Active(Suggest + "/upgradePop"));
            Assert.Equal(0, PlayerPrefs.GetInt("league"));
            game.Do("click " + Suggest + "/upgradePop/sure", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("league"));
            Assert.False(game.Active(Suggest + "/upgradePop"));
        }

        [Fact]
        public void TheRankPopupAdDoublesTheStarsOfAnEvenLeagueAndItsDiscount()
        {
            // Going from league 1 to 2 gives a 0.5% discount award. The ad doubles the stars,
            // taking 0 to 4, and stores the discount.
            var game = new Game(Game.Played(("leagueProgress", 4500f), ("league", 1), ("maxLeague", 1), ("plantform10", 7)));
            game.Do("wait 0.5", "click CanvasTop/League/next", "click " + Suggest + "/panel/sure", "wait 2");
            Assert.Equal("+0.5%", game.Text("CanvasTop/RankPop(Clone)/award/awardText"));
            game.Do("click CanvasTop/RankPop(Clone)/ad", "wait 2");
            Assert.Equal(4, PlayerPrefs.GetInt("star"));
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("rankAddition_DISCOUNT"));
            Assert.False(game.Exists("CanvasTop/RankPop(Clone)"));
        }

        [Fact]
        public void FiveBlastsAboveTheFirstLeagueSuggestGoingDownWithTheGuideTheFirstTime()
        {
            var game = new Game(Game.Played(("league", 2), ("maxLeague", 2)));
            // Waits in half-second steps, up to 200 s, for the game itself to raise the popup.
            // Because the downgrade guide has not been seen yet, the popup shows with the tip and
            // the highlight.
            for (int i = 0; i < 400 && !game.Active(Suggest); i++) game.Do("wait 0.5");
            Assert.True(game.Active(Suggest + "/downgradeTip"));
            Assert.True(game.Active(Suggest + "/downgradeGuide"));
            Assert.True(game.Active("CanvasTop/highlight/guide"));
            // Following the guide drops to league 1 and records the guide as seen.
            game.Do("click " + Suggest + "/downgradeGuide", "wait 3");
            Assert.Equal(1, PlayerPrefs.GetInt("league"));
            Assert.Equal(1, PlayerPrefs.GetInt("DowngradeGuide"));
            Assert.False(game.Active("CanvasTop/highlight/guide"));
            Assert.Equal("bronze3", game.Text("CanvasTop/League/name"));
        }

        [Fact]
        public void GoingDownByAdLowersTheLeague()
        {
            var game = new Game(Game.Played(("league", 2), ("maxLeague", 2), ("leagueProgress", 13950f)));
            // The down button in the popup lowers league 2 to 1 and logs the change.
            game.Do("wait 1", "click CanvasTop/League/next", "click " + Suggest + "/panel/down/downBtn", "wait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("league"));
            Assert.Contains("log: downgrade_level_rank&level_rank|1", game.Log);
        }
    }
}
