// The "Game" scene's contents (the scene file is not here): lane, oil, gutters and pit, pins and pinsetter, the ball,
// the characters and their motions, the cameras, and the match UI (gauge, score sheet, header, result, ball change, greetings, net-play dialogs).
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using JALNEDOR.Ad;

public static partial class Scenes
{
    /// <summary>
    /// The Ball object is put on this layer, and GameController's ballLayerMask is built from it as
    /// 1 &lt;&lt; 9 = 512. Changing the number here keeps the two in step, because both read this
    /// constant.
    /// </summary>
    const int BallLayer = 9;

    /// <summary>
    /// Sets the world position and returns the same object, so a call can wrap Build.Obj inline and
    /// the result can be chained or stored.
    /// </summary>
    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Creates a child object called name and returns the new component of type T. The component is
    /// added even when active is false.
    /// </summary>
    static T Part<T>(GameObject parent, string name, bool active = true) where T : Component => Build.Obj(name, parent, active).AddComponent<T>();
    /// <summary>
    /// Names run from 1 to n, not from 0. For example, Objs(pinUi, "PinUI", 10) gives PinUI1 to
    /// PinUI10.
    /// </summary>
    static GameObject[] Objs(GameObject parent, string name, int n, bool active = true) => Enumerable.Range(1, n).Select(i => Build.Obj(name + i, parent, active)).ToArray();
    /// <summary>
    /// Each sprite is named sprite0, sprite1 and so on. These names only make the sprites tell
    /// apart; they are never looked up.
    /// </summary>
    static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = "sprite" + i }).ToArray();
    /// <summary>
    /// Each entry is a new 1×1 Texture2D, cast to Texture so the array has the element type the
    /// fields expect.
    /// </summary>
    static Texture[] Textures(int n) => Enumerable.Range(0, n).Select(i => (Texture)new Texture2D(1, 1)).ToArray();
    /// <summary>
    /// Builds on Objs, so the image objects are numbered from 1 as well.
    /// </summary>
    static Image[] Images(GameObject parent, string name, int n) => Objs(parent, name, n).Select(g => g.AddComponent<Image>()).ToArray();

    /// <summary>
    /// Makes a renderer of type T on a new child and gives it as many Standard-shader materials as
    /// asked for.
    /// </summary>
    static T Mesh<T>(GameObject parent, string name, int materials) where T : Renderer
    {
        var r = Part<T>(parent, name);
        // Each slot gets its own Material instance, so changing one slot never touches another.
        r.sharedMaterials = Enumerable.Range(0, materials).Select(i => new Material(Shader.Find("Standard"))).ToArray();
        // Only a SkinnedMeshRenderer gets a mesh, and it is a new empty Mesh. A MeshRenderer comes
        // back with no mesh set here.
        if (r is SkinnedMeshRenderer s) s.sharedMesh = new Mesh();
        return r;
    }

    static RuntimeAnimatorController Controller(params string[] clips)
        => new RuntimeAnimatorController { animationClips = clips.Select(c => new AnimationClip { name = c }).ToArray() };

    static Animator Anim(GameObject go, params string[] clips)
    {
        // Adds an Animator to go and gives it a controller holding the listed clips.
        var a = go.AddComponent<Animator>();
        a.runtimeAnimatorController = Controller(clips);
        return a;
    }

    /// <summary>A label that an Animator plays once (turn banners, cut-ins).</summary>
    static Animator Banner(GameObject parent, string name, string text)
    {
        // The banner object starts inactive, so it shows nothing until something turns it on.
        var go = Build.Obj(name, parent, false);
        Label(go, "Text", text);
        // The clip takes the banner's own name, so "MyTurn" plays a clip called "MyTurn".
        return Anim(go, name);
    }

    static DummyBallModel BallModel(GameObject parent, string name)
    {
        // The ball uses a single-material MeshRenderer.
        var r = Mesh<MeshRenderer>(parent, name, 1);
        var m = r.gameObject.AddComponent<DummyBallModel>();
        // meshRenderer, ballModel and ballModelRigit all point at the same GameObject. The
        // Rigidbody is added alongside the renderer.
        m.meshRenderer = r;
        m.ballModel = r.gameObject;
        m.ballModelRigit = r.gameObject.AddComponent<Rigidbody>();
        return m;
    }

    /// <summary>The parts' models and textures (kept across scenes, made once).</summary>
    static void ModelParts()
    {
        var go = Build.Obj("ModelInformation");
        // Gets the tag "ModelInformation", which matches the component on the same object.
        go.tag = "ModelInformation";
        var info = go.AddComponent<ModelInformation>();
        // The Parts holder is inactive, so the head and accessory meshes under it stay hidden.
        var parts = Build.Obj("Parts", go, false);
        // Makes one ball texture per entry in MstDatas.BallMsts, so the counts match whatever that
        // table holds.
        Build.Set(info, "ballTextures", Textures(MstDatas.BallMsts.Length));
        // Gives eight heads, named head1 to head8, each with two materials.
        Build.Set(info, "headModels", Enumerable.Range(1, 8).Select(i => Mesh<SkinnedMeshRenderer>(parts, "head" + i, 2).gameObject).ToArray());
        // Gives four accessories, numbered from 0 (accessory0 to accessory3), unlike the heads.
        Build.Set(info, "acceModels", Enumerable.Range(0, 4).Select(i => Mesh<SkinnedMeshRenderer>(parts, "accessory" + i, 1).gameObject).ToArray());
        // Each of the three hair colour fields gets 8 colours whose red channel runs from 0/7 = 0
        // to 7/7 = 1, stepping by 1/7 each time.
        foreach (var f in new[] { "hearColor", "hearColor2", "hearColor3" }) Build.Set(info, f, Enumerable.Range(0, 8).Select(i => new Color(i / 7f, 0, 0)).ToArray());
        // Makes 8 × 4 = 32 face textures.
        Build.Set(info, "faceModels", Textures(8 * 4));
        foreach (var f in new[] { "bodyTextures", "gloveTextures", "acceTextures", "shoesTextures" }) Build.Set(info, f, Textures(16));
    }

    /// <summary>
    /// The enum names are read once into this static array and reused for every character built.
    /// </summary>
    static readonly string[] Motions = System.Enum.GetNames(typeof(CharacterModelController.AnimationName));

    /// <summary>A character: model with body/head meshes and the bones the game looks for, its motions (is+Name bools) and the ball in hand.</summary>
    static CharacterModelController Character(GameObject parent, string name, float x)
    {
        // The character sits at the given x with y = 0 and z = −1. The two bowlers come out at x =
        // 0 and x = 1.5.
        var root = At(Build.Obj(name, parent), x, 0, -1);
        var cmc = root.AddComponent<CharacterModelController>();
        var model = Build.Obj("Model", root);
        var cm = model.AddComponent<CharacterModel>();
        // The Animator starts with only an "Idle" clip; the loop below adds a transition for each
        // motion.
        cm.animator = Anim(model, "Idle");
        // Adds one transition per AnimationName value, triggered by a parameter named "is" plus
        // the enum name. An enum value X is reached through isX.
        foreach (var m in Motions) cm.animator.runtimeAnimatorController.AddTransition("is" + m, m);
        cm.master = Build.Obj("master", model);
        // The body has four material slots and the head has two.
        cm.bodyMeshRenderer = Mesh<SkinnedMeshRenderer>(cm.master, "body", 4);
        cm.headMeshRenderer = Mesh<SkinnedMeshRenderer>(cm.master, "head", 2);
        Build.Set(cm, "middleBallEndObject", Build.Obj("middle_ball_end", cm.master));
        Build.Set(cm, "accessoryEndObject", Build.Obj("joint_neck_end", cm.master));
        cmc.characterModel = cm;
        Build.Set(cmc, "dummyBallModel", BallModel(root, "HandBall"));
        Build.Set(cmc, "accessoryModel", Part<AccessoryModel>(root, "Accessory"));
        Build.Set(cmc, "characterParent", model);
        // Fill runs after the explicit Set calls above, on the finished controller.
        Build.Fill(cmc);
        return cmc;
    }

    static MotionCamera MotionCam(GameObject parent, string name)
    {
        // The camera sits on a child of a "<name>Pivot" object, so the pivot can be moved apart
        // from the camera.
        var cam = Part<Camera>(Build.Obj(name + "Pivot", parent), name);
        // Motion cameras start switched off.
        cam.gameObject.SetActive(false);
        return cam.gameObject.AddComponent<MotionCamera>();
    }

    /// <summary>
    /// A Text label with no text, for fields that the game fills in while it runs.
    /// </summary>
    static Text Line(GameObject parent, string name) => Label(parent, name, "");

    /// <summary>A control held down and let go (EventTrigger's pointer down and up).</summary>
    static void Hold(GameObject parent, string name, UnityAction<BaseEventData> down, UnityAction<BaseEventData> up)
    {
        var trigger = Build.Obj(name, parent).AddComponent<EventTrigger>();
        // Each callback gets its own Entry, added in the order down then up.
        foreach (var action in new[] { down, up })
        {
            var entry = new EventTrigger.Entry();
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>Game: GameController and all that it points to.</summary>
    static void GameScene()
    {
        // Builds the model parts only while ModelInformation.Instance is null, so loading this
        // scene again does not make a second copy.
        if (ModelInformation.Instance == null) ModelParts();
        var gc = Build.Obj("GameController").AddComponent<GameController>();
        var canvasRoot = Build.Obj("Canvas");
        canvasRoot.AddComponent<Canvas>();
        var canvasCamera = Part<Camera>(canvasRoot, "CanvasCamera");
        // An orthographic size of 10 is half the view's height. The canvas camera therefore sees y
        // from −10 to 10, which covers the gauge parts placed between y = −4 and y = −9.
        canvasCamera.orthographic = true;
        canvasCamera.orthographicSize = 10f;
        // This CanvasGroup holds the match UI and is later handed to GameController as
        // uiParentCanvasGroup.
        var ui = Part<CanvasGroup>(canvasRoot, "GameUI");
        var uiGo = ui.gameObject;

        // Lane: oil (OilArea, MeshCheck overlay), reflection, side gutters and the pit behind the pins ("Garter").
        var lane = Build.Obj("Lane");
        lane.AddComponent<OilArea>();
        var laneModel = Mesh<MeshRenderer>(lane, "LaneModel", 1);
        // The reflection sits on the lane mesh and goes to GameController as lanePlanarReflection.
        var reflection = laneModel.gameObject.AddComponent<PIDI_PlanarReflection>();
        // All three boxes are tagged "Garter" and made triggers. The pit is centred at z = 20.2,
        // past the back row of pins at z = 19.07. Each gutter sits at x = ±0.65 and is 19.4 long
        // around z = 9.7, so it runs from z = 0 to z = 19.4.
        foreach (var (n, center, size) in new[] { ("Pit", new Vector3(0, 0.4f, 20.2f), new Vector3(3, 2, 1.6f)),
            ("GutterL", new Vector3(-0.65f, 0.4f, 9.7f), new Vector3(0.2f, 2, 19.4f)), ("GutterR", new Vector3(0.65f, 0.4f, 9.7f), new Vector3(0.2f, 2, 19.4f)) })
        {
            var box = Part<BoxCollider>(lane, n);
            box.gameObject.tag = "Garter";
            // As triggers, the boxes report overlaps and do not stop the ball.
            box.isTrigger = true;
            box.center = center;
            box.size = size;
        }
        var meshCheck = lane.AddComponent<MeshCheck>();
        var oilObject = Build.Obj("OilOverlay", lane);
        Label(oilObject, "Text", "オイル表示 / Oil shown");
        Build.Set(meshCheck, "oilObject", oilObject);
        // MeshCheck gets two sprites for its oil button.
        Build.Set(meshCheck, "oilButtonSpriteList", Sprites(2).ToList());
        Build.Set(meshCheck, "texture2D", new Texture2D(60, 120));

        // Ball on its layer (the drag raycast), its path line, and the pins it runs into.
        var ballGo = At(Build.Obj("Ball"), 0, 0.385f, 0);
        // This layer is the one ballLayerMask selects, so a raycast with that mask hits only the
        // ball.
        ballGo.layer = BallLayer;
        var ball = ballGo.AddComponent<Ball>();
        var ballBody = ballGo.AddComponent<Rigidbody>();
        // Gravity is off on the ball's Rigidbody.
        ballBody.useGravity = false;
        ballGo.AddComponent<SphereCollider>();
        Build.Set(ball, "myRD", ballBody);
        // The ball's visual model is a child of the physics ball, so it moves with it.
        Build.Set(ball, "ballModel", BallModel(ballGo, "BallModel"));
        Build.Set(ball, "ballLineRenderer", Part<LineRenderer>(ballGo, "BallLine"));
        Build.Set(ball, "lineRendererMat1", new Material(Shader.Find("Line")));
        Build.Set(ball, "lineRendererMat2", new Material(Shader.Find("Line")));

        var pinSettingGo = Build.Obj("PinSetting", lane);
        var pinSetting = pinSettingGo.AddComponent<PinSetting>();
        var pins = new Pin[10];
        // Lays out ten pins in rows of 1, 2, 3 and 4. When i − first goes past row, a new row
        // starts at first += ++row. For example, at i = 1 the row becomes 1 and first becomes 1;
        // at i = 3, row 2 and first 3; at i = 6, row 3 and first 6.
        for (int i = 0, row = 0, first = 0; i < 10; i++)
        {
            if (i - first > row) first += ++row;
            // x centres each row: (i − first − row/2) × 0.3. z steps back 0.26 per row. For
            // example, pin 1 sits at (0, 18.29); pin 2 at (−0.15, 18.55); pin 7 at (−0.45, 19.07);
            // pin 10 at (0.45, 19.07).
            var pin = At(Build.Obj("Pin" + (i + 1), pinSettingGo), (i - first - row / 2f) * 0.3f, 0.19f, 18.29f + row * 0.26f);
            pin.tag = "Pin";
            // The pins start kinematic, so physics does not move them while the scene is built.
            pin.AddComponent<Rigidbody>().isKinematic = true;
            var capsule = pin.AddComponent<CapsuleCollider>();
            capsule.radius = 0.06f;
            capsule.height = 0.38f;
            pins[i] = pin.AddComponent<Pin>();
        }
        // The array order is the build order, so pins[0] is the front pin and pins[6] to pins[9]
        // are the back row.
        Build.Set(pinSetting, "pins", pins);
        Build.Set(pinSetting, "ball", ball);

        // Pinsetter: its clip (played from 0.85) sets the pins down, then ends.
        var setterGo = At(Build.Obj("PinSetter", lane), 0, 1, 18.7f);
        var pinSetter = setterGo.AddComponent<PinSetter>();
        var setterAnimator = Anim(setterGo, "pinsetter");
        // PinSetterPinsSet at 0.9 comes before PinSetterAnimatorEnd at 0.95 in the "pinsetter"
        // clip. Swapping the two times would end the clip before the pins are set.
        setterAnimator.AddEvent("pinsetter", 0.9f, "PinSetterPinsSet");
        setterAnimator.AddEvent("pinsetter", 0.95f, "PinSetterAnimatorEnd");

        var camGo = At(Build.Obj("MainCamera"), 0, 1.4f, -3);
        camGo.tag = "MainCamera";
        // The camera stands at (0, 1.4, −3) behind the ball, and an 18.7° turn about x tilts it
        // down toward the lane.
        camGo.transform.rotation = Quaternion.Euler(18.7f, 0, 0);
        var cameraMove = camGo.AddComponent<CameraMove>();
        Build.Set(cameraMove, "mainCamera", camGo.AddComponent<Camera>());
        Build.Set(cameraMove, "ball", ball);

        // Characters: the two bowlers, the header portraits, the motion and hit cameras.
        var stage = Build.Obj("Characters");
        var characters = new[] { Character(stage, "Character1", 0), Character(stage, "Character2", 1.5f) };
        // The order matters. Indexes 0 and 1 become the two character animation cameras and index
        // 2 the hit camera.
        var cameras = new[] { MotionCam(stage, "CharacterCamera"), MotionCam(stage, "CharacterCamera2"), MotionCam(lane, "HitCamera") };

        // Match UI: header (names, rates, portraits), score sheets, pins left, gauge and operation buttons.
        var header = Build.Obj("Header", uiGo);
        var headerModels = Build.Obj("HeaderModels", header);
        // The header portraits are full characters too, placed at x = −3 and x = 3 under the
        // header.
        var headerCharacters = new[] { Character(headerModels, "HeaderCharacter1", -3), Character(headerModels, "HeaderCharacter2", 3) };
        var sheets = new[] { Build.Obj("Player1Score", uiGo), Build.Obj("Player2Score", uiGo) };
        var scoreManager = Build.Obj("ScoreManager", uiGo).AddComponent<ScoreManager>();
        for (int p = 0; p < 2; p++)
        {
            Label(sheets[p], "Name", p == 0 ? "P1" : "P2");
            // The field names are built from the player number. For p = 0 this gives
            // throwScorePlayer1Text, frameScorePlayer1Text and totalScorePlayer1Text.
            Build.Set(scoreManager, "throwScorePlayer" + (p + 1) + "Text", Line(sheets[p], "Throw"));
            Build.Set(scoreManager, "frameScorePlayer" + (p + 1) + "Text", Line(sheets[p], "Frame"));
            Build.Set(scoreManager, "totalScorePlayer" + (p + 1) + "Text", Line(sheets[p], "Total"));
        }
        var pinUi = Build.Obj("PinsLeft", uiGo);

        var operation = Build.Obj("Operation", uiGo);
        var oilButton = Button(operation, "OilButton", "オイル / Oil", meshCheck.OilActiveChangeButton);
        // The Image goes on the oil button's own object, so MeshCheck can swap its sprite between
        // the two oil sprites.
        Build.Set(meshCheck, "oilButtonImage", oilButton.gameObject.AddComponent<Image>());
        // The pause dialog starts inactive. The pause button turns it on, and its resume button
        // turns it off again.
        var pauseDialog = Build.Obj("PauseDialog", uiGo, false);
        var pauseButton = Button(operation, "PauseButton", "II", () => pauseDialog.SetActive(true));
        Button(pauseDialog, "ResumeButton", "再開 / Resume", () => pauseDialog.SetActive(false));
        var resignButton = Button(pauseDialog, "ResignButton", "投了 / Resign", gc.Resignation);
        var settings = Settings(canvasRoot, Dialog(canvasRoot, "SettingWindow", null, ("CloseButton", "215", null)), gc);
        Btn(pauseDialog, "SettingButton", "209", Build.Add<DialogOpenClose>(settings).Open);
        Button(operation, "RightCurveButton", "カーブ右 / Curve right", gc.RightCurveButton);
        Button(operation, "LeftCurveButton", "カーブ左 / Curve left", gc.LeftCurveButton);
        // held down and let go: the pull on the lane and the ball-position buttons
        Hold(operation, "FlickArea", _ => gc.FlickThrowDown(), _ => gc.FlickThrowUp());
        Hold(operation, "RightMoveButton", _ => gc.RightMoveStart(), _ => gc.RightMoveEnd());
        Hold(operation, "LeftMoveButton", _ => gc.LeftMoveStart(), _ => gc.LeftMoveEnd());
        // Both ball buttons call the same BallChangeDialogButton handler. Each one later gets its
        // own ball mesh for GameController.
        var ballButtons = new[] { Button(operation, "BallChangeButton1", "ボール / Ball", gc.BallChangeDialogButton), Button(operation, "BallChangeButton2", "ボール / Ball", gc.BallChangeDialogButton) };

        // Gauge: the aim pivot below the touch, the swinging arrow and the target cursor side by side; timing appeals.
        var gaugeGo = Build.Obj("Gauge", uiGo);
        var gauge = gaugeGo.AddComponent<GaugeMove>();
        // Arrow, Pivot and Cursor all sit at (0, −8, 10), so they turn about the same point. Arrow
        // and Cursor start hidden.
        var arrow = At(Build.Obj("Arrow", gaugeGo, false), 0, -8, 10);
        Build.Set(gauge, "canvasCamera", canvasCamera);
        Build.Set(gauge, "rotationiParentGauge", At(Build.Obj("Pivot", gaugeGo), 0, -8, 10).transform);
        Build.Set(gauge, "rotationParentArrow", arrow);
        Build.Set(gauge, "rotationParentCursor", At(Build.Obj("Cursor", gaugeGo, false), 0, -8, 10));
        Build.Set(gauge, "arrowU", Build.Obj("ArrowU", arrow).transform);
        // The direction image sits straight above the pivot at y = −4.
        Build.Set(gauge, "directionImage", At(Build.Obj("Direction", gaugeGo), 0, -4, 10));
        Build.Set(gauge, "oilButton", oilButton);
        Build.Set(gauge, "pauseButton", pauseButton);
        // Goes from each label's Text back to its parent object, so the gauge gets the inactive
        // Good, Great and Excellent objects and not their Text components.
        Build.Set(gauge, "timingAppeals", new[] { "Good", "Great", "Excellent" }.Select(t => Label(Build.Obj(t, gaugeGo, false), "Text", t).transform.parent.gameObject).ToArray());
        Build.Set(gauge, "ballModel", BallModel(At(Build.Obj("GaugeBallParent", gaugeGo), 0, -6, 10), "GaugeBall"));

        var player = Build.Obj("Player").AddComponent<Player>();
        Build.Set(player, "canvasCamera", canvasCamera);
        // FlickMaxPos sits at y = −9, one unit below the gauge pivot, under the same gauge object.
        Build.Set(player, "flickMaxPos", At(Build.Obj("FlickMaxPos", gaugeGo), 0, -9, 10));

        var frameChenge = Build.Obj("FrameChenge", canvasRoot).AddComponent<FrameChenge>();
        // Each score sheet gets a ">" turn mark, which FrameChenge shows or hides per player.
        Build.Set(frameChenge, "player1FrameCheck", Label(sheets[0], "TurnMark", ">").gameObject);
        Build.Set(frameChenge, "player2FrameCheck", Label(sheets[1], "TurnMark", ">").gameObject);
        Build.Set(frameChenge, "myTurnText", Banner(canvasRoot, "MyTurn", "あなたの番 / Your turn"));
        Build.Set(frameChenge, "enemyTurnText", Banner(canvasRoot, "EnemyTurn", "相手の番 / Opponent's turn"));
        Build.Set(frameChenge, "nonTouchEffect", Banner(canvasRoot, "NonTouch", "操作できません / Not your turn"));

        // Result: players' totals and win marks, rewards (coins, rate, box), the score board and the buttons.
        var result = Build.Obj("Result", canvasRoot).AddComponent<Result>();
        var panel = Part<CanvasGroup>(result.gameObject, "ResultPanel");
        var resultPlayers = Build.Obj("Players", panel.gameObject);
        // Builds one result side. isRight is false for player 1 and true for player 2, and each
        // side has four win-icon sprites.
        ResultPlayer ResultSide(string n, bool right)
        {
            var p = Part<ResultPlayer>(resultPlayers, n);
            p.isRight = right;
            Build.Set(p, "winnerIconSpriteList", Sprites(4).ToList());
            Build.Set(p, "playerNameText", Line(p.gameObject, "Name"));
            Build.Set(p, "totalScoreText", Line(p.gameObject, "Total"));
            Build.Fill(p);
            return p;
        }
        Build.Set(result, "resultPlayer1", ResultSide("ResultPlayer1", false));
        Build.Set(result, "resultPlayer2", ResultSide("ResultPlayer2", true));
        Build.Set(result, "resultCanvasGroup", panel);
        Build.Set(result, "resultPlayerParentAnimator", Anim(resultPlayers, "ResultPlayers"));
        var items = Part<CanvasGroup>(panel.gameObject, "ItemResult");
        Build.Set(result, "itemResultDialog", items);
        Build.Set(result, "itemResultAnimator", Anim(items.gameObject, "ItemResult"));
        // Substring(6) drops the leading "result" from each field name to make the label name. For
        // example, "resultCoinText" becomes "CoinText".
        foreach (var f in new[] { "resultRateText", "resultPlusRateText", "resultPlusRateLoseText", "resultCoinText" }) Build.Set(result, f, Line(items.gameObject, f.Substring(6)));
        Build.Set(result, "resultBoxTypeImage", Part<Image>(Build.Obj("Box", items.gameObject), "BoxType"));
        Build.Set(result, "resultBoxTypeSpriteList", Sprites(4).ToList());
        var resultButtons = Part<CanvasGroup>(panel.gameObject, "Buttons");
        Build.Set(result, "buttonParent", resultButtons);
        Button(resultButtons.gameObject, "TitleButton", "ホーム / Home", gc.TitleButton);
        // The score board is an inactive template. Copies go under ScoreBoardPosition, which also
        // holds the result name and score texts.
        Build.Set(result, "scoreBoardOrignal", Build.Obj("ScoreBoard", panel.gameObject, false));
        var board = Build.Obj("ScoreBoardPosition", panel.gameObject);
        Build.Set(result, "scoreBoardGeneratePosition", board);
        Build.Set(result, "resultScoreNameText", new[] { "Name1", "Name2" }.Select(n => Line(Build.Obj(n, board), "Text")).ToList());
        for (int p = 1; p <= 2; p++)
        {
            var row = Build.Obj("ResultScore" + p, board);
            // The same ScoreManager from the match sheets also gets result fields per player, such
            // as resultThrowScorePlayer1Text.
            Build.Set(scoreManager, "resultThrowScorePlayer" + p + "Text", Line(row, "Throw"));
            Build.Set(scoreManager, "resultFrameScorePlayer" + p + "Text", Line(row, "Frame"));
        }
        var laneDialog = Build.Obj("NewLaneOpenDialog", panel.gameObject, false);
        Label(laneDialog, "Text", "新しいレーンが開放されました / A new lane is open");
        Build.Set(result, "newLaneOpenDialog", laneDialog);
        // Makes one logo sprite per stage, using MstDatas.StageMsts.Length.
        Build.Set(result, "newLaneOpenLogoSpriteList", Sprites(MstDatas.StageMsts.Length).ToList());
        Build.Set(result, "secondRateDialog", RateDialog(result.gameObject, Dialog(result.gameObject, "Dialog", null)));
        // These two controllers are stored and not attached to any Animator here.
        Build.Set(result, "onePlayAnim1", Controller("OnePlayPlayers"));
        Build.Set(result, "onePlayAnim2", Controller("OnePlayItemResult"));
        Build.Set(result, "pravtice", Build.Obj("Practice", panel.gameObject, false));
        Build.Set(result, "nextText", Label(Build.Obj("Next", panel.gameObject, false), "Text", "次へ / Next").transform.parent.gameObject);
        // BattleReward is added with no references set on it.
        Build.Obj("BattleReward", canvasRoot).AddComponent<BattleReward>();

        // Ball change dialog: the balls the player owns (a node each from the template), their stats, set/close.
        var ballChange = Build.Obj("BallChange", canvasRoot).AddComponent<BallChangeManager>();
        var ballDialog = Build.Obj("BallChangeDialog", ballChange.gameObject, false);
        // DialogOpenClose sits on the inactive dialog object, so opening and closing go through
        // that component.
        Build.Set(ballChange, "ballChangeParent", ballDialog.AddComponent<DialogOpenClose>());
        Build.Set(ballChange, "ballModel", Mesh<MeshRenderer>(ballDialog, "BallModel", 1));
        Build.Set(ballChange, "ballNameText", Line(ballDialog, "BallName"));
        // Makes five pond frames and five filters, which pair up by index, plus three rarity
        // objects.
        Build.Set(ballChange, "pondFrame", Images(ballDialog, "Pond", 5));
        Build.Set(ballChange, "pondFilters", Images(ballDialog, "PondFilter", 5));
        Build.Set(ballChange, "rarityParticles", Objs(ballDialog, "Rarity", 3));
        // A single BallChangeNode under List serves as the template. BallChangeManager gets it as
        // ballChangeNodeOriginal.
        var node = Part<BallChangeNode>(Build.Obj("List", ballDialog), "BallNode");
        Build.Set(node, "ballModel", Mesh<MeshRenderer>(node.gameObject, "BallModel", 1));
        Build.Set(node, "frameSprites", Sprites(3));
        Build.Set(node, "raritySprites", Sprites(3));
        Build.Set(node, "levelText", Line(node.gameObject, "Level"));
        // Each node's button calls that node's own SelectButton.
        Build.Add<Button>(node.gameObject).onClick.AddListener(node.SelectButton);
        var select = Part<Image>(node.gameObject, "SelectIcon");
        Label(select.gameObject, "Text", "使用中 / In use");
        Build.Set(node, "selectIcon", select);
        Build.Fill(node);
        Build.Set(ballChange, "ballChangeNodeOriginal", node);
        Button(ballDialog, "SetButton", "決定 / Set", ballChange.BallSet);
        Button(ballDialog, "CloseButton", "閉じる / Close", ballChange.DialogClose);

        // Bot match: the versus dialog (closes when its animation ends), the turn timer.
        var vs = Build.Obj("OnlineVsDialog", canvasRoot, false);
        vs.AddComponent<AnimEndInActive>();
        // GetComponent returns the AnimEndInActive added just above, and its animator plays
        // "VsDialog".
        Build.Set(vs.GetComponent<AnimEndInActive>(), "animator", Anim(vs, "VsDialog"));
        // Builds one profile on the versus dialog, with a name text and two frame images. It is
        // used once for the user and once for the enemy.
        OnlineVsProfile Profile(string n)
        {
            var p = Part<OnlineVsProfile>(vs, n);
            Build.Set(p, "userNameText", Line(p.gameObject, "Name"));
            Build.Set(p, "nameFrameImageList", Images(p.gameObject, "Frame", 2).ToList());
            return p;
        }
        var timer = Build.Obj("NetworkTimer", uiGo);

        // Greetings (bot and online): three in the match, three on the result; each side's balloon shows the last one.
        GameObject Greetings(GameObject parent, string name)
        {
            var g = Build.Obj(name, parent, false);
            for (int i = 0; i < 3; i++)
            {
                // The copy of i is needed. A C# for loop shares one variable across iterations, so
                // without it every lambda would see i = 3 and call GreetingButton(3).
                int n = i;
                Button(g, "Greeting" + (n + 1), "テスト" + (n + 1), () => gc.GreetingButton(n));
            }
            return g;
        }
        // Makes an inactive holder called name, then a Balloon child, and returns the Text inside.
        // The returned Text is two levels below the object that gets switched on.
        Text Balloon(GameObject parent, string name) => Line(Build.Obj("Balloon", Build.Obj(name, parent, false)), "Text");

        // Net play: the opponent's pop-up on the result (disconnected, or asks for a rematch, with its rematch button).
        var popUp = Build.Obj("EnemyPopUp", panel.gameObject, false).AddComponent<EnemyPopUp>();
        Build.Set(popUp, "gameController", gc);
        Build.Set(popUp, "popUpDisconnectText", Label(popUp.gameObject, "DisconnectText", "相手が退出しました / The opponent left"));
        Build.Set(popUp, "popUpRetryText", Label(popUp.gameObject, "RetryText", "相手が再戦を希望しています / The opponent wants a rematch"));
        // The rematch button's Animator starts disabled, so its "RetryButton" clip does not play
        // until it is enabled.
        var rematch = Anim(Button(popUp.gameObject, "RetryButton", "再戦 / Rematch", popUp.RetryButton).gameObject, "RetryButton");
        rematch.enabled = false;

        var tutorial = Build.Obj("TutorialManager", canvasRoot, false).AddComponent<TutorialManager>();
        var tutorialCamera = Part<TutorialCamera>(Build.Obj("TutorialCameraRoot", tutorial.gameObject), "TutorialCamera");
        // The tutorial camera's Camera and Animator sit on the same object. "CameraMoveEnd" fires
        // at 1 in the "TutorialCamera" clip.
        tutorialCamera.camera = tutorialCamera.gameObject.AddComponent<Camera>();
        tutorialCamera.animator = Anim(tutorialCamera.gameObject, "TutorialCamera");
        tutorialCamera.animator.AddEvent("TutorialCamera", 1f, "CameraMoveEnd");
        Build.Set(tutorial, "tutorialCamera", tutorialCamera);
        Build.Set(tutorial, "mainCamera", cameraMove.GetMainCamera);
        Build.Set(tutorial, "canvasCamera", canvasCamera);
        Build.Set(tutorial, "tutorialEffects", Objs(tutorial.gameObject, "Effect", 5, false));
        // Makes five inactive finger objects named Finger1 to Finger5, each with a RectTransform
        // added.
        Build.Set(tutorial, "efFingers", Objs(tutorial.gameObject, "Finger", 5, false).Select(g => g.AddComponent<RectTransform>()).ToArray());
        // This has to run after the gauge is built, because TutorialParts looks up the gauge's
        // Cursor, Arrow and Pivot children by name.
        TutorialParts(tutorial, gc, uiGo, sheets[0], header, pinUi, ball, player, gauge, lane);

        var ad = Build.Obj("AdInterstitial");
        ad.AddComponent<AdInterstitial>();
        // The AdLauncher lives on the same object as AdInterstitial.
        Build.Set(ad.GetComponent<AdInterstitial>(), "adLauncher", ad.AddComponent<AdLauncher>());
        var adView = Build.Obj("AdView", ad);
        adView.AddComponent<AdfurikunMovieNativeAdView>();
        adView.AddComponent<AdfurikunMovieNativeAdViewUtility>();
        adView.AddComponent<AdfurikunMovieNativeAdViewThread>();

        // GameController's own references.
        void S(string field, object value) => Build.Set(gc, field, value);
        S("canvasCamera", canvasCamera);
        S("uiParentCanvasGroup", ui);
        S("scoreCheckText", Line(uiGo, "ScoreCheck"));
        S("oilButton", oilButton.gameObject);
        S("pauseDialog", pauseDialog);
        S("pauseButton", pauseButton.gameObject);
        S("ballChangeModel1", Mesh<MeshRenderer>(ballButtons[0].gameObject, "Ball", 1));
        S("ballChangeModel2", Mesh<MeshRenderer>(ballButtons[1].gameObject, "Ball", 1));
        S("ballChangeButton1", ballButtons[0]);
        S("ballChangeButton2", ballButtons[1]);
        S("headerInformation", header);
        S("player1Score", sheets[0]);
        S("player2Score", sheets[1]);
        S("hitCamera", cameras[2]);
        S("pinSettingOriginal", pinSetting);
        // Four hidden effect objects labelled "Spare!", "Strike!", "Double!" and "Turkey!". As
        // with the timing appeals, each entry is the holder and not its Text.
        S("strikeEffects", new[] { "Spare", "Strike", "Double", "Turkey" }.Select(t => Label(Build.Obj(t, canvasRoot, false), "Text", t + "!").transform.parent.gameObject).ToArray());
        S("pinSetterAnimator", setterAnimator);
        // Makes ten setter pins, SetterPin1 to SetterPin10, one per real pin.
        S("pinSetterPins", Objs(setterGo, "SetterPin", 10));
        S("laneModels", new[] { (MeshRenderer)laneModel });
        // Two lane materials in this order: "Lane", then "LaneLow".
        S("laneMaterials", new[] { new Material(Shader.Find("Lane")), new Material(Shader.Find("LaneLow")) });
        S("lanePlanarReflection", reflection);
        // (1 << 9) = 512 sets only bit 9, the layer given to the ball.
        S("ballLayerMask", (LayerMask)(1 << BallLayer));
        S("operationUI", operation);
        S("pinUisParent", pinUi);
        // Makes ten pin marks, PinUI1 to PinUI10, one for each pin.
        S("pinUis", Objs(pinUi, "PinUI", 10));
        S("stageNumberText", Line(header, "Stage"));
        S("headerPlayer1Text", Line(header, "Player1Name"));
        S("headerPlayer2Text", Line(header, "Player2Name"));
        S("headerRate1Text", Line(header, "Player1Rate"));
        S("headerRate2Text", Line(header, "Player2Rate"));
        // Each list holds two objects, such as Frame1_1 and Frame1_2. The header lists and the
        // result lists are separate objects.
        S("headerFrameList1", Objs(header, "Frame1_", 2).ToList());
        S("headerFrameList2", Objs(header, "Frame2_", 2).ToList());
        S("resultFrameList1", Objs(board, "Frame1_", 2).ToList());
        S("resultFrameList2", Objs(board, "Frame2_", 2).ToList());
        S("imageScoreList", Images(header, "ScoreImage", 2).ToList());
        S("imageResultScore1", Part<Image>(board, "ScoreImage1"));
        S("imageResultScore2", Part<Image>(board, "ScoreImage2"));
        // Each of the three result-score sprite lists gets two sprites of its own.
        foreach (var f in new[] { "spriteResultScoreList", "spriteResultScoreList1", "spriteResultScoreList2" }) S(f, Sprites(2).ToList());
        S("characterModelController1", characters[0]);
        S("characterModelController2", characters[1]);
        S("headerCharacterModelController1", headerCharacters[0]);
        S("headerCharacterModelController2", headerCharacters[1]);
        S("characterAnimationCamera", cameras[0]);
        S("characterAnimationCamera2", cameras[1]);
        S("cutinCameraParent", Build.Obj("CutinCameras", stage, false));
        S("onlineVsDialog", vs);
        S("onlineVsProfileUser", Profile("User"));
        S("onlineVsProfileEnemy", Profile("Enemy"));
        // Makes two 512×512 render textures with a 16-bit depth buffer, one per cut-in.
        S("cutinRenderTexture1", new RenderTexture(512, 512, 16));
        S("cutinRenderTexture2", new RenderTexture(512, 512, 16));
        S("networkTimerGaugeSprite", Sprites(2));
        S("networkTimerGaugeImage", Part<Image>(timer, "Gauge"));
        S("onlineTimeCountText", Line(timer, "Count"));
        var onePlayDialog = Build.Obj("TutorialOnePlayDialog", canvasRoot, false);
        // The one-play dialog's OK button only hides the dialog itself.
        Button(onePlayDialog, "CloseButton", "OK", () => onePlayDialog.SetActive(false));
        S("tutorialOnePlayDialog", onePlayDialog);
        // As with the effects, this goes from the message Text back to the inactive dialog object,
        // so GameController gets the dialog.
        S("networkWaitDialog", Label(Build.Obj("NetworkWaitDialog", canvasRoot, false), "Message", "対戦相手を待っています / Waiting for the opponent").transform.parent.gameObject);
        S("networkSuccessDialog", Label(Build.Obj("NetworkSuccessDialog", canvasRoot, false), "Message", "対戦相手が見つかりました / Opponent found").transform.parent.gameObject);
        var disconnectDialog = Build.Obj("NetworkDisconnectDialog", canvasRoot, false);
        S("networkDisconnectDialog", disconnectDialog);
        S("networkDisconnectText", Line(disconnectDialog, "Message"));
        // The disconnect dialog's button goes home through the same TitleButton handler as the
        // result screen.
        Button(disconnectDialog, "TitleButton", "ホーム / Home", gc.TitleButton);
        var retryDialog = Build.Obj("NetworkRetryDialog", canvasRoot, false);
        Button(retryDialog, "AnotherButton", "別の相手を探す / Find another opponent", gc.NetworkRetryAnother);
        S("networkRetryDialog", retryDialog);
        // The pause menu's resign button is also GameController's onlineTouryouButton.
        S("onlineTouryouButton", resignButton.gameObject);
        S("onlineEnemyPopUp", popUp);
        S("onlineRetryButtonAnimator", rematch);
        // The match and the result each get their own three greeting buttons, and both sets call
        // GreetingButton with indexes 0 to 2.
        S("greetingButtonParent", Greetings(uiGo, "Greeting"));
        S("greetingButtonParentResult", Greetings(panel.gameObject, "GreetingResult"));
        S("userGreetingText", Balloon(canvasRoot, "UserGreeting"));
        S("enemyGreetingGameText", Balloon(header, "EnemyGreeting"));
        S("enemyGreetingText", Balloon(panel.gameObject, "EnemyGreetingResult"));
        // The debug holder starts inactive, so its quality dropdown is hidden at first.
        var debug = Build.Obj("Debug", canvasRoot, false);
        S("debugParent", debug);
        var qualityDropdown = Build.Add<Dropdown>(Build.Obj("QualityDropdown", debug));
        // The chosen value is ignored, and QualityDropdownChange is called with no arguments.
        qualityDropdown.onValueChanged.AddListener(_ => gc.QualityDropdownChange());
        S("qualityDropdown", qualityDropdown);

        // Fill runs once per listed component, after all the explicit Set calls for it above.
        foreach (Component c in new Component[] { gc, player, ball, gauge, cameraMove, frameChenge, scoreManager, result, ballChange, tutorial, pinSetter, meshCheck })
            Build.Fill(c);
        Build.Activate();
    }

    /// <summary>The first-run tutorial: guide texts, the five steps' marks (ball mark on the lane, direction, power and
    /// curve cursors on the gauge), the retry dialog, name registration and skip.</summary>
    static void TutorialParts(TutorialManager t, GameController gc, GameObject ui, GameObject score, GameObject header, GameObject pinUi, Ball ball, Player player, GaugeMove gauge, GameObject lane)
    {
        // Everything the tutorial makes hangs under the TutorialManager's object, which GameScene
        // creates inactive.
        var root = t.gameObject;
        // Shorthand for Build.Set on the TutorialManager.
        void S(string field, object value) => Build.Set(t, field, value);
        // Every tutorial cursor gets an Animator whose only clip is "EF Cursor Start".
        Animator Cursor(string name, GameObject parent) => Anim(Build.Obj(name, parent), "EF Cursor Start");
        S("score", score);
        S("headerInformaint", header);
        S("pinCheck", pinUi);
        S("ball", ball);
        S("player", player);
        S("gaugeMove", gauge);
        // Transform.Find matches only direct children by name and returns null when none matches.
        // Renaming the gauge's Cursor, Arrow or Pivot would make these calls fail.
        S("rotationParcentCursor", gauge.transform.Find("Cursor").gameObject);
        S("rotationParcentArrow", gauge.transform.Find("Arrow").gameObject);
        // This field gets the Pivot's Transform, while the two above get GameObjects.
        S("rotationParentGauge", gauge.transform.Find("Pivot"));
        S("uiParent", ui);
        var parent = Build.Obj("TutorialParent", root);
        S("tutorialParent", parent);
        S("tutorialMatchingParent", Build.Obj("Matching", root, false));
        S("ballMoveCursor", Build.Obj("BallMoveCursor", parent));
        // The ball mark sits on the lane at the ball's height, y = 0.385, and 0.15 to the side. It
        // starts hidden.
        S("ballMovePosObje", At(Build.Obj("BallMoveMark", lane, false), 0.15f, 0.385f, 0).transform);
        var textBase = Build.Obj("TextBase", parent);
        S("textBase", textBase);
        S("tutorialTitleText", Line(textBase, "Title"));
        S("tutorialCountText", Line(textBase, "Count"));
        S("tutorialGuideText", Line(textBase, "Guide"));
        // The tap filter is a button that calls TutorialStartCheck.
        var filter = Button(parent, "StartFilter", "タップ / Tap", t.TutorialStartCheck);
        S("tutorialStartFilter", filter.gameObject);
        S("tapImage", Build.Obj("TapImage", parent));
        Button(parent, "SkipButton", "スキップ / Skip", t.TutorialSkip);
        S("fingerEndPosEf1", Build.Obj("FingerEnd1", root).AddComponent<RectTransform>());
        S("fingerEndPosEf2", Build.Obj("FingerEnd2", root).AddComponent<RectTransform>());
        S("gaugeHitImage", Part<Image>(parent, "GaugeHit"));
        var angle = Build.Obj("AngleFilter", parent, false);
        S("angleFilterParent", angle);
        S("efAngleCursor", Cursor("AngleCursor", angle));
        // The angle cursor's spot sits under the gauge at y = −4, the direction image's height,
        // moved 0.7 to the side.
        S("angleCursorPosObje", At(Build.Obj("AngleCursorPos", gauge.gameObject), 0.7f, -4, 10).transform);
        var power = Build.Obj("PowerFilter", parent, false);
        S("powerFilter", power);
        // The power cursor hangs under TutorialParent, not under PowerFilter, so hiding the filter
        // does not hide this cursor. The curve cursor is placed the same way.
        S("efPowerCursor", Cursor("PowerCursor", parent));
        var curve = Build.Obj("CurveFilter", parent, false);
        S("curveFilter", curve);
        S("efCurveCursor", Cursor("CurveCursor", parent));
        // The timing-miss panel starts hidden, and its button calls TimingMissRetryButton.
        var miss = Build.Obj("TimingMissRetry", parent, false);
        Button(miss, "RetryButton", "もう一度 / Retry", t.TimingMissRetryButton);
        S("timingMissRetry", miss);
        S("turnCheckDialog", Build.Obj("TurnCheckDialog", root, false));
        var again = Build.Obj("TutorialRetryDialog", root, false);
        // The retry dialog offers two ways out: start the tutorial again, or go on to name
        // registration.
        Button(again, "RetryButton", "もう一度 / Again", t.RetryTutorial);
        Button(again, "NextButton", "次へ / Next", t.NameRegistertionActive);
        S("tutorialReTryCheckDialog", again);
        var name = Build.Obj("RegisterNameDialog", root, false);
        // The name field sits under the inactive RegisterNameDialog, next to the Random and OK
        // buttons.
        S("registerInputField", Build.Add<InputField>(Build.Obj("NameInput", name)));
        Button(name, "RandomButton", "ランダム / Random", t.NameRandom);
        Button(name, "OkButton", "OK", t.NameRegistration);
        S("registerNameDialog", name);
    }
}
