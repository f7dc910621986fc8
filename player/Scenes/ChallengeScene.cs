/*
 * Builds the Challenge scene in code. It adds the shared basics from Prefabs first, then one
 * canvas holding the star counter, the brick field lines, the aim area and the level list, and
 * finally the three popup prefabs. For each of the Levels entries it adds a ChallengeLv button to
 * the grid and a level prefab from Level to Challenge.challenges, so the button with lv n and the
 * prefab at index n - 1 describe the same level. The square, star and ball prefabs are made once
 * and cloned into every level.
 */
using UnityEngine;
using UnityEngine.UI;
using static Player.Scenes.Ui;

namespace Player.Scenes
{
    /// <summary>
    /// The "Challenge" scene: a list of 50 levels; a level is a prefab that holds its bricks
    /// (moving down) and its turret. The alarm zone, blast line and Down collider are where they
    /// are in the main scene.
    /// </summary>
    static class ChallengeScene
    {
        /// <summary>
        /// Sets both the size of Challenge.challenges and how many buttons the grid gets; the grid
        /// math below lays them out five to a row.
        /// </summary>
        public const int Levels = 50;

        public static void Build()
        {
            Prefabs.Basics();
            Go("ObjManager_cha").AddComponent<ObjManager_cha>();

            var canvas = Canvas("Canvas", true);
            var diamond = Go("star", canvas).AddComponent<Diamond>();
            diamond.transform.localPosition = new Vector3(380, 880, 0);
            diamond.diamond = Text("text", diamond.transform);
            Prefabs.FlyDiamond(canvas);

            var ballParent = Prefabs.Field<AlarmTrigger_Challenge, DestroyTriiger_Challenge>(canvas);
            Prefabs.AimArea(canvas);

            var challenge = Go("Challenge", canvas).AddComponent<Challenge>();
            challenge.ballParent = ballParent;
            challenge.star2Text = Text("stars", canvas, "", 300, 880);
            Button("restart", canvas, challenge, nameof(Challenge.OnRestarBtn), -440, 880, 120, 100);
            var ui = Image("challengeUI", canvas, 0, 0, 1080, 1920, true, true).gameObject;
            challenge.challengeUI = ui;
            challenge.passText = Text("passed", ui.transform, "", 0, 800);
            challenge.retry = Text("tries", ui.transform, "", 300, 800);
            challenge.starText = Text("stars", ui.transform, "", -300, 800);
            Button("home", ui.transform, challenge, nameof(Challenge.OnHomeBtn), -440, 880, 120, 100);
            var levels = Rect("levels", ui.transform, 0, 0, 1000, 1500);
            challenge.challenges = new GameObject[Levels];
            GameObject square = Prefabs.Brick("brickSquare", true), star = Prefabs.Brick("brickStar", true), ball = Prefabs.Ball();
            for (int lv = 1; lv <= Levels; lv++)
            {
                // Five buttons a row, 200 apart from x -400 to 400, with a new row every five
                // levels, 150 lower: level 1 sits at (-400, 650), level 7 at (-200, 500) and level
                // 50 at (400, -700).
                var entry = Button("lv" + lv, levels, null, null, -400 + (lv - 1) % 5 * 200, 650 - (lv - 1) / 5 * 150, 150, 120);
                var level = entry.gameObject.AddComponent<ChallengeLv>();
                level.lv = lv;
                level.normalBtn = entry;
                level.unlock = Image("lock", entry.transform, 0, 0, 150, 120, false).gameObject;
                level.owner = Go("passed", entry.transform, false);
                level.ownerBtn = Button("done", level.owner.transform, null, null, 0, 0, 150, 120);
                challenge.challenges[lv - 1] = Level(lv, square, star, ball);
            }
            // Made after the level list, so as a later sibling on the canvas it draws over the
            // list; its colour starts fully transparent.
            challenge.mask = Image("mask", canvas, 0, 0, 1080, 1920);
            challenge.mask.color = Color.clear;
            challenge.RetryPop = Popup("RetryPop", "yes", "no");
            challenge.FailPop = Popup("FailPop", "yes");
            challenge.PassPop = Popup("PassPop", "yes", "double");
        }

        static GameObject Popup(string name, params string[] buttons)
        {
            var pop = Asset(name);
            pop.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            pop.AddComponent<Image>();
            // Buttons go 300 apart starting at x -150: a single button sits at -150, and two sit
            // at -150 and 150.
            for (int i = 0; i < buttons.Length; i++) Button(buttons[i], pop.transform, null, null, -150 + i * 300, -200);
            return pop;
        }

        /// <summary>
        /// Level n: 1 + (n-1)/10 rows of 3 + (n-1)%5 bricks of health 1 + (n-1)/2, a star brick on
        /// every fifth level, moving down faster within each ten; the turret below them.
        /// </summary>
        static GameObject Level(int n, GameObject square, GameObject star, GameObject ball)
        {
            var level = Asset("level" + n);
            level.transform.position = new Vector3(0, 0, 90);
            var bricks = Go("bricks", level.transform);
            var move = bricks.AddComponent<Move_Challenge>();
            move.brick = bricks.transform;
            // Speed rises by 0.01 for each level within a ten and drops back after it: level 1
            // moves at 0.08, level 10 at 0.17 and level 11 at 0.08 again.
            move.speed = 0.08f + (n - 1) % 10 * 0.01f;
            int rows = 1 + (n - 1) / 10, cols = 3 + (n - 1) % 5;
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    // Only on levels divisible by five does the middle brick of the top row
                    // (highest y) become the star: level 15 has 2 rows of 7, so the star is at r
                    // 1, c 3.
                    bool isStar = n % 5 == 0 && r == rows - 1 && c == cols / 2;
                    var b = Object.Instantiate(isStar ? star : square, bricks.transform);
                    b.name = isStar ? "brickStar" : "brickSquare";
                    // Columns are centred on x 0 and set 0.7 apart, and rows climb from y 2: with
                    // 7 columns, x runs from -2.1 to 2.1.
                    b.transform.localPosition = new Vector3((c - (cols - 1) / 2f) * 0.7f, 2 + r * 0.7f, 0);
                    // This is float division, so even levels land on a half: level 2 gets 1.5 and
                    // level 17 gets 9.
                    b.GetComponent<Brick_Challenge>().healthInt = 1 + (n - 1) / 2f;
                }
            var turret = Go("turret", level.transform);
            turret.tag = "fort";
            turret.transform.localPosition = new Vector3(0, -3.2f, 0);
            turret.transform.localScale = Vector3.one * 0.7f;
            turret.AddComponent<SpriteRenderer>();
            var shoot = turret.AddComponent<ShootBall>();
            shoot.ball = ball;
            shoot.shootSwitch = true;
            shoot.shootRate = 0.25f;
            turret.AddComponent<TankController_Cha>();
            Go("generatePos", turret.transform).transform.localPosition = new Vector3(0, 0.6f, 0);
            Go("generatePos2", turret.transform).transform.localPosition = new Vector3(0.15f, 0.6f, 0);
            return level;
        }
    }
}
