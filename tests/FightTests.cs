/*
 * Runs main-scene combat for real seconds of game time and checks its effects. These are tank
 * shots lowering brick health and its label, destroyed bricks paying gold and filling the league
 * bar, and double shots. It also covers star bricks, rows coming down, and the alarm and blast
 * near the line. Brick state is read through Game.Bricks and the Progress, BrickGenerate and
 * ShopManager instances.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FightTests
    {

        [Fact]
        public void PlatformTanksShootBricksWhosePayoutsFillGoldAndTheLeagueBar()
        {
            var game = new Game(Game.Played(("plantform11", 1)));
            game.Do("wait 0.2");
            // Health is recorded per brick so later values can be compared. A destroyed brick used
            // as a key tests false.
            var health = Game.Bricks.ToDictionary(b => b, b => b.GetComponent<Brick>().healthInt);
            game.Do("wait 4");
            // At least one brick lost health and its label shows the new value through
            // StringUnitBrick. At least one other brick was destroyed.
            Assert.Contains(health.Keys, b => b && b.GetComponent<Brick>().healthInt < health[b]
                && b.transform.Find("health").GetComponent<TextMesh>().text == Conversion.StringUnitBrick(b.GetComponent<Brick>().healthInt));
            Assert.Contains(health.Keys, b => !b);
            // Gold reads 1000 when unset, so a higher value means payouts arrived. The bar's value
            // is also saved as leagueProgress.
            Assert.True(Game.Gold > 1000);
            Assert.True(Progress.Instance.slider.value > 0);
            Assert.Equal(Progress.Instance.slider.value, PlayerPrefs.GetFloat("leagueProgress"));
        }

        [Fact]
        public void ADoubleShotsSecondBallHitsAsHardAsTheFirst()
        {
            var game = new Game(Game.Played(("plantform11", 3), ("upLevel", 2)));
            game.Do("wait 0.2");
            var gun = Plantform.Instance.plantforms_go[11].Find("RealTank").GetComponent<ShootBall>();
            // Set after spawn so the next shots are doubled. Every ball, first or second, must
            // carry the same attack, compared to four decimal places.
            gun.shootDouble = true;
            game.Do("wait 0.6");
            var balls = GameObject.Find("BallParent").GetComponentsInChildren<BallAtk>();
            Assert.True(balls.Length >= 2);
            Assert.All(balls, b => Assert.Equal(gun.shootAtack * ShopManager.Instance.upAddition[1], b.atk, 4));
        }

        [Fact]
        public void AStarBrickGivesAStar()
        {
            var game = new Game(Game.Played(("plantform11", 6)));
            game.Do("wait 0.2");
            foreach (var b in Game.Bricks) Object.Destroy(b);
            // Only a freshly spawned brick from prefab entry 2 is left, with one health, placed at
            // x = 0. Within three seconds it is destroyed, and the star count and label go from 0
            // to 1.
            var star = Object.Instantiate(BrickGenerate.Instance.bricks[2], BrickGenerate.Instance.parent);
            star.GetComponent<Brick>().healthInt = 1;
            star.transform.position = new Vector3(0, 0.5f, 90);
            game.Do("wait 3");
            Assert.False(star);
            Assert.Equal(1, PlayerPrefs.GetInt("star"));
            Assert.Equal("1", game.Text("CanvasTop/star/text"));
        }

        [Fact]
        public void RowsComeDownOnlyOnceTheTutorialIsDone()
        {
            // Without the tutorial done, the brick parent stays at y = 0. With it done, after 4.1
            // seconds the parent has moved down to between -1.35 and -1.5 and more bricks exist.
            var game = new Game();
            game.Do("wait 4");
            Assert.Equal(0, BrickGenerate.Instance.parent.position.y, 3);

            game = new Game(Game.Played());
            int before = Game.Bricks.Length;
            game.Do("wait 4.1");
            Assert.InRange(BrickGenerate.Instance.parent.position.y, -1.5f, -1.35f);
            Assert.True(Game.Bricks.Length > before);
        }

        [Fact]
        public void BricksNearTheLineRunTheAlarmAndAtTheBlastLineBlowTheScreenIntoThePiggyBank()
        {
            var game = new Game(Game.Played(("plantform11", 1)));
            var alarm = game.Find("CanvasTop/Alarm/alarm").GetComponent<Image>();
            game.Do("wait 0.2");
            float loudest = 0;
            GameObject[] field = null, balls = null;
            // Steps at most 1200 frames of 0.016 s, about 19 s, and records the alarm's peak
            // alpha. Field and balls are captured before each step, so after the loop they hold
            // what existed just before every field brick was gone.
            for (int frame = 0; frame < 1200; frame++)
            {
                field = Game.Bricks.Where(b => b.transform.position.y <= BrickGenerate.Instance.TopPos.position.y).ToArray();
                balls = GameObject.Find("BallParent").transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
                game.Do("wait 0.016");
                loudest = System.Math.Max(loudest, alarm.color.a);
                if (field.All(b => !b)) break;
            }
            Assert.True(loudest > 0.2f);
            Assert.NotEmpty(field);
            // Every field brick and every ball was destroyed. After another 1.5 s, piggy gold is
            // positive and the alarm has faded to 0.
            Assert.All(field, b => Assert.False(b));
            Assert.NotEmpty(balls);
            Assert.All(balls, b => Assert.False(b));
            game.Do("wait 1.5");
            Assert.True(float.Parse(PlayerPrefs.GetString("PiggyGold", "0")) > 0);
            Assert.Equal(0, alarm.color.a, 2);
        }
    }
}
