/*
 * Drives the running game through scripted commands to check the top-canvas menu, the settings
 * switches, the button tap animation, the cheat panel and two debug keys. Each test builds a Game
 * from a prefs dictionary, runs Do steps such as click, type, key and wait in the given order,
 * then asserts on scene objects, PlayerPrefs, the Sdk call log and static Game values. PlayerPrefs
 * and Sdk.Calls are read only after the steps, so each assertion sees what the preceding commands
 * wrote.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        const string Settings = "CanvasTop/settingPop";

        [Fact]
        public void TheSideMenuAndSettingsOpenAndTheSwitchesMuteSoundAndVibration()
        {
            var game = new Game(Game.Played());
            game.Do("wait 0.5", "click CanvasTop/menuBtn", "wait 0.5");
            // -476 and -600 are the expected x positions of the menu when open and when closed;
            // the final 1 is the decimal precision of the comparison.
            Assert.Equal(-476, game.Find("CanvasTop/menu").transform.localPosition.x, 1);
            Assert.True(game.Active("CanvasTop/menuMask"));
            // With vibration still on, opening the menu makes a light haptic call and spawns a
            // root object playing the click clip.
            Assert.Contains("MultiHaptic.HapticLight", Sdk.Calls);
            Assert.Contains(Engine.Roots, r => r.name == "audioSource(Clone)" && r.GetComponent<AudioSource>().clip.name == "click");

            game.Do("click CanvasTop/menu/setting", "wait 0.5");
            Assert.True(game.Active(Settings));
            game.Do("click " + Settings + "/sound", "click " + Settings + "/vibration");
            Assert.Equal("soundOff", game.Find(Settings + "/sound").GetComponent<Image>().sprite.name);
            Assert.Equal("vibrationOff", game.Find(Settings + "/vibration").GetComponent<Image>().sprite.name);
            // Both switches store 0 when off; passing a default of 1 makes the assertion fail if
            // the key was never written.
            Assert.Equal(0, PlayerPrefs.GetInt("audioSwitch", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("Taptic", 1));
            // With sound off, PlayAudio returns null instead of a playing source.
            Assert.Null(AudioManager.Instance.PlayAudio("clickAudio"));

            // Clearing the log makes the next check see only calls made after vibration was
            // switched off.
            Sdk.Calls.Clear();
            // The second menuBtn click closes the menu again, so the button toggles it and no
            // haptic call may follow.
            game.Do("click " + Settings + "/close", "wait 0.5", "click CanvasTop/menuBtn", "wait 0.5");
            Assert.DoesNotContain("MultiHaptic.HapticLight", Sdk.Calls);
            Assert.False(game.Active(Settings));
            Assert.False(game.Active("CanvasTop/menuMask"));
            Assert.Equal(-600, game.Find("CanvasTop/menu").transform.localPosition.x, 1);
        }

        [Fact]
        public void TheSwitchesComeBackAsSaved()
        {
            // Saved zeros for both keys must show the off sprites when the popup opens; one click
            // then flips vibration back on and writes 1.
            var game = new Game(Game.Played(("audioSwitch", 0), ("Taptic", 0)));
            game.Do("wait 0.5", "click CanvasTop/menuBtn", "click CanvasTop/menu/setting");
            Assert.Equal("soundOff", game.Find(Settings + "/sound").GetComponent<Image>().sprite.name);
            game.Do("click " + Settings + "/vibration");
            Assert.Equal("vibrationOn", game.Find(Settings + "/vibration").GetComponent<Image>().sprite.name);
            Assert.Equal(1, PlayerPrefs.GetInt("Taptic"));
        }

        [Fact]
        public void AButtonTapPopsTheButton()
        {
            var game = new Game(Game.Played());
            game.Do("wait 0.5", "click CanvasTop/shopBtn", "wait 0.1");
            // At 0.1 s the tapped button is still enlarged; by 0.6 s its scale is back to 1 within
            // three decimals.
            Assert.True(game.Find("CanvasTop/shopBtn").transform.localScale.x > 1.01f);
            game.Do("wait 0.5");
            Assert.Equal(1, game.Find("CanvasTop/shopBtn").transform.localScale.x, 3);
        }
    }

    public class CheatTests
    {
        const string Cheat = "CanvasTop/cheat";

        [Fact]
        public void ATypedNumberAddsStarsAndGoldOrSetsTheLeague()
        {
            var game = new Game(Game.Played());
            game.Do("wait 0.5", "type " + Cheat + "/input 25", "click " + Cheat + "/star", "click " + Cheat + "/gold");
            Assert.Equal(25, PlayerPrefs.GetInt("star"));
            // Game.Played starts with 1000 gold, so adding the typed 25 gives 1025.
            Assert.Equal(1025, Game.Gold, 1);
            game.Do("type " + Cheat + "/input 3", "click " + Cheat + "/league", "wait 2.5");
            Assert.Equal(3, PlayerPrefs.GetInt("league"));
            Assert.Equal("bronze1", game.Text("CanvasTop/League/name"));
        }

        [Fact]
        public void AnEmptyOrNonNumericFieldChangesNothing()
        {
            // Both clicks are expected to throw FormatException, one for the empty field and one
            // for abc; the log count below checks that exactly two did.
            var game = new Game(Game.Played()) { ExceptionsExpected = true };
            game.Do("wait 0.5", "type " + Cheat + "/input", "click " + Cheat + "/star", "type " + Cheat + "/input abc", "click " + Cheat + "/gold");
            Assert.Equal(0, PlayerPrefs.GetInt("star"));
            Assert.Equal(1000, Game.Gold, 1);
            Assert.Equal(2, game.Log.Count(l => l.Contains("[exception] FormatException")));
        }
    }

    public class KeyTests
    {

        [Fact]
        public void TheAKeyBlastsAtMostOnceASecond()
        {
            var game = new Game(Game.Played());
            // With no bricks in the scene the key has nothing to blast.
            game.Do("wait 0.2", "key A");
            Assert.Empty(Game.Bricks);
            var row = Object.Instantiate(BrickGenerate.Instance.bricks[0], BrickGenerate.Instance.parent);
            // This press follows the first within the same second, so the row must survive;
            // Unity's bool conversion of row turns false only once it is destroyed.
            game.Do("key A");
            Assert.True(row);
            // After a further second the key works again and destroys the row.
            game.Do("wait 1", "key A");
            Assert.False(row);
        }

        [Fact]
        public void TheDKeyDeletesTheSave()
        {
            var game = new Game(Game.Played(("star", 9), ("plantform0", 2)));
            // D removes the save keys entirely rather than zeroing them.
            game.Do("wait 0.5", "key D");
            Assert.False(PlayerPrefs.HasKey("star"));
            Assert.False(PlayerPrefs.HasKey("plantform0"));
        }
    }
}
