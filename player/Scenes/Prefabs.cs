/*
 * Builds, in code, the prefabs and scene objects that both scenes share: SDK managers, camera,
 * sound, particles, balls, bricks, icons, the league name list, and the brick field's colliders
 * and alarm pictures. Basics sets up the start of each scene, and Field and AimArea place their
 * world and canvas parts so that the edges line up, at 192 canvas units per world unit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Player.Scenes.Ui;

namespace Player.Scenes
{
    /// <summary>The prefabs both scenes use, made in code with blank sprites.</summary>
    static class Prefabs
    {
        /// <summary>League prefab names, lowest first: the keys of League's name table.</summary>
        public static readonly string[] Leagues = Ranks();

        /// <summary>
        /// Each tier is listed from its highest number down, so the order climbs from bronze4
        /// through bronze1 to silver4 and so on. Five tiers of 4, two of 5, challenger, then three
        /// of 5 give 46 names.
        /// </summary>
        static string[] Ranks()
        {
            var names = new System.Collections.Generic.List<string>();
            foreach (var tier in new[] { "bronze", "silver", "gold", "platinum", "diamond" })
                for (int i = 4; i >= 1; i--) names.Add(tier + i);
            foreach (var tier in new[] { "master", "grandmaster" })
                for (int i = 5; i >= 1; i--) names.Add(tier + i);
            names.Add("challenger");
            foreach (var tier in new[] { "infinite", "eternal", "immortal" })
                for (int i = 5; i >= 1; i--) names.Add(tier + i);
            return names.ToArray();
        }

        /// <summary>The phone SDK managers, cloned once by TimerCreater and kept across scenes.</summary>
        public static GameObject Sdk()
        {
            var sdk = Asset("SDK");
            sdk.AddComponent<TTADManager>();
            sdk.AddComponent<FacebookManager>();
            sdk.AddComponent<TTManager>();
            sdk.AddComponent<FaceBookGetLog>();
            return sdk;
        }

        public static void AudioManager()
        {
            var am = Go("AudioManager").AddComponent<AudioManager>();
            am.audioSource = Asset("audioSource");
            am.audioSource.AddComponent<AudioSource>();
            am.clickAudio = new AudioClip("click");
            am.openPiggyAudio = new AudioClip("openPiggy");
            am.getPiggyAudio = new AudioClip("getPiggy");
            am.mergeFortMaxAudio = new AudioClip("mergeFortMax");
            am.mergeFortAudio = new AudioClip("mergeFort");
            am.shootAudio = new AudioClip("shoot");
            am.shootAudio2 = new AudioClip("shoot2");
            am.speedUpAudio = new AudioClip("speedUp");
            am.speedUpAudio2 = new AudioClip("speedUp2");
            am.boomb = new AudioClip("boomb");
        }

        public static void Particles()
        {
            var ps = Go("PSManager").AddComponent<PSManager>();
            ps.DestroyPS = Particle("DestroyPS");
            ps.LevelUp = Particle("LevelUp");
            ps.LevelPass = Particle("LevelPass");
        }

        public static GameObject Particle(string name)
        {
            var p = Asset(name);
            p.AddComponent<ParticleSystem>();
            p.AddComponent<CFX_AutoDestructShuriken>();
            return p;
        }

        public static GameObject Ball()
        {
            var ball = Asset("ball");
            ball.AddComponent<SpriteRenderer>();
            ball.AddComponent<CircleCollider2D>();
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<BallAtk>();
            ball.AddComponent<global::Ball>();
            ball.AddComponent<TrailRenderer>().enabled = false;
            ball.transform.localScale = Vector3.one * 0.16f;
            return ball;
        }

        public static GameObject Brick(string name, bool challenge, float scale = 0.6f)
        {
            var b = Asset(name);
            b.tag = "Brick";
            b.AddComponent<SpriteRenderer>();
            // Only names starting with brickCircle get a round collider; the square, star and boss
            // bricks get a box.
            if (name.StartsWith("brickCircle")) b.AddComponent<CircleCollider2D>(); else b.AddComponent<BoxCollider2D>();
            b.transform.localScale = Vector3.one * scale;
            Go("health", b.transform).AddComponent<TextMesh>().fontSize = 40;
            // The shadow is a separate template rather than a child of the brick, and each brick
            // gets its own.
            var shadow = Asset("brickShadow");
            shadow.AddComponent<SpriteRenderer>();
            // The flag picks the brick script: Brick_Challenge for the Challenge scene, or the
            // global Brick for the main one.
            if (challenge) b.AddComponent<Brick_Challenge>().brickShadow = shadow;
            else b.AddComponent<global::Brick>().brickShadow = shadow;
            return b;
        }

        /// <summary>The "tip" prefab TipPop loads from Resources.</summary>
        public static GameObject Tip()
        {
            var tip = Asset("tip");
            tip.AddComponent<RectTransform>();
            tip.AddComponent<Text>().raycastTarget = false;
            return tip;
        }

        /// <summary>A flying coin or star: a picture that catches no taps.</summary>
        public static GameObject Icon(string name)
        {
            var icon = Asset(name);
            icon.AddComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            icon.AddComponent<Image>().raycastTarget = false;
            return icon;
        }

        public static GameObject[] LeagueIcons()
        {
            // Makes one icon per entry of Leagues, in the same order, each showing the sprite
            // named after its league.
            var icons = new GameObject[Leagues.Length];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Asset(Leagues[i]);
                icons[i].AddComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                icons[i].AddComponent<Image>().sprite = new Sprite(Leagues[i]);
            }
            return icons;
        }

        public static void FlyDiamond(Transform parent)
        {
            var fly = Go("FlyDiamond", parent).AddComponent<global::FlyDiamond>();
            fly.coin = Icon("coin");
            fly.star = Icon("star");
        }

        /// <summary>What both scenes start with: the SDK managers (first, so that they wake before anything reads them), the camera, the event system, sound and effects.</summary>
        public static GameObject Basics()
        {
            Go("TimerCreater").AddComponent<TimerCreater>().CloneTemp = Sdk();
            var cam = Go("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
            Go("EventSystem").AddComponent<EventSystem>();
            AudioManager();
            Particles();
            // The camera is returned so that the caller can add its own components to it, as
            // SampleScene does.
            return cam;
        }

        /// <summary>
        /// The brick field's lines: the alarm zone (y -1.9..-0.6) with BrickMesh just above it, the
        /// blast line at y -2, the Down collider below the screen that takes the balls that fall
        /// out, and the alarm's pictures. Returns BallParent.
        /// </summary>
        public static Transform Field<TAlarm, TBlast>(Transform ui) where TAlarm : Component where TBlast : Component
        {
            // BrickMesh at y -0.3 sits 0.3 above the alarm zone's top edge at -0.6.
            World("BrickMesh", 0, -0.3f).AddComponent<BrickMesh>();
            // A centre of -1.25 and a height of 1.3 make the zone span y -1.9 to -0.6. Its width
            // of 5.8 spans x -2.9 to 2.9, just past the camera's -2.8 to 2.8.
            Trigger("AlarmTrigger", -1.25f, 1.3f).gameObject.AddComponent<TAlarm>();
            // A height of 0.2 around y -2 gives a thin strip from -2.1 to -1.9 that touches the
            // alarm zone's bottom.
            Trigger("DestroyTrigger", -2, 0.2f).gameObject.AddComponent<TBlast>();
            var down = World("Down", 0, -5.8f);
            down.tag = "Down";
            // At y -5.8 and 1 high, the collider spans -6.3 to -5.3, wholly below the camera's
            // bottom edge at -5; it is 20 wide, far wider than the view.
            down.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
            var alarm = Go("Alarm", ui).AddComponent<Alarm>();
            alarm.alarm = Image("alarm", alarm.transform, 0, 0, 1080, 1920);
            // -1.9 world units times 192 canvas units per unit puts the line at -364.8, on the
            // alarm zone's bottom edge.
            alarm.line = Image("line", alarm.transform, 0, -1.9f * 192, 1080, 8);
            // Both alarm pictures start fully transparent.
            alarm.alarm.color = alarm.line.color = Color.clear;
            // BallParent is made last and is the only value handed back; SampleScene passes it to
            // Progress and ChallengeScene to Challenge.
            return World("BallParent", 0, 0).transform;
        }

        static BoxCollider2D Trigger(string name, float y, float height)
        {
            var box = World(name, 0, y).AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(5.8f, height);
            return box;
        }

        /// <summary>The aim area over the brick field: holding it turns the guns toward the pointer.</summary>
        public static void AimArea(Transform canvas)
        {
            // A centre y of 297 and a height of 1325 make the area span about -365 to 960, the
            // same heights at which aimDown and aimUp are placed below.
            var aim = Image("aim", canvas, 0, 297, 1080, 1325, raycast: true).gameObject.AddComponent<TargetingSelf>();
            aim.aim = Asset("aimMark");
            aim.aim.AddComponent<SpriteRenderer>();
            aim.down = Rect("aimDown", canvas, 0, -365);
            aim.up = Rect("aimUp", canvas, 0, 960);
        }
    }
}
