/*
 * Builds the main scene in code. It starts from the shared basics, then adds the managers, fifty
 * tank templates, fifteen tank slots, the brick spawner and field, and the scene's buttons and
 * popups, setting each script's fields to the objects it will drive. Two canvases split the work:
 * Canvas holds the aim area, slots and trash can, CanvasTop the rest, and only CanvasTop is handed
 * to GameAdaptation. Several helpers need objects made before them, so the calls run in a fixed
 * order; StarShop, for one, finds the tank shop panel by name. Canvas positions use 192 units per
 * world unit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityStandIn;
using static Player.Scenes.Ui;

namespace Player.Scenes
{
    /// <summary>
    /// The main scene, "SampleScene". Scripts are added in the order their Awake and Start need:
    /// the SDK managers first, ShopManager before League, FortGenerate before Progress.
    ///
    /// World layout (units; the camera sees x -2.8..2.8, y -5..5): bricks from y 1.6 up, the
    /// alarm zone y -1.9..-0.6, the blast line at y -2, the five platforms at y -2.4, the ten
    /// parking slots below them and a Down collider under the screen.
    /// </summary>
    static class SampleScene
    {
        /// <summary>
        /// These are in canvas units. PlatformY is the platforms' world y of -2.4 times 192
        /// (-460.8), rounded; RowA and RowB are the two rows of parking slots below it.
        /// </summary>
        const float PlatformY = -461, RowA = -630, RowB = -790;

        public static void Build()
        {
            // Basics builds the SDK managers, camera, event system, sound and effects and returns
            // the camera, which also gets FPS and GameAdaptation here.
            var cam = Prefabs.Basics();
            cam.AddComponent<FPS>();
            var adaptation = cam.AddComponent<GameAdaptation>();
            // Registers the tip prefab under the name tip before TipPop is added further down.
            Engine.RegisterResource("tip", Prefabs.Tip());

            var canvas = Canvas("Canvas", true);
            var top = Canvas("CanvasTop", false);
            // Only CanvasTop is given to GameAdaptation; Canvas, with the slots and aim area, is
            // left out.
            adaptation.uis = new Transform[] { top };

            // PopManager, ObjectManager, ShopManager and Plantform share this one object, and
            // BrickGenerate, Timer, OfflineReward, PackageManager, Progress and TipPop are added
            // to it later.
            var managers = Go("Managers");
            var popManager = managers.AddComponent<PopManager>();
            var objectManager = managers.AddComponent<ObjectManager>();
            var shopManager = managers.AddComponent<ShopManager>();
            var league = Go("League", top).AddComponent<League>();
            var plantform = managers.AddComponent<Plantform>();
            Go("FortGenerate").AddComponent<FortGenerate>();
            var ball = Prefabs.Ball();

            // ---- tanks, slots and the field ----
            shopManager.fortSprite = new Sprite[50];
            // This array and fortSprite above each hold 50 entries, one per tank level at index lv
            // - 1: level 1 at 0, level 50 at 49.
            plantform.forts = new Transform[50];
            for (int lv = 1; lv <= 50; lv++)
            {
                shopManager.fortSprite[lv - 1] = new Sprite("fort" + lv);
                plantform.forts[lv - 1] = Fort(lv, ball).transform;
            }
            shopManager.defaultSprite = new Sprite("unknown");

            // The aim area goes on Canvas before the slots, so the slots, as later siblings, draw
            // over it.
            Prefabs.AimArea(canvas);

            plantform.plantforms = new Transform[15];
            float[] platformX = { -200, 0, 200, -400, 400 };
            // One array holds all fifteen slots: indices 0 to 9 are the parking spaces and 10 to
            // 14 the platforms.
            for (int i = 0; i < 15; i++)
            {
                // Parking x runs -420, -210, 0, 210, 420, with slots 0 to 4 on RowA and 5 to 9 on
                // RowB, each 190 by 140. The platforms are 170 by 140 at PlatformY, taking x from
                // platformX: slot 10 at -200, 11 at 0, 12 at 200, 13 at -400 and 14 at 400.
                var slot = i < 10
                    ? Image("plantform" + i, canvas, -420 + (i % 5) * 210, i < 5 ? RowA : RowB, 190, 140, raycast: true)
                    : Image("plantform" + i, canvas, platformX[i - 10], PlatformY, 170, 140, raycast: true);
                slot.tag = "plantform";
                // The two outer platforms, slot 13 at x -400 and slot 14 at x 400, are turned 45
                // degrees about z, one each way.
                if (i == 13) slot.transform.localRotation = Quaternion.Euler(0, 0, -45);
                if (i == 14) slot.transform.localRotation = Quaternion.Euler(0, 0, 45);
                // The index in plantforms matches the number in the slot's name.
                plantform.plantforms[i] = slot.transform;
            }
            // The trash can sits at (460, -300) on Canvas and is kept in no field.
            Image("trashcan", canvas, 460, -300, 110, 110, raycast: true);

            var gold = Go("gold", top).AddComponent<Gold>();
            gold.transform.localPosition = new Vector3(-380, 880, 0);
            gold.gold = Text("text", gold.transform);
            // The gold and star counters mirror each other at x -380 and 380 near the top edge.
            var diamond = Go("star", top).AddComponent<Diamond>();
            diamond.transform.localPosition = new Vector3(380, 880, 0);
            diamond.diamond = Text("text", diamond.transform);
            Prefabs.FlyDiamond(top);

            var brickGenerate = managers.AddComponent<BrickGenerate>();
            // Four brick templates: square, circle and star at the default 0.6 scale, and the boss
            // at 1.2, twice as large.
            brickGenerate.bricks = new[]
            {
                Prefabs.Brick("brickSquare", false), Prefabs.Brick("brickCircle", false),
                Prefabs.Brick("brickStar", false), Prefabs.Brick("brickBoss", false, 1.2f),
            };
            brickGenerate.parent = World("BrickParent", 0, 0).transform;
            brickGenerate.parent.tag = "healthText";
            // The first brick position, (-2.45, 1.6), lies near the left of the view at the bottom
            // of the brick area.
            brickGenerate.brickInitPos = World("brickInitPos", -2.45f, 1.6f).transform;
            // TopPos at y 5.1 sits just above the camera's top edge at 5.
            brickGenerate.TopPos = World("TopPos", 0, 5.1f).transform;
            brickGenerate.bossPos = World("bossPos", 0, 3).transform;
            var goldDown = Go("goldDown", top, false).AddComponent<GoldDown>();
            // The coin-rain holder starts at y 1000, above the top edge of the 1920-high canvas at
            // 960.
            goldDown.transform.localPosition = new Vector3(0, 1000, 0);
            goldDown.gold = Prefabs.Icon("rainCoin");
            brickGenerate.goldDown = goldDown.gameObject;

            // The alarm pictures go on CanvasTop here, while the Challenge scene puts them on its
            // only canvas; the returned BallParent goes to Progress further down.
            var ballParent = Prefabs.Field<AlarmTrigger, DestroyTriiger>(top);

            var timer = managers.AddComponent<Timer>();
            var offline = managers.AddComponent<OfflineReward>();

            // ---- the main buttons ----
            var shootShop = Go("ShootShop", top).AddComponent<ShootShop>();
            // The buy button sits centred at the bottom, at y -905, with the shop and speed
            // buttons at x -380 and 380 on the same row; the guide's buyRect and buyFinger repeat
            // this spot.
            var buy = Button("buy", shootShop.transform, shootShop, nameof(ShootShop.OnBuyBtn), 0, -905, 300, 100);
            buy.gameObject.AddComponent<ScaleUIP>();
            buy.gameObject.AddComponent<AudioClick>();
            buy.gameObject.AddComponent<TapticUI>();
            // The price label sits right of centre, with the tank and gold pictures to its left.
            Text("price", buy.transform, "", 30, 0);
            Image("tank", buy.transform, -100, 0, 80, 80);
            Image("gold", buy.transform, -40, 0, 40, 40);
            FxButton("shopBtn", top, shootShop, nameof(ShootShop.OnShopBtn), -380, -905);
            FxButton("speedBtn", top, shootShop, nameof(ShootShop.OnSpeedBtn), 380, -905);
            shootShop.goldTrans = gold.transform;
            shootShop.starTrans = diamond.transform;
            shootShop.goldPos = Rect("shopGoldPos", top, -300, 800);

            // ---- tank shop ----
            var shop = Image("shop", top, 0, 0, 1080, 1920, false, true).gameObject;
            // The shop is a full 1080 by 1920 panel on CanvasTop, reached through shootShop.shop.
            shootShop.shop = shop;
            var shopChange = shop.AddComponent<ShopChange>();
            // The two tabs sit at x -200 and 200, and ShopChange is given their Image components
            // rather than the buttons.
            shopChange.fortBtnBG = Button("fortTab", shop.transform, shopChange, nameof(ShopChange.OnFortBtn), -200, 700).GetComponent<Image>();
            shopChange.otherBtnBg = Button("otherTab", shop.transform, shopChange, nameof(ShopChange.OnOtherBtn), 200, 700).GetComponent<Image>();
            shopChange.fortView = Go("fortView", shop.transform);
            shopChange.otherView = Go("otherView", shop.transform, false);
            // Rows go into the 1000 by 1400 content rect, built from the ShopRow template made on
            // the next line.
            shopManager.fortParent = Rect("content", shopChange.fortView.transform, 0, 0, 1000, 1400);
            shopManager.fort = ShopRow();
            Cards(shopChange);
            // The back button is added after Cards, so it draws above the card view.
            FxButton("back", shop.transform, shootShop, nameof(ShootShop.OnShopBackBtn), -440, 880);

            // ---- speed-up ----
            var speedPop = Image("speedUpPop", top, 0, 0, 1080, 1920, false, true).gameObject;
            shootShop.speedUpPop = speedPop;
            var speedUp = speedPop.AddComponent<SpeedUpPop>();
            speedUp._image = Image("image", speedPop.transform, 0, 300).transform;
            speedUp._content = Text("content", speedPop.transform, "Speed Up x2", 0, 150).transform;
            speedUp._timeBar = Rect("timeBar", speedPop.transform, 0, 0, 600, 40);
            // The time bar and its fill share one 600 by 40 rect, with the remaining-time text on
            // top reading 00:00 at start.
            speedUp.timeBarFill = Image("fill", speedUp._timeBar, 0, 0, 600, 40).transform;
            speedUp.remaining = Text("remaining", speedUp._timeBar, "00:00");
            // Each button is stored twice: as a Button and, in the underscore field, as its
            // Transform.
            speedUp.adbtn = Button("adBtn", speedPop.transform, speedUp, nameof(SpeedUpPop.OnAdBtn), -200, -200);
            speedUp._adbtn = speedUp.adbtn.transform;
            speedUp.starbtn = Button("starBtn", speedPop.transform, speedUp, nameof(SpeedUpPop.OnStarBtn), 200, -200);
            speedUp._starbtn = speedUp.starbtn.transform;
            speedUp.starText = Text("price", speedUp.starbtn.transform);
            speedUp._back = Button("back", speedPop.transform, speedUp, nameof(SpeedUpPop.OnBackBtn), 0, -400).transform;
            // Scale0 gets all six Transform fields of the popup, in the order they sit from top to
            // bottom (y 300 down to -400).
            Scale0(speedUp._image, speedUp._content, speedUp._timeBar, speedUp._adbtn, speedUp._starbtn, speedUp._back);
            speedUp.speedUpAnima = FiveAnima("SpeedAmia", top);
            // One banner serves both: SpeedUpPop and ObjectManager hold the same speed banner,
            // while the 5x banner belongs to ObjectManager alone.
            objectManager.speedAnima = speedUp.speedUpAnima;
            objectManager.fiveAnima = FiveAnima("5XAmia", top);

            // ---- auto-merge ----
            var autoMerge = Go("AutoMerge", top).AddComponent<AutoMergePop>();
            // The open button at (380, -800) and the countdown text at (380, -740) share a column,
            // 60 apart.
            FxButton("open", autoMerge.transform, autoMerge, nameof(AutoMergePop.OnOpenBtn), 380, -800);
            autoMerge.cdGo = Go("cd", autoMerge.transform, false);
            autoMerge.cdText = Text("text", autoMerge.cdGo.transform, "", 380, -740);
            autoMerge.autoMergePop = Image("autoMergePop", top, 0, 0, 1080, 1920, false, true).gameObject;
            // In the 800 by 900 panel, the ad and star buttons sit 400 apart at y -200, and close
            // sits at the top right (350, 400).
            autoMerge.popTrans = Rect("panel", autoMerge.autoMergePop.transform, 0, 0, 800, 900);
            autoMerge.adBtn = Button("adBtn", autoMerge.popTrans, autoMerge, nameof(AutoMergePop.OnAdBtn), -200, -200);
            autoMerge.starBtn = Button("starBtn", autoMerge.popTrans, autoMerge, nameof(AutoMergePop.OnStarBtn), 200, -200);
            autoMerge.starText = Text("price", autoMerge.starBtn.transform);
            Button("close", autoMerge.popTrans, autoMerge, nameof(AutoMergePop.OnCloseBtn), 350, 400);

            // ---- league, progress, suggest popup ----
            league.transform.localPosition = new Vector3(0, 860, 0);
            // Makes one icon template per league name, in the order of Prefabs.Leagues.
            league.leagues = Prefabs.LeagueIcons();
            league.leagueParent = Rect("icon", league.transform);
            league.newLeague = Rect("new", league.transform, 0, -300);
            league.leagueName = Text("name", league.transform, "", 0, -70);
            league.rankPop = RankPop();
            var piggy = Go("piggy", top).AddComponent<PiggyGold>();
            var packages = managers.AddComponent<PackageManager>();
            // Progress is added after FortGenerate, and its fields are set below; its slider and
            // next button hang under League.
            var progress = managers.AddComponent<Progress>();
            progress.slider = Slider("bar", league.transform, 0, -110, 600, 30);
            progress.ballParent = ballParent;
            // The next-league button sits on the progress bar's row, at x 380.
            progress.nextLeague = Button("next", league.transform, progress, nameof(Progress.OnNextLeagueBtn), 380, -110, 200, 80, false).gameObject;
            // SuggestPop also fills the popups and buttons of Progress, so it has to run after
            // Progress is added.
            SuggestPop(top, progress);
            var guideManager = Go("GuideManager", top).AddComponent<GuideManager>();
            // The highlight is active from the start, so Guide wakes even when Progress leaves its image off.
            var highlight = Rect("highlight", top, 0, 0, 200, 200).gameObject.AddComponent<Guide>();
            progress.guide = Image("guide", highlight.transform, 0, 0, 200, 200, false).gameObject;
            // Each guide rect sits on an anchor of its own. buyRect repeats the buy button's place
            // and 300 by 100 size, and mergeRect repeats the place and size of parking slot 0.
            guideManager.buyRect = Rect("buyRect", Rect("buyAnchor", guideManager.transform, 0, -905), 0, 0, 300, 100);
            guideManager.mergeRect = Rect("mergeRect", Rect("mergeAnchor", guideManager.transform, -420, RowA), 0, 0, 190, 140);
            guideManager.dragRect = Rect("dragRect", Rect("dragAnchor", guideManager.transform, -300, -700), 0, 0, 190, 140);
            guideManager.downgradeRect = Rect("downgradeRect", Rect("downgradeAnchor", guideManager.transform, -200, -200), 0, 0, 300, 100);
            // The fingers point at the buy button, at parking slot 1 (x -210 on RowA) and at
            // platform slot 11 (x 0 on PlatformY).
            guideManager.buyFinger = Finger("buyFinger", guideManager.transform, 0, -905);
            guideManager.mergeFinger = Finger("mergeFinger", guideManager.transform, -210, RowA);
            guideManager.dragFinger = Finger("dragFinger", guideManager.transform, 0, PlatformY);

            // The piggy bank button sits at the top left, at (-440, 680); its popup is a
            // full-screen panel.
            piggy.transform.localPosition = new Vector3(-440, 680, 0);
            FxButton("open", piggy.transform, piggy, nameof(PiggyGold.OnPiggyBtn), 0, 0, 120, 120);
            piggy.piggyPop = Image("piggyPop", top, 0, 0, 1080, 1920, false, true).gameObject;
            piggy.scalePop = Rect("panel", piggy.piggyPop.transform, 0, 0, 800, 900);
            // The panel starts at zero scale, so nothing in it shows until it is scaled up.
            piggy.scalePop.localScale = Vector3.zero;
            piggy.gold = Text("amount", piggy.scalePop, "", 0, 100);
            piggy.goldSlider = Slider("bar", piggy.scalePop, 0, 0, 600, 40);
            piggy.claimBtn = Button("claim", piggy.scalePop, piggy, nameof(PiggyGold.OnClaimBtn), 0, -200);
            piggy.claimStar = Text("price", piggy.claimBtn.transform);
            Button("back", piggy.scalePop, piggy, nameof(PiggyGold.OnBackBtn), 350, 400);

            // ---- popups and side features ----
            var tipPop = managers.AddComponent<TipPop>();
            // fullTip is a text on CanvasTop, 300 below the centre, with FullTip added to it.
            tipPop.fullTip = Text("fullTip", top, "No More Parking Space", 0, -300, false).gameObject;
            tipPop.fullTip.AddComponent<FullTip>();
            // MergePop and TrashPop come from Asset like the other prefabs here, and PopManager
            // keeps both.
            popManager.MergePop = MergePop();
            popManager.TrashcanPop = TrashPop();

            // OfflinePopup sets fields on the OfflineReward added above, so it runs after that
            // component exists.
            OfflinePopup(top, offline);
            // checkIn is kept because Menu adds its open button and its two tip badges.
            var checkIn = CheckInPopup(top);
            var eventt = Ufo(top);
            Packages(top, packages);
            LuckyWheel(top);
            LevelUpPopup(top);
            var levelMode = Go("levelMode", top).AddComponent<LevelMode>();
            // Level mode's play button sits at (440, 560), its passed count 80 below it, and its
            // tip badge up and to the left at (400, 620).
            FxButton("play", levelMode.transform, levelMode, nameof(LevelMode.OnPlayBtn), 440, 560, 140, 120);
            levelMode.curLv = Text("passed", levelMode.transform, "", 440, 480);
            levelMode.tip = Image("tip", levelMode.transform, 400, 620, 80, 80, false).gameObject;
            levelMode.tip.AddComponent<ChallengeTip>();
            // Menu has to follow CheckInPopup, whose result it takes, and StarShop has to follow
            // the tank shop section, whose panel it finds by name.
            Menu(top, checkIn);
            StarGift(top, diamond);
            StarShop(top, diamond);
            Cheat(top);

            // fontMesh sits at y 7, outside the camera's view of y -5 to 5.
            var fontMesh = World("fontMesh", 0, 7);
            fontMesh.AddComponent<MeshFilter>();
            fontMesh.AddComponent<MeshRenderer>();
            fontMesh.AddComponent<CustomFontMeshGenerator>();
        }

        /// <summary>A tank of level lv: it is dragged by its collider, RealTank shoots.</summary>
        static GameObject Fort(int lv, GameObject ball)
        {
            // Each tank is a template named fort plus its level, with the sprite of the same name.
            var fort = Asset("fort" + lv);
            fort.AddComponent<SpriteRenderer>().sprite = new Sprite("fort" + lv);
            var collider = fort.AddComponent<CircleCollider2D>();
            // The collider is a trigger, so it reports overlaps without pushing other colliders.
            collider.isTrigger = true;
            fort.AddComponent<TankMerge>();
            fort.AddComponent<TankController>();
            // The shooting part is a child, RealTank, so ShootBall and its spawn points move with
            // the tank.
            var real = Go("RealTank", fort.transform);
            real.AddComponent<SpriteRenderer>();
            var shoot = real.AddComponent<ShootBall>();
            shoot.ball = ball;
            shoot.fortLv = lv;
            // two tanks make the next level, so each level doubles the attack of the one below
            shoot.shootAtack = 0.67f * Mathf.Pow(2, lv - 1);
            // Two spawn points sit 0.6 above RealTank's centre, the second 0.15 to the right.
            Go("generatePos", real.transform).transform.localPosition = new Vector3(0, 0.6f, 0);
            Go("generatePos2", real.transform).transform.localPosition = new Vector3(0.15f, 0.6f, 0);
            return fort;
        }

        /// <summary>The tank shop's row prefab: FortPurchase fills and serves it.</summary>
        static GameObject ShopRow()
        {
            // The row template is 1000 wide and 160 high, the same width as the content rect it
            // goes into.
            var row = Asset("fort");
            row.AddComponent<RectTransform>().sizeDelta = new Vector2(1000, 160);
            var purchase = row.AddComponent<FortPurchase>();
            Image("sprite", row.transform, -400, 0);
            Text("name", row.transform, "", -200, 40);
            // The rate and attack bars are 40 apart, both 250 by 20 at x -150.
            Slider("rate", row.transform, -150, 0, 250, 20);
            Slider("atk", row.transform, -150, -40, 250, 20);
            // button, lockBtn, StarBtn and AdBtn all sit at (350, 0); the later ones are drawn
            // over the earlier ones.
            PriceButton("button", row.transform, purchase, nameof(FortPurchase.OnPurchaseBtn), 350, 0);
            Image("lockBtn", row.transform, 350, 0, 220, 90, false);
            PriceButton("StarBtn", row.transform, purchase, nameof(FortPurchase.OnStarBtn), 350, 0, false);
            PriceButton("AdBtn", row.transform, purchase, nameof(FortPurchase.OnFreeBtn), 350, 0, false);
            return row;
        }

        /// <summary>The shop's other tab: nine strengthen and nine discount cards.</summary>
        static void Cards(ShopChange shop)
        {
            var view = shop.otherView.transform;
            // Eight arrays of nine, where index i holds card i + 1 in both columns.
            shop.upBtns = new Button[9]; shop.downBtns = new Button[9];
            shop.upTexts = new Text[9]; shop.downTexts = new Text[9];
            shop.upLocks = new GameObject[9]; shop.downLocks = new GameObject[9];
            shop.upOwners = new GameObject[9]; shop.downOwners = new GameObject[9];
            for (int i = 0; i < 9; i++)
            {
                // Strengthen cards go down the left column at x -250 and discount cards down the
                // right at 250, from y 600 in steps of 140 to -520 for the ninth.
                shop.upBtns[i] = Button("up" + (i + 1), view, null, null, -250, 600 - i * 140);
                shop.upTexts[i] = Text("price", shop.upBtns[i].transform);
                // The lock and owned overlays are made as children of the card they cover.
                shop.upLocks[i] = Overlay(Image("lock", shop.upBtns[i].transform, 0, 0, 200, 90, false));
                shop.upOwners[i] = Overlay(Text("owned", shop.upBtns[i].transform, "Already owned", 0, 0, false));
                shop.downBtns[i] = Button("down" + (i + 1), view, null, null, 250, 600 - i * 140);
                shop.downTexts[i] = Text("price", shop.downBtns[i].transform);
                shop.downLocks[i] = Overlay(Image("lock", shop.downBtns[i].transform, 0, 0, 200, 90, false));
                shop.downOwners[i] = Overlay(Text("owned", shop.downBtns[i].transform, "Already owned", 0, 0, false));
            }
        }

        /// <summary>A lock or owned overlay over a card: it takes the tap itself (a button that does nothing), so the card never gets it.</summary>
        static GameObject Overlay(Graphic graphic)
        {
            graphic.raycastTarget = true;
            graphic.gameObject.AddComponent<Button>();
            return graphic.gameObject;
        }

        /// <summary>The slide-in banner of a boost (5x earnings or speed-up).</summary>
        static GameObject FiveAnima(string name, Transform top)
        {
            var banner = Image(name, top, 0, 0, 1080, 300, false);
            var anima = banner.gameObject.AddComponent<global::FiveAnima>();
            // The moving image starts at x -1000, beyond the left edge of the 1080-wide banner, at
            // the same spot as initPos; pos1 is the centre and pos2 the mirror point on the right.
            anima.move = Image("move", banner.transform, -1000, 0, 600, 200).transform;
            anima.initPos = Rect("initPos", banner.transform, -1000, 0);
            anima.pos1 = Rect("pos1", banner.transform, 0, 0);
            anima.pos2 = Rect("pos2", banner.transform, 1000, 0);
            // The glow rides on the moving image as its child.
            var glow = Go("glow", anima.move);
            glow.AddComponent<SpriteRenderer>();
            glow.AddComponent<FivePs>();
            return banner.gameObject;
        }

        static GameObject Finger(string name, Transform parent, float x, float y)
        {
            // The holder is a 10 by 10 rect; start sits 60 below end, which is on the holder's
            // centre.
            var holder = Rect(name, parent, x, y, 10, 10, false);
            var finger = Image("finger", holder, 0, 0, 80, 80).gameObject.AddComponent<BuyFinger>();
            finger.start = Rect("start", holder, 0, -60);
            finger.end = Rect("end", holder, 0, 0);
            return holder.gameObject;
        }

        static void SuggestPop(Transform top, Progress progress)
        {
            // Builds the suggest popup and hands its buttons and sub-popups to both Progress and
            // SuggestPop, so the two scripts share these objects.
            var pop = Image("suggestPop", top, 0, 0, 1080, 1920, false, true).gameObject;
            var suggest = pop.AddComponent<global::SuggestPop>();
            progress.suggestPop = pop;
            suggest.GO = Rect("panel", pop.transform, 0, 0, 900, 1000);
            suggest.curPower = Text("curPower", suggest.GO, "", -200, 200);
            suggest.nextPower = Text("nextPower", suggest.GO, "", 200, 200);
            suggest.atkText = Text("atk", suggest.GO, "", -200, 50);
            suggest.saleText = Text("sale", suggest.GO, "", 200, 50);
            // There are two pairs of spots on the y -300 row: suggest at 200 and 0, and sure at 0
            // and -200. The sure button starts at 0 and the down group at 200.
            suggest.suggestPos1 = Rect("suggestPos1", suggest.GO, 200, -300);
            suggest.suggestPos2 = Rect("suggestPos2", suggest.GO, 0, -300);
            suggest.surePos1 = Rect("surePos1", suggest.GO, 0, -300);
            suggest.surePos2 = Rect("surePos2", suggest.GO, -200, -300);
            var sure = Button("sure", suggest.GO, progress, nameof(Progress.OnSureBtn), 0, -300);
            suggest.sureBtn = sure.gameObject;
            // The sure and down buttons are stored on both scripts: as GameObjects in SuggestPop,
            // and as Buttons in Progress under upButton and downButton.
            progress.upButton = sure;
            suggest.downGo = Rect("down", suggest.GO, 200, -300).gameObject;
            var down = Button("downBtn", suggest.downGo.transform, progress, nameof(Progress.OnDowngradeBtn));
            suggest.downBtn = down.gameObject;
            progress.downButton = down;
            Button("back", suggest.GO, suggest, nameof(global::SuggestPop.OnBackBtn), 400, 450);

            // Both 800 by 500 confirm popups are children of the suggest popup, each with sure at
            // x -150 and cancel at 150.
            progress.upgradePop = Image("upgradePop", pop.transform, 0, 0, 800, 500, false, true).gameObject;
            Button("sure", progress.upgradePop.transform, suggest, nameof(global::SuggestPop.OnUpgradeSureBtn), -150, -150);
            Button("cancel", progress.upgradePop.transform, suggest, nameof(global::SuggestPop.OnUpgradeCancleBtn), 150, -150);
            progress.downgradePop = Image("downgradePop", pop.transform, 0, 0, 800, 500, false, true).gameObject;
            Button("sure", progress.downgradePop.transform, suggest, nameof(global::SuggestPop.OnDowngradeSureBtn), -150, -150);
            Button("cancel", progress.downgradePop.transform, suggest, nameof(global::SuggestPop.OnDowngradeCancleBtn), 150, -150);
            progress.downgradeTip = Text("downgradeTip", pop.transform, "Enough Atk.Continue to lower the level?", 0, 600, false).gameObject;
            // The guided downgrade button lies on the down group's spot, (200, -300), and its
            // finger's start is 80 below its end.
            progress.downgradeGuide = Button("downgradeGuide", pop.transform, progress, nameof(Progress.OnDowngradeBtn_Guide), 200, -300, 200, 90, false).gameObject;
            var finger = Image("finger", progress.downgradeGuide.transform, 0, -60, 80, 80).gameObject.AddComponent<DowngradeTip>();
            finger.start = Rect("start", progress.downgradeGuide.transform, 0, -120);
            finger.end = Rect("end", progress.downgradeGuide.transform, 0, -40);
        }

        static GameObject RankPop()
        {
            var pop = Asset("RankPop");
            pop.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var rank = pop.AddComponent<global::RankPop>();
            var t = pop.transform;
            rank.rankName = Text("rankName", t, "", 0, 500);
            // The current rank sits at x -250, the arrow spot at 0 and the next rank at 250, all
            // at y 250.
            rank.curRankParent = Rect("curRank", t, -250, 250);
            rank.toTrans = Rect("to", t, 0, 250);
            rank.nextRankParent = Rect("nextRank", t, 250, 250);
            rank.awardTrans = Rect("award", t, 0, 0);
            // The attack and sale award pictures share (-100, 0) in the award rect, so they
            // overlap there.
            rank.atkAward = Image("atkAward", rank.awardTrans, -100, 0, 80, 80).gameObject;
            rank.saleAward = Image("saleAward", rank.awardTrans, -100, 0, 80, 80).gameObject;
            rank.awardText = Text("awardText", rank.awardTrans, "", 100, 0);
            rank.starText = Text("stars", t, "", 0, -120);
            // Claim keeps only its Transform, while the ad button keeps both itself and its
            // Transform.
            rank.claimTrans = Button("claim", t, rank, nameof(global::RankPop.OnClaimBtn), -200, -350).transform;
            rank.adBtn = Button("ad", t, rank, nameof(global::RankPop.OnAdBtn), 200, -350);
            rank.adTrans = rank.adBtn.transform;
            // The star spawn point is placed on the star count text, at (0, -120).
            rank.generateStarPos = Rect("starPos", t, 0, -120);
            rank.LevelPassPs = Go("LevelPassPs", t, false);
            rank.LevelUpPs = Go("LevelUpPs", t, false);
            return pop;
        }

        static GameObject MergePop()
        {
            var pop = Asset("MergePop");
            pop.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var merge = pop.AddComponent<global::MergePop>();
            var t = pop.transform;
            // FortImage uses a SpriteRenderer rather than a UI Image, and it starts at zero scale.
            merge.FortImage = Go("FortImage", t);
            merge.FortImage.AddComponent<SpriteRenderer>();
            merge.FortImage.transform.localScale = Vector3.zero;
            merge.LeftImage = Image("LeftImage", t, -200, 300);
            merge.RightImage = Image("RightImage", t, 200, 300);
            // The two merging tanks sit 400 apart at y 300 with Mid between them, and each gets
            // MergePunch.
            merge.LeftImage.gameObject.AddComponent<MergePunch>();
            merge.RightImage.gameObject.AddComponent<MergePunch>();
            Rect("Mid", t, 0, 300);
            merge.LevelUpPs = Go("LevelUpPs", t, false);
            merge.LevelPassPs = Go("LevelPassPs", t, false);
            merge.mergeName = Text("mergeName", t, "", 0, 0).transform;
            merge.rate = Slider("rate", t, 0, -100).transform;
            merge.atk = Slider("atk", t, 0, -160).transform;
            merge.close = Rect("close", t, 0, -400);
            Scale0(merge.mergeName, merge.rate, merge.atk, merge.close);
            // The back button is a child of the close rect, so it follows close's scale.
            merge.backBtn = Button("back", merge.close, null, null, 0, 0, 300, 100, false).gameObject;
            merge.starNumber = Text("stars", t, "", 0, -250);
            // The ad button shares the star count's row at y -250, 300 to its right, and the star
            // spawn point sits on that row at x 0.
            merge.adBtn = Button("ad", t, merge, nameof(global::MergePop.OnAdBtn), 300, -250);
            merge.generateStarPos = Rect("starPos", t, 0, -250);
            return pop;
        }

        static GameObject TrashPop()
        {
            var pop = Asset("TrashPop");
            pop.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var trash = pop.AddComponent<global::TrashPop>();
            var panel = Rect("panel", pop.transform, 0, 0, 800, 600);
            // trashPop holds this panel, not the outer 1080 by 1920 object, and the panel starts
            // at zero scale.
            panel.localScale = Vector3.zero;
            trash.trashPop = panel.gameObject;
            trash.fort = Image("fort", panel, 0, 100);
            trash.gold = Text("gold", panel, "", 0, 0);
            // Yes and no sit 300 apart, 200 below the panel's centre.
            trash.confirm = Button("yes", panel, null, null, -150, -200);
            trash.cancle = Button("no", panel, null, null, 150, -200);
            return pop;
        }

        static void OfflinePopup(Transform top, OfflineReward offline)
        {
            var pop = Image("offline", top, 0, 0, 1080, 1920, false, true).gameObject;
            var offlinePop = pop.AddComponent<OfflinePop>();
            offline.offlineGO = pop;
            // The gold amount and goldPos share the point (0, 200).
            offline.offlineGold = Text("gold", pop.transform, "", 0, 200);
            offline.goldPos = Rect("goldPos", pop.transform, 0, 200);
            // The claim and star buttons call OfflineReward, while the ad button calls OfflinePop.
            Button("claim", pop.transform, offline, nameof(OfflineReward.GetOfflineReward), 0, -400);
            offlinePop.adBtn = OfflineButton("adBtn", pop.transform, offlinePop, nameof(OfflinePop.OnAdBtn), -250);
            offlinePop.starBtn = OfflineButton("starBtn", pop.transform, offline, nameof(OfflineReward.GetStarOfflineReward), 250);
            // The star button's extra label reads 5.
            Text("number", offlinePop.starBtn, "5");
            offlinePop.loading = Image("loading", pop.transform, 0, 0, 200, 200, false).gameObject;
        }

        static Transform OfflineButton(string name, Transform parent, Object target, string method, float x)
        {
            // Both offline buttons sit on the row at y -200, at x -250 and 250, each with a label
            // and a 50 by 50 picture 70 left of its centre.
            var b = Button(name, parent, target, method, x, -200);
            Text("Text", b.transform);
            Image("Image", b.transform, -70, 0, 50, 50);
            return b.transform;
        }

        static CheckIn CheckInPopup(Transform top)
        {
            var checkIn = Go("CheckIn", top).AddComponent<CheckIn>();
            checkIn.checkInPop = Image("checkInPop", top, 0, 0, 1080, 1920, false, true).gameObject;
            checkIn.content = Rect("content", checkIn.checkInPop.transform, 0, 0, 900, 1200);
            checkIn.gettedGOs = new GameObject[7];
            // Seven day pictures in rows of four: x runs -300, -100, 100, 300, with days 1 to 4 at
            // y 300 and days 5 to 7 at y 50.
            for (int i = 0; i < 7; i++)
                checkIn.gettedGOs[i] = Image("day" + (i + 1), checkIn.content, -300 + (i % 4) * 200, 300 - (i / 4) * 250, 150, 150, false).gameObject;
            checkIn.claimBtn = Button("claim", checkIn.content, checkIn, nameof(global::CheckIn.OnClaimBtn), -200, -400);
            checkIn.adBtn = Button("ad", checkIn.content, checkIn, nameof(global::CheckIn.OnAdBtn), 200, -400);
            // The tomorrow text shares the claim and ad buttons' row at y -400.
            checkIn.tomorrow = Text("tomorrow", checkIn.content, "See you tomorrow", 0, -400, false).gameObject;
            checkIn.generateStarPos = Rect("starPos", checkIn.content, 0, -250);
            Button("close", checkIn.content, checkIn, nameof(global::CheckIn.OnCloseBtn), 400, 550);
            return checkIn;
        }

        static Eventt Ufo(Transform top)
        {
            var ufo = Button("ufo", top, null, null, -700, 500, 150, 100);
            var eventt = ufo.gameObject.AddComponent<Eventt>();
            Go("ps", ufo.transform).AddComponent<EventPS>();
            // The home spot repeats the button's start at (-700, 500), left of the 1080-wide
            // canvas's edge at -540.
            eventt.initPos = Rect("ufoHome", top, -700, 500);
            eventt.pathPos = new Transform[3];
            eventt.path2Pos = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                // The out path runs (-400, 500), (0, 420), (400, 340), and the back path runs the
                // same three points in reverse.
                eventt.pathPos[i] = Rect("ufoPath" + i, top, -400 + i * 400, 500 - i * 80);
                eventt.path2Pos[i] = Rect("ufoBack" + i, top, 400 - i * 400, 340 + i * 80);
            }
            var pop = Image("eventPop", top, 0, 0, 1080, 1920, false, true).gameObject;
            var eventPop = pop.AddComponent<EventPop>();
            eventt.eventPop = pop;
            Image("ufo", pop.transform, 0, 600, 200, 150).gameObject.AddComponent<PopUfo>();
            eventPop.package = Rect("package", pop.transform, 0, 200, 800, 400, false).gameObject;
            eventPop.adbtn_package = Button("adBtn", eventPop.package.transform, eventPop, nameof(EventPop.OnAdBtn_Package), -200, -100);
            eventPop.starbtn_package = Button("starBtn", eventPop.package.transform, eventPop, nameof(EventPop.OnStarBtn_Package), 200, -100);
            eventPop.starText1 = Text("price", eventPop.starbtn_package.transform);
            eventPop.earnings = Rect("earnings", pop.transform, 0, -250, 800, 400, false).gameObject;
            eventPop.adbtn_earnings = Button("adBtn", eventPop.earnings.transform, eventPop, nameof(EventPop.OnAdBtn_Earning), -200, -100);
            eventPop.starbtn_earnings = Button("starBtn", eventPop.earnings.transform, eventPop, nameof(EventPop.OnStarBtn_Earning), 200, -100);
            eventPop.starText2 = Text("price", eventPop.starbtn_earnings.transform);
            eventPop.back = Button("back", pop.transform, eventPop, nameof(EventPop.OnBackBtn), 0, -700).transform;
            // Scale0 gets the two offer panels and the back button, the parts of the popup below
            // the ufo picture.
            Scale0(eventPop.package.transform, eventPop.earnings.transform, eventPop.back);
            return eventt;
        }

        static void Packages(Transform top, PackageManager packages)
        {
            var package = Asset("fortPackage");
            package.AddComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
            package.AddComponent<Image>();
            var fortPackage = package.AddComponent<FortPackage>();
            package.AddComponent<Button>().onClick.AddPersistentListener(fortPackage, nameof(FortPackage.OnClick));
            // The small package's button calls FortPackage.OnClick on its own object; the big one
            // gets a Button with no listener added here.
            packages.fortPackage = package;
            var big = Asset("fortPackage_big");
            big.AddComponent<RectTransform>().sizeDelta = new Vector2(140, 140);
            big.AddComponent<Image>();
            big.AddComponent<Button>();
            packages.fortPackage_big = big;
            packages.popMask = Image("popMask", top, 0, 0, 1080, 1920, false, true).gameObject;
            // The mask colour is black at alpha 190/255, about 0.75.
            packages.popMask.GetComponent<Image>().color = new Color(0, 0, 0, 190f / 255f);
            packages.bigPop = Rect("bigPop", packages.popMask.transform, 0, 0, 800, 700).gameObject;
            // The sure button is stored as packages.adBtn; close is not stored.
            packages.adBtn = Button("sure", packages.bigPop.transform, packages, nameof(PackageManager.OnSureBtn), -150, -200);
            Button("close", packages.bigPop.transform, packages, nameof(PackageManager.OnCloseBtn), 150, -200);
        }

        static void LuckyWheel(Transform top)
        {
            var table = Go("TurnTable", top).AddComponent<TurnTable>();
            FxButton("open", table.transform, table, nameof(TurnTable.OnOpenBtn), -440, 560, 120, 120);
            table.turntableGO = Image("turntablePop", top, 0, 0, 1080, 1920, false, true).gameObject;
            table.turntable = Rect("panel", table.turntableGO.transform, 0, 0, 900, 1300);
            table.fg = Image("wheel", table.turntable, 0, 200, 700, 700).transform;
            table.bounds = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // The six prize images cover the whole wheel and are its children, so they turn
                // with it.
                table.bounds[i] = Image("prize" + i, table.fg, 0, 0, 700, 700, false).gameObject;
                table.bounds[i].AddComponent<TurntableBound>();
            }
            table.adBtn = Button("adBtn", table.turntable, table, nameof(TurnTable.OnAdBtn), -200, -350);
            table.freeCountText = Text("free", table.adBtn.transform);
            table.starBtn = Button("starBtn", table.turntable, table, nameof(TurnTable.OnStarBtn), 200, -350);
            table.backBtn = Button("back", table.turntable, table, nameof(TurnTable.OnBackBtn), 400, 600);
            // The reward spot is the wheel's centre, (0, 200) in the panel.
            table.generatePos = Rect("rewardPos", table.turntable, 0, 200);
        }

        static void LevelUpPopup(Transform top)
        {
            var levelUp = Go("FortLevelUp", top).AddComponent<FortLevelUp>();
            levelUp.fortLevelUpPop = Image("fortLevelUpPop", top, 0, 0, 1080, 1920, false, true).gameObject;
            var t = levelUp.fortLevelUpPop.transform;
            levelUp.curFort = Image("curFort", t, -200, 200);
            levelUp.nextFort = Image("nextFort", t, 200, 200);
            // The ad button binds OnAdBtn with the argument 0.
            levelUp.adBtn = Button("ad", t, levelUp, nameof(FortLevelUp.OnAdBtn), 0, -200, argument: 0);
            Button("close", t, levelUp, nameof(FortLevelUp.ClosePop), 400, 500);
        }

        static void Menu(Transform top, CheckIn checkIn)
        {
            // The menu panel starts at x -600, beyond the canvas's left edge at -540.
            var menu = Rect("menu", top, -600, 300, 240, 600).gameObject.AddComponent<global::Menu>();
            FxButton("menuBtn", top, menu, nameof(global::Menu.OnMenuBtn), 440, 680, 120, 120);
            menu.mask = Image("menuMask", top, 0, 0, 1080, 1920, false, true);
            // Tapping the full-screen mask calls OnMenuBtn, the same method as the menu button.
            menu.mask.gameObject.AddComponent<Button>().onClick.AddPersistentListener(menu, nameof(global::Menu.OnMenuBtn));
            FxButton("setting", menu.transform, menu, nameof(global::Menu.OpenSetting), 0, 150, 160, 120);
            FxButton("checkIn", menu.transform, checkIn, nameof(global::CheckIn.OnOpenBtn), 0, 0, 160, 120);
            // Find looks for the names given just above, checkIn under the menu and menuBtn under
            // CanvasTop, so these lines have to stay after those buttons.
            checkIn.tip_checkin = Image("tip", menu.transform.Find("checkIn"), 60, 50, 30, 30, false).gameObject;
            checkIn.tip_main = Image("tip", top.Find("menuBtn"), 50, 50, 30, 30, false).gameObject;
            menu.settingPop = Image("settingPop", top, 0, 0, 800, 800, false, true).gameObject;
            var sound = Button("sound", menu.settingPop.transform, null, null, 0, 150).gameObject.AddComponent<Audio_Menu>();
            sound.open = new Sprite("soundOn");
            sound.close = new Sprite("soundOff");
            // The sound and vibration toggles each use their own component as the listener target,
            // both through a method named OnTapticBtn.
            sound.GetComponent<Button>().onClick.AddPersistentListener(sound, nameof(Audio_Menu.OnTapticBtn));
            var vibration = Button("vibration", menu.settingPop.transform, null, null, 0, 0).gameObject.AddComponent<Taptic_Menu>();
            vibration.open = new Sprite("vibrationOn");
            vibration.close = new Sprite("vibrationOff");
            vibration.GetComponent<Button>().onClick.AddPersistentListener(vibration, nameof(Taptic_Menu.OnTapticBtn));
            FxButton("close", menu.settingPop.transform, menu, nameof(global::Menu.CloseSetting), 300, 300, 100, 100);
        }

        static void StarGift(Transform top, Diamond diamond)
        {
            FxButton("giftBtn", top, diamond, nameof(Diamond.OpenStarGift), -440, 440, 120, 120);
            diamond.starGiftBG = Image("starGiftBG", top, 0, 0, 1080, 1920, false, true);
            // The backdrop colour is black at alpha 200/255.
            diamond.starGiftBG.color = new Color(0, 0, 0, 0.7843137f);
            var gift = Rect("starGift", diamond.starGiftBG.transform, 0, 0, 800, 900).gameObject;
            diamond.starGift = gift;
            var starGift = gift.AddComponent<global::StarGift>();
            starGift.rewardText = Text("reward", gift.transform, "", 0, 200);
            starGift.persent = Text("count", gift.transform, "", 0, 100);
            starGift.adBtn = Button("adBtn", gift.transform, starGift, nameof(global::StarGift.OnAdBtn), 0, -200);
            starGift.adImage = starGift.adBtn.GetComponent<Image>();
            starGift.generatePos = Rect("starPos", gift.transform, 0, 200);
            // Close calls back to Diamond, whose OpenStarGift is also what the gift button calls.
            Button("close", gift.transform, diamond, nameof(Diamond.CloseStarGift), 350, 400);
        }

        static void StarShop(Transform top, Diamond diamond)
        {
            var shopPanel = Image("starShop", top, 0, 0, 1080, 1920, true, true);
            var starShop = shopPanel.gameObject.AddComponent<global::StarShop>();
            // The add-star button is a child of the star counter, 120 to its right, and its
            // listener opens the shop panel.
            var btn = FxButton("addStar", diamond.transform, null, null, 120, 0, 80, 80).gameObject.AddComponent<StarShopBtn>();
            btn.GetComponent<Button>().onClick.AddPersistentListener(btn, nameof(StarShopBtn.OpenStarShop));
            btn.starShop = shopPanel.gameObject;
            btn.starText = Text("stars", shopPanel.transform, "", 0, 800);
            btn.generateStarPos = Rect("starPos", shopPanel.transform, 0, 800);
            string[] products = { "star_0.99", "star_4.99", "star_9.99", "star_19.99", "star_49.99", "star_99.99" };
            // Six star packs in two columns at x -250 and 250, with rows at y 500, 300 and 100.
            for (int i = 0; i < products.Length; i++)
                StoreButton(products[i], shopPanel.transform, btn, -250 + (i % 2) * 500, 500 - (i / 2) * 200);
            btn.bundleGo = StoreButton("bundle_8.99", shopPanel.transform, btn, 0, -200);
            btn.adGo = StoreButton("remove_ad", shopPanel.transform, btn, -250, -400);
            btn.restoreGo = Button("restore", shopPanel.transform, null, null, 250, -400).gameObject;
            Button("back", shopPanel.transform, starShop, nameof(global::StarShop.OnBackBtn), -440, 880);

            var getNew = Go("StarGetNew", top).AddComponent<StarGetNew>();
            // StarGetNew reuses the star text and spawn point made for the shop button.
            getNew.starShop = shopPanel.gameObject;
            getNew.starText = btn.starText;
            getNew.generateStarPos = btn.generateStarPos;
            // top.Find("shop") returns the tank shop panel built earlier, so StarShop has to run
            // after that section; the getStar button goes on that panel.
            Button("getStar", top.Find("shop"), getNew, nameof(StarGetNew.OpenStarNew), 380, 880);
        }

        /// <summary>A store button: a tap asks the store (which answers unpaid); a completed purchase would reach OnPurchasFinish.</summary>
        static GameObject StoreButton(string product, Transform parent, StarShopBtn shop, float x, float y)
        {
            var b = Button(product, parent, null, null, x, y, 400, 150);
            var iap = b.gameObject.AddComponent<IAPButton>();
            // The product id is also the button's name.
            iap.productId = product;
            iap.onPurchaseComplete.AddPersistentListener(shop, nameof(StarShopBtn.OnPurchasFinish));
            b.onClick.AddPersistentListener(iap, nameof(IAPButton.Purchase));
            return b.gameObject;
        }

        static void Cheat(Transform top)
        {
            var panel = Rect("cheat", top, 0, -200, 600, 100);
            var cheat = panel.gameObject.AddComponent<global::Cheat>();
            // The input field and three buttons fill the 600-wide panel from x -150 to 250.
            Rect("input", panel, -150, 0, 300, 80).gameObject.AddComponent<InputField>();
            Button("star", panel, cheat, nameof(global::Cheat.GetStar), 50, 0, 90, 80);
            Button("gold", panel, cheat, nameof(global::Cheat.GetGold), 150, 0, 90, 80);
            Button("league", panel, cheat, nameof(global::Cheat.ChooseLevel), 250, 0, 90, 80);
        }
    }
}
