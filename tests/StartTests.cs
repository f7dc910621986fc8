/*
 * Starts the game from a hand-made save and checks the start-up work: SDK initialisation logs and
 * calls, tanks restored on their platforms with their saved levels, bricks laid, and the gold,
 * star and league labels. Quitting then writes the save, which the test reopens from disk to
 * confirm that the tank levels and an offline timestamp were kept.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartInitialisesSdksRestoresTanksAndLaysBricks()
        {
            var game = new Game(new Dictionary<string, object> { ["plantform3"] = 2, ["plantform12"] = 4, ["Gold"] = "5000", ["star"] = 7 });
            game.Do("wait 1");
            Assert.Contains("log: Initialize the Facebook SDK", game.Log);
            Assert.Contains(Sdk.Calls, c => c.StartsWith("TTT.TTInit"));
            Assert.Contains(Sdk.Calls, c => c.StartsWith("TGSDK.Initialize"));
            Assert.True(TTADManager.Instance.couldShow);
            Assert.Equal(2, Plantform.Instance.plantforms_go[3].Find("RealTank").GetComponent<ShootBall>().fortLv);
            Assert.True(Plantform.Instance.plantforms_go[12].Find("RealTank").GetComponent<ShootBall>().shootSwitch);
            // Only a range is asserted, 10 to 40 bricks.
            Assert.InRange(GameObject.FindGameObjectsWithTag("Brick").Length, 10, 40);
            Assert.Equal("5,000", game.Text("CanvasTop/gold/text"));
            Assert.Equal("7", game.Text("CanvasTop/star/text"));
            Assert.Equal("bronze4", game.Text("CanvasTop/League/name"));

            game.Do("quit");
            // Reopening the file makes the reads below come from what quit wrote to disk.
            PlayerPrefs.Open(PlayerPrefs.FilePath);
            Assert.Equal(2, PlayerPrefs.GetInt("plantform3"));
            Assert.Equal(4, PlayerPrefs.GetInt("plantform12"));
            Assert.NotEqual("", PlayerPrefs.GetString("offlineTime"));
        }
    }
}
