using JALNEDOR;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Static flags outlive scene reloads, so they carry the mode chosen before this scene is
    /// loaded. isTutorial and isOnePersonPlay are cleared again by ResultAction and TitleButton, so
    /// a later scene does not inherit them.
    /// </summary>
    public static bool IsDebug;
    public static bool isTutorial;
    public static bool isOnePersonPlay;
    #region クラス変数やenum

    /// <summary>
    /// Set in Awake, so code that reads it gets the GameController of the scene that woke most
    /// recently.
    /// </summary>
    public static GameController Instance;

    public static int OnlineLocalVersion = 4;  // (ローカル版)

    /// <summary>
    /// Chosen before the scene loads. When true, Start takes the InitNetPlay path, and Initialize
    /// is deferred until the opponent's initial data arrives in BowlingInitDataGet.
    /// </summary>
    public static bool OnlineMode;
    public static bool BotStartFlg;

    /// <summary>
    /// OperationDefault and OperationFlick always set these two together, one true and the other
    /// false.
    /// </summary>
    public static bool GageThrow;
    public static bool FlickThrow = true;

    /// <summary>
    /// True only for a bot match. Tutorial and one-person play force it back to false even when
    /// BotStartFlg is set.
    /// </summary>
    bool isBOT;         // BOT対戦かどうか
    /// <summary>
    /// Null unless InitializeBot ran; EnemyParaSet then falls back to fixed default opponent stats,
    /// and the bot routines read its stretch and gap bounds.
    /// </summary>
    BotMst botMst;
    bool subCameraCheck;

    #endregion

    #region インスペクター

    /// <summary>
    /// Marker moved to the world position of the bot's simulated touch while it aims.
    /// </summary>
    [SerializeField] GameObject botTestPos;
    [SerializeField] Camera canvasCamera;
    [SerializeField] TutorialManager tutorialManager;
    [SerializeField] GameObject tutorialOnePlayDialog;

    // シーン中にあるインスタンス
    [SerializeField] Ball ball;
    [SerializeField] Player player;
    [SerializeField] ScoreManager scoreManager;

    [SerializeField] CanvasGroup uiParentCanvasGroup;
    [SerializeField] Result resultDialog;
    [SerializeField] BattleReward battleReward;

    [SerializeField] FrameChenge frameChenge;
    [SerializeField] Text scoreCheckText;

    [SerializeField] GameObject oilButton;
    [SerializeField] GameObject pauseDialog;
    [SerializeField] GameObject pauseButton;

    [SerializeField] BallChangeManager ballChangeDialog;
    [SerializeField] Renderer ballChangeModel1;
    [SerializeField] Renderer ballChangeModel2;

    [SerializeField] Button ballChangeButton1;
    [SerializeField] Button ballChangeButton2;

    [SerializeField] GameObject headerInformation;
    [SerializeField] GameObject player1Score;
    [SerializeField] GameObject player2Score;

    [SerializeField] CameraMove cameraMove;
    [SerializeField] MotionCamera hitCamera;
    /// <summary>
    /// Inactive template rack; PinIns clones it for every new rack and Initialize keeps the
    /// template hidden.
    /// </summary>
    [SerializeField] PinSetting pinSettingOriginal;
    [SerializeField] GameObject[] strikeEffects;

    [SerializeField] Light characterLight;

    // ピンセッターのアニメーション
    [SerializeField] Animator pinSetterAnimator;
    /// <summary>
    /// Pin-setter copies of the pins, matched to the live pins by index, so it must be at least as
    /// long as pins.
    /// </summary>
    [SerializeField] GameObject[] pinSetterPins;
    [SerializeField] GameObject pinSetFilter;

    /// <summary>
    /// Replaced by PinIns each time a fresh rack is built. It is null until the first rack exists,
    /// which is why Update checks it before stepping the pins.
    /// </summary>
    Pin[] pins;                         // 配置したピン
    PinSetting pinSettingClone;         // 配置したピン
    /// <summary>
    /// Pins knocked over so far in the current frame by the frame's owner, reset to 0 when the
    /// frame ends. The final frame can rebuild the rack, so this can reach 20 or 30 there, and
    /// checks use modulo 10 rather than equality with 10.
    /// </summary>
    int hitPinCount;                    // 今フレームで倒したピン数
    /// <summary>
    /// Holds a PointConfirm call that PointConfirmReceive queues when the confirmation arrives
    /// while the mirrored ball is still rolling; ReceiveSkip runs it later.
    /// </summary>
    Action throwGetAction;              // ボール投げた後のアクション
    /// <summary>
    /// Copy of the result routine's winner index (0 player 1, 1 player 2, 2 draw), read later by
    /// ResultCharacterAnimation.
    /// </summary>
    int finalResult;

    #endregion

    #region 品質関係

    [Header("Quality")]
    [SerializeField] MeshRenderer[] laneModels;         // レーン
    [SerializeField] Material[] laneMaterials;          // レーンのマテリアル
    [SerializeField] PIDI_PlanarReflection lanePlanarReflection;
    [SerializeField] Dropdown qualityDropdown;          // Debug用
    [SerializeField] CanvasGroup qualityChangeFilter;   // 品質変更中のフィルター

    #endregion

    #region プレイ関係

    /// <summary>
    /// Set when both players have finished or GameEndOnline ends the match. Once true, Update stops
    /// driving play, and flick input and debug throws return early.
    /// </summary>
    bool gameEnd;           // 勝負がついたかどうか
    /// <summary>
    /// Throws already made in the current frame, starting at 0. GamePrepare increments it after
    /// each throw and resets it to 0 when the frame ends.
    /// </summary>
    int throwCount;         // 投げた回数
    /// <summary>
    /// Number of frames each player has completed. When it reaches maxFrameNumber, that player's
    /// game is marked as over.
    /// </summary>
    int player1EndFrame;    // プレイヤー1の終わったフレーム数
    int player2EndFrame;    // プレイヤー2の終わったフレーム数
    bool player1GameEnd;    // プレイヤー1のゲームが終わったかどうか
    bool player2GameEnd;    // プレイヤー2のゲームが終わったかどうか
    /// <summary>
    /// Keeps Update from starting ThrowEndReset or ReceiveSkip more than once per throw while the
    /// ball keeps reporting GetGutter. GamePrepare clears it after the lane is reset.
    /// </summary>
    bool resetStart;        // 投球終わった後の処理がスタートしているかどうか
    /// <summary>
    /// Blocks ball dragging and a second Throw. Throw and ThrowEndReset set it; the end of
    /// GamePrepare and PinSetterAnimatorEnd clear it.
    /// </summary>
    bool throwMoveCheck;    // 投げる時の操作をできないフラグ
    bool firstPlayerIs1 = true;
    /// <summary>
    /// True while player 1 owns the current frame. It flips each frame in two-player games and
    /// decides which character, header and score side is active.
    /// </summary>
    bool frameIsPlayer1 = true;
    /// <summary>
    /// Counts Update calls, not seconds. Pin states are sent every tenth frame while the ball is
    /// among the pins.
    /// </summary>
    int pinSendTime;        // ピン情報を送る時間

    [SerializeField] LayerMask ballLayerMask;
    [SerializeField] GameObject operationUI;
    [SerializeField] GaugeMove gaugeMove;

    /// <summary>
    /// True while a pointer drag of the ball is in progress; a mouse-button release ends it through
    /// BallMoveEnd.
    /// </summary>
    bool ballMoveCheck;             // ボールの移動操作フラグ
    float operationSendTime;        // 操作情報を送る時間
    /// <summary>
    /// Code of the operation being streamed to the opponent: 0 flick, 1 drag start, 2 drag end, 3
    /// and 4 right-button start and end, 5 and 6 left-button start and end.
    /// </summary>
    int operationSendNumber;        // 送るタイミング見分ける番号
    bool operationSendCheck;        // 送信するかどうか

    bool isFlickThrow;      // フリックで投げてるかどうか
    /// <summary>
    /// Set when a throw begins and cleared when ThrowEndReset starts. While it is true, ball change
    /// and resignation are refused, and a received point confirmation is queued instead of applied.
    /// </summary>
    bool isAllThrow;        // 投げモーション開始フラグ。ゲーム開始か一番前のピンを倒したらfalseになる

    /// <summary>
    /// enemyTouchPos is the mirrored opponent touch that is actually fed to the Player. Update
    /// walks it from moveEnemyStartPos toward receiveEnemyPos in fixed steps.
    /// </summary>
    Vector2 enemyTouchPos = Vector2.zero;       // 相手のタッチ位置
    Vector2 receiveEnemyPos = Vector2.zero;     // 受信した相手のタッチ位置
    Vector2 moveEnemyStartPos = Vector2.zero;   // 相手のタッチ位置の移動開始地点

    [Space(10)]
    [SerializeField] GameObject pinUisParent;
    [SerializeField] GameObject[] pinUis;

    #endregion

    #region ユーザー情報

    [Header("--- UserInformation ---")]
    [SerializeField] Text stageNumberText;

    [SerializeField] Text headerPlayer1Text;
    [SerializeField] Text headerPlayer2Text;
    [SerializeField] Text headerRate1Text;
    [SerializeField] Text headerRate2Text;

    [SerializeField] List<GameObject> headerFrameList1;
    [SerializeField] List<GameObject> headerFrameList2;
    [SerializeField] List<GameObject> resultFrameList1;
    [SerializeField] List<GameObject> resultFrameList2;

    [SerializeField] List<Image> imageScoreList;
    [SerializeField] List<Sprite> spriteResultScoreList;

    [SerializeField] Image imageResultScore1;
    [SerializeField] List<Sprite> spriteResultScoreList1;

    [SerializeField] Image imageResultScore2;
    [SerializeField] List<Sprite> spriteResultScoreList2;

    float playTime;             // プレイした時間
    int stampCount;             // スタンプした回数

    int sendId;                 // Battle_Result -> ユーザーID
    int sendTrophy;             // Battle_Result -> ユーザー獲得トロフィー
    int sendTrophyEnemy;        // Battle_Result -> 相手獲得トロフィー
    int sendAllScore;           // Battle_Result -> ユーザースコア
    int sendAllScoreEnemy;      // Battle_Result -> 相手スコア
    int sendPlayTime;           // Battle_Result -> プレイ時間
    float sendMatchingWaitTime; // Battle_Result -> マッチングの時間
    int sendStampCount;         // Battle_Result -> スタンプ未使用回数

    #endregion

    #region デバッグ用

    [Header("Debug用")]
    [SerializeField] GameObject debugParent;
    [SerializeField] GameObject debugUI;
    [SerializeField] InputField timeInputField;

    #endregion

    // キャラクターアニメーション
    [Header("----- CharacterAnimation -----")]
    [SerializeField] CharacterModelController characterModelController1;
    [SerializeField] CharacterModelController characterModelController2;
    [SerializeField] CharacterModelController headerCharacterModelController1;
    [SerializeField] CharacterModelController headerCharacterModelController2;
    [SerializeField] MotionCamera characterAnimationCamera;
    [SerializeField] MotionCamera characterAnimationCamera2;
    [SerializeField] GameObject cutinCameraParent;
    [SerializeField] Camera resultCamera;

    [SerializeField] GameObject dummyOriginalPos1;
    [SerializeField] GameObject dummyOriginalPos2;
    [SerializeField] GameObject resultDummyCharacterDraw1;
    [SerializeField] GameObject resultDummyCharacterDraw2;
    [SerializeField] GameObject resultDummyOnePlay;

    /// <summary>
    /// Snapshot of dummyOriginalPos2 taken in InitCharacter; CharactorModelReset parks the idle
    /// character at this pose.
    /// </summary>
    Vector3 characterSubPosition;
    Vector3 characterSubRotation;

    #region オンライン対戦情報のフィールド

    [Header("----- OnlineGameWait -----")]
    // オンラインで対戦相手を待ってる間の情報
    [SerializeField] GameObject networkWaitDialog;   // 相手を待ってるダイアログ
    [SerializeField] GameObject networkSuccessDialog;// 対戦相手見つかったダイアログ

    bool disconnected;
    bool myDisconnect;
    bool enemyDisconnect;
    bool resultDisconnect;

    [SerializeField] GameObject onlineTouryouButton;

    bool networkReady;
    bool gameEndOnline;
    /// <summary>
    /// Set once the result routine has started NetworkResult. From then on the in-game network
    /// update returns early, and pending disconnect handlers wait.
    /// </summary>
    bool gameEndDialogShown;

    bool netPlay;               // 対戦中かどうか
    bool netWaiting;            // 対戦相手を待っているかどうか
    int networkNowTurn;         // 現在のターン
    bool netWorkFirstMoved;     // 相手か自分が投球したかどうか
    bool onlineTimeOutResult;   // タイムアウトによる決着かどうか
    bool isOnlineSave = true;   // 戦績を保存するかどうか

    [Header("----- OnlineGamePlay -----")]
    // オンラインで対戦してるゲームの情報
    [SerializeField] GameObject networkReadyFilter;
    [SerializeField] GameObject networkReadyFilterSub;
    [SerializeField] GameObject networkDisconnectDialog;
    [SerializeField] Text networkDisconnectText;
    [SerializeField] GameObject networkRetryDialog;

    bool networkResign;
    Action disconnectAction;

    [SerializeField] GameObject onlineVsDialog;
    [SerializeField] OnlineVsProfile onlineVsProfileUser;
    [SerializeField] OnlineVsProfile onlineVsProfileEnemy;

    string sendRoomId = string.Empty;
    string sendPlayId = string.Empty;
    string sendGenerateId = string.Empty;
    string sendGenerateEnemyId = string.Empty;
    /// <summary>
    /// Field separator for the otherData message. The receiver passes it through char.Parse, so it
    /// must stay a single character, and it must not appear inside any field.
    /// </summary>
    const string OnlineSplitChar = "@";
    /// <summary>
    /// Result code reported to GameHistory: 0 win, 1 loss, 2 draw. ResultActionRoutine sets it for
    /// two-player and bot games; one-person play keeps the default.
    /// </summary>
    int sendResult = 2;
    string sendScoreDetail = string.Empty;
    string sendEquipment = string.Empty;
    string sendEquipmentEnemy = string.Empty;
    /// <summary>
    /// Set by SetNetworkDisconnect. NetworkUpdate maps 0 to a local win and any other value except
    /// -1 to a local loss.
    /// </summary>
    int networkDisconnect = -1; // -1は切断ではない
    int _enemyplatform;
    [SerializeField] float timingEffectWaitTime = 1.5f;
    int greetingCount;
    [SerializeField] GameObject onlineSenteEffect;
    /// <summary>
    /// Greeting texts indexed by the greeting number that is sent and received.
    /// </summary>
    string[] greetingStringArray = new string[] { "テスト1", "テスト2", "テスト3" };
    [SerializeField] EnemyPopUp onlineEnemyPopUp;
    [SerializeField] Animator onlineRetryButtonAnimator;
    /// <summary>
    /// Seconds of unscaled time allowed before both sides report ready. NetworkInitialize raises it
    /// to 15 when ServerSave.OnlineMatchingRevUse is 1.
    /// </summary>
    float beforeTimeOutTimer = 10f;
    bool beforeTimeOutEnd;


    int netResult;
    bool resultEnd;

    [SerializeField] GameObject enemyTurnFilter;

    [SerializeField] GameObject cutinCamera1;
    [SerializeField] GameObject cutinCamera2;

    [SerializeField] RenderTexture cutinRenderTexture1;
    [SerializeField] RenderTexture cutinRenderTexture2;

    [Header("----- OnlineTimer -----")]
    [SerializeField] Sprite[] networkTimerGaugeSprite;
    [SerializeField] Image networkTimerGaugeImage;
    [SerializeField] GameObject networkTimerGaugeRotate;
    [SerializeField] GameObject networkTimerOpponentThinkingImage;
    [SerializeField] GameObject onlineEnemyIncreaseButton;
    [SerializeField] Text onlineTimeCountText;
    /// <summary>
    /// Seconds of extra time announced by the opponent; -1 means nothing is pending. The timer
    /// loops add it to the finish time once and then reset it to -1.
    /// </summary>
    [HideInInspector] public int enemyIncreaseTime = -1;

    /// <summary>
    /// Length of the current turn in seconds, used as the denominator of the gauge fill.
    /// InitNetTime resets it to bowlingTime, and the time buttons replace it with the new remaining
    /// time so the gauge shows full again.
    /// </summary>
    float limitTimeHandi = 30f;
    float bowlingTime = 30f;            // ネットワーク送信用

    /// <summary>
    /// Absolute Time.realtimeSinceStartup at which the current turn runs out, so the countdown is
    /// not affected by Time.timeScale.
    /// </summary>
    float netPlayFinishTime;            // ターンの終了時刻
    bool initNetworkTime;               // 時間の初期化が完了しているかどうか
    /// <summary>
    /// While true, the timer loop returns before checking time or updating the gauge.
    /// </summary>
    bool timerAnimating;                // アニメーションしているかどうか
    bool startAnimationEnd;             // カットイン終了したかどうか
    /// <summary>
    /// Turns in a row that ran out on the local side. Throw resets it when the local player
    /// actually throws; the third consecutive timeout resigns the match.
    /// </summary>
    int TimeUpCount;                    // 時間切れになった回数
    bool isTimerReady = false;          // 時間が動いてるかどうか
    bool cutinEnd = false;
    /// <summary>
    /// Turn number the timer was last reset for. Starting at -1 makes the first turn count differ,
    /// so InitNetTime runs for it.
    /// </summary>
    int nowSumTurn = -1;
    /// <summary>
    /// Whole second at which the warning tick last played, so the sound fires once per second
    /// during the last ten seconds.
    /// </summary>
    int timeLimitNearTime = 0;

    [Header("----- OnlineGreeting -----")]
    [SerializeField] GameObject greetingButtonParent;
    [SerializeField] GameObject greetingButtonParentResult;
    [SerializeField] GameObject greetingOpenButton;
    [SerializeField] Text userGreetingText;
    [SerializeField] Text enemyGreetingText;
    [SerializeField] Text enemyGreetingGameText;
    /// <summary>
    /// Index of a greeting received from the opponent; -1 means none. GreetingCheck shows it once
    /// and sets it back to -1.
    /// </summary>
    int enemyGreetingNumber = -1;

    #endregion

    #region アクセサ

    public bool GetGameEnd
    {
        get
        {
            return gameEnd;
        }
    }

    public bool FirstPlayerIs1
    {
        get
        {
            return firstPlayerIs1;
        }
        set
        {
            firstPlayerIs1 = value;
        }
    }

    public bool IsOnePlay { get; private set; }     // 一人プレイかどうかのフラグ

    /// <summary>
    /// The setter also restarts the send timer, so the first periodic send in Update comes 0.12
    /// seconds after the flag changes.
    /// </summary>
    public bool OperationSendCheck
    {
        get
        {
            return operationSendCheck;
        }
        set
        {
            operationSendCheck = value;
            operationSendTime = 0;
        }
    }

    #endregion

    private void Awake()
    {
        Instance = this;
        // Only one touch is reported, so every input path in this class reads a single pointer.
        Input.multiTouchEnabled = false;

        // 油のエリア
        OilArea.OilAreas = MstDatas.StageMsts[SaveData.StageSelect].oilArea;

        // Passing isInit true applies the saved quality immediately, without the fade filter.
        QualitySetting(QualityManager.NowQuality, true);

        if (isTutorial)
        {   // チュートリアルプレイだったら
            tutorialManager.gameObject.SetActive(true);
        }
        else
        {   // チュートリアルプレイじゃなかったら
            // The manager is destroyed outside the tutorial. Later checks compare it with null,
            // which Unity's overloaded equality reports as true for a destroyed object.
            Destroy(tutorialManager.gameObject);
        }

        // Hides the oil and pause buttons during the tutorial, and in one-person play until the
        // tutorial has been completed.
        if (isTutorial ||
            (isOnePersonPlay &&
            SaveData.TutorialEnd == 0))
        {
            oilButton.gameObject.SetActive(false);
            pauseButton.gameObject.SetActive(false);
        }
        // IsOnePlay keeps the mode for the rest of this scene, because the static isOnePersonPlay
        // is cleared when the result is shown.
        IsOnePlay = isOnePersonPlay;
    }

    void Start()
    {
        SoundManager.PlayBgm(SoundName.Bgm.BGM_game);

        // 対戦形式で条件分け
        if (OnlineMode)
        {   // オンラインで遊んでいたら
            isBOT = false;
            // Initialize is not called on this path; it runs later from BowlingInitDataGet once
            // the opponent's initial data has arrived.
            InitNetPlay();
        }
        else
        {   // BOT戦とワンプレイモードだったら

            if (BotStartFlg)
            {
                isBOT = true;
                // Bot matches continue the play-id counter from the save, so SendHistory builds
                // ids that differ between games.
                NetworkManagerCustom.PlayIdCount = SaveData.OnlinePlayIdCount;
            }

            if (isTutorial ||
                isOnePersonPlay)
            {   // チュートリアルだったら
                isBOT = false;
                // Forcing sente makes the local player player 1. player2GameEnd is preset so the
                // game ends as soon as player 1 finishes.
                NetworkManagerCustom.IsSente = true;
                player2GameEnd = true;
                if (isOnePersonPlay)
                {
                    networkTimerGaugeRotate.SetActive(false);
                    characterModelController2.gameObject.SetActive(false);
                    headerInformation.SetActive(false);
                    player2Score.SetActive(false);
                    player1Score.transform.localPosition = new Vector2(118f, 94f);
                    pinUisParent.transform.localPosition = new Vector2(-176f, 357f);

                    // Opponent record for one-person play, so later code that reads
                    // OnlineEnemyData, such as SendHistory, has an object to read.
                    NetworkManagerCustom.OnlineEnemyData = new OnlineDto(0, "Individual", "Individual", "ja", "0.0.1", 0, 0, 0, 0, 0);

                    if (SaveData.TutorialEnd == 0)
                    {
                        tutorialOnePlayDialog.SetActive(true);
                    }
                }
            }

            // The local player takes the player-1 side exactly when it is sente; IsNetworkMyTurn
            // compares this side with the frame owner.
            player.Player1 = IsNetworkSente;

            // BOT戦だったら
            if (isBOT)
            {
                // InitializeBot must run before NetworkGameStart, because the latter shows
                // OnlineEnemyData in the versus profiles. BotGameRoutine then drives the timer and
                // starts the bot's turns.
                InitializeBot();
                NetworkGameStart();
                StartCoroutine(BotGameRoutine());
            }
            // Offline play has no network cut-in handshake, so the cut-in is treated as finished
            // here.
            cutinEnd = true;
        }

        debugParent.SetActive(IsDebug);

        // Offline setup order is equipment ids, then opponent stats (botMst is null outside bot
        // play, giving default stats), then the local player's parameters. Initialize comes last
        // because it builds the characters and UI from them.
        if (!OnlineMode)
        {
            ItemIDSet();
            EnemyParaSet(botMst);
            PlayerParameter.ParameterSet(player.Player1);
            Initialize();
        }

        cameraMove.Initialize();

        QualityDropdownInit();
    }

    void Initialize()
    {
        if (OnlineMode)
        {
            // Online, Initialize is entered from BowlingInitDataGet, after the sente flag has been
            // settled.
            player.Player1 = IsNetworkSente;
        }

        // Every game starts with player 1's frame, whoever is sente.
        FirstPlayerIs1 = true;
        frameIsPlayer1 = FirstPlayerIs1;
        player.OperationIsPlayer1 = frameIsPlayer1;
        player.Initialize();
        frameChenge.FrameChengeAction(frameIsPlayer1);

        // maxFrameNumber is a field initializer, so it already holds 3 frames per player before
        // Awake runs.
        scoreManager.MaxRound = maxFrameNumber;
        scoreManager.Inialize();

        // The original rack stays inactive as the template that PinIns clones.
        pinSettingOriginal.gameObject.SetActive(false);

        // ピンセットを作る
        PinIns();

        // ボールに関するイニシャライズ
        ball.BallPrepare();
        ball.Initialize(this);

        // ターン表示
        frameChenge.TurnCheckChange(player.Player1);

        // ピンセッターのアニメーションを開始
        PinSetterAnimatorStart();

        if (OnlineMode || isBOT)
        {
            // The filter covers the controls whenever the frame belongs to the other side.
            enemyTurnFilter.gameObject.SetActive(!IsNetworkMyTurn);
        }

        UIInit();

        InitCharacter();
    }

    void FixedUpdate()
    {
        ball.BallFixedUpdate();
        // The gauge only advances while no flick throw is in progress. Throw sets isFlickThrow,
        // and the ball release callback clears it.
        if (!isFlickThrow)
        {
            gaugeMove.GaugeFixedUpdate();
        }
    }

    void LateUpdate()
    {
        cameraMove.Move();
    }

    void Update()
    {
        // 対戦形式で条件分け
        if (OnlineMode)
        {   // オンラインで遊んでいたら
            // Network handling runs before the gameEnd return, so results, retries and greetings
            // keep updating after the match ends.
            UpdateNetPlay();
        }

        // Play time keeps accumulating even after gameEnd. SendHistory reads it when the result is
        // produced.
        playTime += UnityEngine.Time.deltaTime;

        if (gameEnd)
        {
            return;
        }

        Vector2 touchPos = Input.mousePosition;

        // オンラインモードだったら
        if (OnlineMode || isBOT)
        {
            // 相手ターンだったら
            if (!IsNetworkMyTurn)
            {
                // Moves the mirrored touch by a tenth of the whole gap per frame and clamps it
                // into the box spanned by the start and the target, so it arrives in ten frames
                // and never overshoots. Example: start (0,0) and target (100,40) add (10,4) each
                // frame, and after ten frames the clamp holds it at (100,40).
                if (receiveEnemyPos != moveEnemyStartPos)
                {
                    Vector2 tempVector = (receiveEnemyPos - moveEnemyStartPos) * 0.1f;

                    // X座標が小さいのはどっちか
                    float xMinus = 0;
                    float xPlus = 0;

                    // y座標が小さいのはどっちか
                    float yMinus = 0;
                    float yPlus = 0;

                    if (receiveEnemyPos.x < moveEnemyStartPos.x)
                    {
                        xMinus = receiveEnemyPos.x;
                        xPlus = moveEnemyStartPos.x;
                    }
                    else
                    {
                        xMinus = moveEnemyStartPos.x;
                        xPlus = receiveEnemyPos.x;
                    }

                    if (receiveEnemyPos.y < moveEnemyStartPos.y)
                    {
                        yMinus = receiveEnemyPos.y;
                        yPlus = moveEnemyStartPos.y;
                    }
                    else
                    {
                        yMinus = moveEnemyStartPos.y;
                        yPlus = receiveEnemyPos.y;
                    }

                    enemyTouchPos += tempVector;
                    enemyTouchPos.x =
                        Mathf.Clamp(enemyTouchPos.x, xMinus, xPlus);
                    enemyTouchPos.y =
                        Mathf.Clamp(enemyTouchPos.y, yMinus, yPlus);
                }

                // On the opponent's turn the Player is driven by the mirrored touch instead of the
                // local mouse.
                touchPos = enemyTouchPos;
            }
        }

        // The second flag tells the Player that the bot is acting; the third tells it that the
        // local side owns the frame.
        player.PlayerUpdate(touchPos, isBOT && !IsNetworkMyTurn, IsNetworkMyTurn);
        ball.BallUpdate();

        if (pins != null)
        {
            for (int i = 0; i < pins.Length; i++)
            {
                pins[i].PinUpdate();
            }
        }

        // 操作を送るかどうか
        if (OnlineMode &&
            IsNetworkMyTurn &&
            OperationSendCheck)
        {
            // Streams the current touch every 0.12 seconds while an operation is in progress on
            // the local turn.
            operationSendTime += Time.deltaTime;
            if (operationSendTime >= 0.12f)
            {
                TapOperationSend(touchPos, operationSendNumber);
                operationSendTime = 0f;
            }
        }

        // ピンの情報を送る
        if (ball.GetPinHit &&
            IsNetworkMyTurn
            
            )
        {
            // Sends pin states every tenth frame while the ball is among the pins on the local
            // turn. The counter restarts whenever that stops.
            pinSendTime++;
            if (pinSendTime >= 10)
            {
                PinStatusSend();
                pinSendTime = 0;
            }
        }
        else
        {
            pinSendTime = 0;
        }

        // && binds tighter than ||, so this reads (local frame and online) or offline. Offline and
        // bot games therefore handle every throw end locally, while online only the thrower does.
        if (ball.GetGutter &&
            (frameIsPlayer1 == player.Player1 &&
            OnlineMode ||
            !OnlineMode))
        {
            // resetStart keeps the coroutine from starting again on later frames while GetGutter
            // stays true.
            if (!resetStart)
            {
                resetStart = true;
                StartCoroutine(ThrowEndReset(false));
            }
        }
        else if (ball.GetGutter &&
            !IsNetworkMyTurn &&
            !resetStart)
        {
            // On the receiving side the throw is not counted locally. ReceiveSkip waits and then
            // applies any point confirmation that has been queued.
            resetStart = true;
            StartCoroutine(ReceiveSkip());
        }

        if (!OnlineMode ||
            (OnlineMode &&
            IsNetworkMyTurn))
        {
            // Ball dragging is read only for a human on the local side: the bot never drags
            // through here, and online only the active player does.
            if (!isBOT || IsNetworkMyTurn)
            {
                MoveCheck(touchPos);
            }
        }

        // Runs every frame but acts only during the first tutorial play.
        QualityFirstJudgeUpdate();
    }

    #region フリック・スワイプ関係

    // フリック操作を始めた時の処理
    public void FlickThrowDown()
    {
        if (gameEnd)
        {
            return;
        }

        // A flick that is already in progress is not restarted.
        if (isFlickThrow)
        {
            return;
        }

        // 対戦形式で条件分け
        if (IsBallReady ||
            !OnlineMode)
        {   // ネットモード以外だったら//
            // Reached offline always, or online once the ball is ready for the current turn. The
            // bot calls this on its own turn, which is not the local turn, so the mirrored touch
            // is used.
            Vector2 touchPos = Input.mousePosition;
            if (OnlineMode || isBOT)
            {
                // 相手ターンだったら
                if (!IsNetworkMyTurn)
                {
                    touchPos = enemyTouchPos;
                }
            }

            player.FlickThrowDown(touchPos);

            // Sends operation code 0 at once and then, through OperationSendCheck, keeps streaming
            // the touch from Update.
            if (OnlineMode)
            {
                OperationSendCheck = true;
                operationSendNumber = 0;
                TapOperationSend(touchPos);
            }
            // The score frame stays hidden while aiming; GamePrepare shows it again.
            scoreManager.ScoreFrameActiveSet(false);
        }
    }

    /// <summary>
    /// フリック操作終わった時の処理
    /// </summary>
    public void FlickThrowUp()
    {
        if (gameEnd)
        {
            return;
        }

        player.FlickThrowUp();

        // A zero position with code 0 tells the receiver that the flick was released.
        if (OnlineMode)
        {
            OperationSendCheck = false;
            operationSendNumber = 0;
            TapOperationSend(Vector2.zero);
        }
    }

    public void FlickGageStart()
    {
        if (IsBallReady ||
            !OnlineMode)
        {   // ネットモード以外だったら
            // Shows the aiming arrow; the second argument tells it whether the local side owns the
            // turn.
            gaugeMove.ArrowActiveChange(true, IsNetworkMyTurn);
        }
    }

    public void FlickGageCancel()
    {
        gaugeMove.ArrowActiveChange(false, true);
    }

    public void FlickDetermine(float error)
    {
        if (IsBallReady ||
            !OnlineMode)
        {   // ネットモード以外だったら
            // The gauge error is subtracted from the lateral power before throwing, so a larger
            // error pushes the shot further from the aimed line.
            ball.XthrowPower -= error;
            Throw();

            if (OnlineMode)
            {
                OperationSendCheck = false;
                operationSendNumber = 0;
                TapOperationSend(Vector2.zero);
            }
        }
    }

    // フリック操作の始まりの場所合わせ
    public void ReceiveTouchStart()
    {
        // Snapping both the current and the start point stops Update from animating the mirrored
        // touch from its previous position.
        enemyTouchPos = receiveEnemyPos;
        moveEnemyStartPos = receiveEnemyPos;
    }

    // 操作ボタン用のメソッド
    #region オペレーターボタン用

    public void RightCurveButton()
    {
        player.RightCurve();
    }

    public void LeftCurveButton()
    {
        player.LeftCurve();
    }

    #endregion

    // 向きを変えた時の処理
    public void DirectionSliderChenge()
    {
        Vector2 touchPos = Input.mousePosition;
        if (OnlineMode || isBOT)
        {
            // 相手ターンだったら
            if (!IsNetworkMyTurn)
            {
                touchPos = enemyTouchPos;
            }
        }
        player.DirectionCheck(touchPos);
    }

    #endregion

    #region 操作

    // ボールの左右移動操作
    private void MoveCheck(Vector3 touchPos)
    {
        // Releasing the button ends a drag even if the pointer is now over UI, because this check
        // comes before the UI return.
        if (Input.GetMouseButtonUp(0))
        {
            if (ballMoveCheck)
            {
                BallMoveEnd();
            }
        }

        if (Input.touchCount > 0)
        {
            // A touch that begins over a UI element never starts a ball drag.
            if (UnityEngine.EventSystems.EventSystem.current.
                    IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }

        // A drag starts only if the ray from the press hits a collider in ballLayerMask and no
        // throw is in progress.
        if (Input.GetMouseButtonDown(0) &&
            !throwMoveCheck)
        {
            Ray ray =
                cameraMove.GetMainCamera.ScreenPointToRay(touchPos);
            RaycastHit hit = new RaycastHit();

            bool hitCheck = false;
            hitCheck =
                Physics.Raycast(ray, out hit, Mathf.Infinity, ballLayerMask);
            if (hitCheck)
            {
                Debug.Log("移動開始:");
                ballMoveCheck = true;
                player.BallMoveCheck(ballMoveCheck, touchPos);
                // Online, code 1 is sent at once, and the position then streams from Update.
                if (OnlineMode)
                {
                    OperationSendCheck = true;
                    operationSendNumber = 1;
                    TapOperationSend(touchPos, 1);
                }
            }
        }
    }

    // ボールの左右移動を終了した時の処理
    private void BallMoveEnd()
    {
        ballMoveCheck = false;
        player.BallMoveCheck(ballMoveCheck, Vector3.zero);
        // Code 2 with a zero position tells the receiver that the drag ended.
        if (OnlineMode)
        {
            OperationSendCheck = false;
            operationSendNumber = 2;
            TapOperationSend(Vector2.zero, 2);
        }
    }

    #region ボタン操作用

    public void RightMoveStart()
    {
        player.RightMoveStart();
        // Button moves send codes 3 to 6 with a zero position; only the code matters to the
        // receiver.
        ButtonBallMoveSend(3);
    }
    public void RightMoveEnd()
    {
        player.RightMoveEnd();
        // Ending a button move also clears any pointer drag state in the Player.
        ballMoveCheck = false;
        player.BallMoveCheck(ballMoveCheck, Vector3.zero);
        ButtonBallMoveSend(4);
    }

    public void LeftMoveStart()
    {
        player.LeftMoveStart();
        ButtonBallMoveSend(5);
    }

    public void LeftMoveEnd()
    {
        player.LeftMoveEnd();
        ballMoveCheck = false;
        player.BallMoveCheck(ballMoveCheck, Vector3.zero);
        ButtonBallMoveSend(6);
    }

    void ButtonBallMoveSend(int number)
    {
        if (OnlineMode)
        {
            operationSendNumber = number;
            TapOperationSend(Vector2.zero, number);
        }
    }

    #endregion

    // ボールを投げる時の処理
    public void Throw()
    {
        // Received throws also come through here. throwMoveCheck stops a second throw until
        // GamePrepare or the pin setter releases it.
        if (throwMoveCheck)
        {
            return;
        }

        if (IsNetworkMyTurn)
        {
            // Only a real throw on the local side clears the timeout streak.
            TimeUpCount = 0;
        }

        // ボールを投げる命令
        BallShootSend();

        // BallShootSend just above does nothing offline or on the opponent's turn, so a throw
        // replayed from BallShootReceive is not sent back. These flags lock the controls and the
        // gauge for the whole throw.
        throwMoveCheck = true;
        isFlickThrow = true;
        isAllThrow = true;
        gaugeMove.Throw();
        onlineTimeCountText.gameObject.SetActive(false);

        // The ball itself is released by the callback, which the animation routine runs once the
        // throw motion reaches its release point, after the default 1.5 second lead-in.
        StartCoroutine(CharacterGeneralAnimationRoutine(NowCharacterModelController, true,
            () =>
            {
                ball.Throw();
                isFlickThrow = false;
                gaugeMove.GaugeReset();
                FlickGageCancel();
            }, CharacterModelController.AnimationName.Throw));
    }

    /// <summary>
    /// ボールの投球終わった後の初期化とピンを数える力を数える処理
    /// </summary>
    /// <param name="isReceive"></param>
    /// <param name="pinCount"></param>
    /// <param name="isSkip"></param>
    /// <param name="animSkip"></param>
    public IEnumerator ThrowEndReset(bool isReceive, int pinCount = 0, bool isSkip = false, bool animSkip = false)
    {
        // Clearing the in-throw flag first means a point confirmation that arrives from now on is
        // applied directly.
        isAllThrow = false;
        throwMoveCheck = true;
        operationUI.SetActive(false);
        gaugeMove.GaugeReset();
        gaugeMove.BallModelReset();
        FlickGageCancel();

        // 受信じゃなかったら
        if (!isReceive)
        {
            // スキップしてなかったら
            if (!isSkip)
            {
                // 2秒待って落ちたピンの数を数える
                yield return new WaitForSeconds(2f * Time.timeScale);
                // WaitForSeconds counts scaled time, so waiting 2 × timeScale lasts about two real
                // seconds at any debug speed. This gives the pins time to fall before PinCheck
                // counts them.
                pinCount = PinCheck();
            }

            // Zero pins is sent as -1, which the receiver and StrikeCheck treat as a gutter.
            // Example: 0 pins goes out as "-1_…", 7 pins as "7_…".
            int pinCheck = pinCount;
            if (pinCheck == 0)
            {
                pinCheck = -1;
            }

            // Only the side that owns the frame confirms the count.
            if (player.Player1 == frameIsPlayer1)
            {
                PointConfirmSend(pinCheck);
            }
        }

        // ゲームの時間速度をデフォルトに戻す
        Time.timeScale = 1f;

        // Turns both 0 and -1 into -1 before scoring; positive counts pass through unchanged.
        if (pinCount == -1)
        {
            pinCount = 0;
        }

        if (pinCount == 0)
        {
            pinCount = -1;
        }

        StartCoroutine(GamePrepare(pinCount, animSkip));
    }

    /// <summary>
    /// ボールのフレーム制御やターン制御できる
    /// </summary>
    /// <returns>The prepare.</returns>
    public IEnumerator GamePrepare(int pinCount, bool isSkip)
    {
        // Negative (gutter) counts add nothing to the frame total, and 0 is then turned back into
        // -1 for ScoreCheck and StrikeCheck.
        if (pinCount < 0)
        {
            pinCount = 0;
        }

        hitPinCount += pinCount;

        if (pinCount == 0)
        {
            pinCount = -1;
        }

        // endFrameCount is the completed-frame count of the player who just threw, which is also
        // the index of the frame being played.
        int endFrameCount = player1EndFrame;
        if (!frameIsPlayer1)
        {
            endFrameCount = player2EndFrame;
        }

        // ゲームが終わってない場合スコアチェックする
        if (endFrameCount <= maxFrameNumber - 1)
        {
            // Scoring stops once that player has completed maxFrameNumber frames.
            scoreManager.ScoreCheck(frameIsPlayer1, endFrameCount, throwCount, pinCount);
        }

        // isSkip comes from animSkip and suppresses the strike check and the reaction animations.
        if (!isSkip)
        {
            // ストライクチェックをする
            hitCamera.gameObject.SetActive(false);
            hitCamera.TransformReset();
            // StrikeCheck sees hitPinCount already including this throw.
            StartCoroutine(StrikeCheck(endFrameCount, throwCount, pinCount));

            // Good plays when this throw knocked pins down and the frame total is a multiple of
            // 10, so the rack is cleared, and the other character claps. Bad plays when the frame
            // so far has no pins and this was not the first throw, for example 0 then 0.
            if (hitPinCount != 0 &&
                pinCount > 0 &&
                hitPinCount % 10 == 0)
            {
                OtherCharacterModelController.
                    MotionButton(CharacterModelController.AnimationName.Clap.ToString(), ModelInformation.FaceType.Smile);

                // Yielding on the inner coroutine makes the lane reset wait until the reaction
                // finishes.
                yield return StartCoroutine(
                    CharacterGeneralAnimationRoutine(NowCharacterModelController, true, null, CharacterModelController.AnimationName.Good));
            }
            else if (hitPinCount <= 0 &&
                throwCount != 0
                )
            {
                yield return StartCoroutine(
                    CharacterGeneralAnimationRoutine(NowCharacterModelController, true, null, CharacterModelController.AnimationName.Bad));
            }

            cameraMove.gameObject.SetActive(true);
        }

        // Both counters advance once per processed throw on each device. Online, IsBallReady and
        // the timer look up readiness by networkNowTurn, so the two sides stay in step only if
        // each processes every throw.
        botNowTurn++;
        BallReadySend();

        bool pinInsCheck = false;
        bool frameEnd = false;

        {   // 投げた回数の計算
            throwCount++;
            // Normal frames allow two throws and the final frame three.
            int maxFrameThrow = 2;

            // 現在、最終フレームだったら
            if (endFrameCount == maxFrameNumber - 1)
            {
                // 最大投球可能回数を3回にする
                maxFrameThrow = 3;
            }

            // A frame ends at the throw limit, on a strike in a normal frame, or in the final
            // frame after two throws that did not clear the rack. Example final frame: a strike
            // (10) then 7 leaves it open for a third throw, while 3 then 4 (7 in total) ends it
            // after two.
            if (throwCount == maxFrameThrow ||
                (hitPinCount >= 10 && maxFrameThrow == 2) ||
                (hitPinCount < 10 && throwCount == 2 && maxFrameThrow == 3))
            {
                throwCount = 0;
                pinInsCheck = true;
                frameEnd = true;
                // The completed frame is counted here, so the rest of this call uses the new
                // count.
                endFrameCount++;

                if (frameIsPlayer1)
                {
                    player1EndFrame = endFrameCount;
                }
                else
                {
                    player2EndFrame = endFrameCount;
                }

                hitPinCount = 0;
            }
        }

        // スコアフレームを表示させる
        scoreManager.
            ScoreFrameActiveSet(true);

        if (frameEnd)
        {
            // A player's game ends when the completed count reaches maxFrameNumber.
            if (frameEnd &&
                endFrameCount == maxFrameNumber)
            {
                if (frameIsPlayer1)
                {
                    player1GameEnd = true;
                }
                else
                {
                    player2GameEnd = true;
                }
            }

            // The turn passes to the other player each frame, except in tutorial and one-person
            // play, where player 1 keeps it.
            frameIsPlayer1 = !frameIsPlayer1;
            if (isTutorial || isOnePersonPlay)
            {
                frameIsPlayer1 = true;
            }

            // フレームを変える
            frameChenge.FrameChengeAction(frameIsPlayer1);

            frameChenge.TurnCheck(frameIsPlayer1 == player.Player1);

            if (OnlineMode || isBOT)
            {
                enemyTurnFilter.gameObject.SetActive(!IsNetworkMyTurn);
            }

            // Re-shades the header characters so the new frame owner is the one highlighted.
            headerCharacterModelController1.
                StencilModelShaderSet(PlayerParameter.Player1CharacterID, PlayerParameter.Player1HearColor, frameIsPlayer1);

            headerCharacterModelController2.
                StencilModelShaderSet(PlayerParameter.Player2CharacterID, PlayerParameter.Player2HearColor, !frameIsPlayer1);

            headerCharacterModelController1.SetLayerRecursively(headerCharacterModelController1.gameObject, 11);
            headerCharacterModelController2.SetLayerRecursively(headerCharacterModelController2.gameObject, 11);
        }

        // BOTの投球モーション
        if (isBOT && !IsNetworkMyTurn)
        {
            // Starts the bot's aim as soon as the turn becomes the bot's, unless both players have
            // finished.
            if (!(player1GameEnd && player2GameEnd))
            {
                StartCoroutine(BotOperationRoutine());
            }
        }

        // When both players have finished, the coroutine stops before reopening the controls, and
        // ResultAction takes over.
        if (player1GameEnd && player2GameEnd)
        {
            gameEnd = true;
            ResultAction();
            yield break;
        }

        if (frameEnd)
        {
            SoundManager.PlaySe(SoundName.Se.SE_turnchange);
        }

        gaugeMove.GaugeReset();

        operationUI.SetActive(true);

        // throwCount is 1 here exactly when one throw of the current frame has been made.
        ScoreDifferenceCheck(throwCount == 1);

        // 最終フレームだったら
        if (endFrameCount == maxFrameNumber - 1 &&
            hitPinCount % 10 == 0)
        {
            // A cleared rack in the final frame (frame total 10, 20 …) gets a fresh rack for the
            // bonus throw; a frame total of 0 also passes this modulo test.
            pinInsCheck = true;
        }

        player.OperationIsPlayer1 = frameIsPlayer1;

        // プレイヤーに関するイニシャライズ
        player.PlayerChange();

        // 新しいピン生成（10本全部倒れた場合)
        if (pinInsCheck)
        {
            // A fresh rack shows all pin icons again; otherwise the existing rack is reset through
            // PinReset, which is handed the icons.
            PinIns();

            for (int i = 0; i < pinUis.Length; i++)
            {
                pinUis[i].SetActive(true);
            }
        }
        else
        {
            pinSettingClone.PinReset(pinUis);
        }

        // ボールに関するイニシャライズ
        ball.BallPrepare();

        // 処理対戦フラグを元に戻す
        throwMoveCheck = false;

        // ボールの状態を元に戻す
        gaugeMove.BallModelReset();

        // フリック操作フラグを戻す
        FlickGageCancel();

        // キャラクターの初期化
        CharactorModelReset();

        // 投球した後の処理中だったらfalseにする
        resetStart = false;

        // チュートリアルだったら
        if (isTutorial &&
            tutorialManager != null)
        {
            tutorialManager.TutorialEndCheck();
        }

        // ピンセッターのアニメーションを開始
        PinSetterAnimatorStart();
    }

    private void PinSetterAnimatorStart()
    {
        // Copies each live pin's active state to the setter pin with the same index, so the setter
        // animation shows only the pins that are standing.
        for (int i = 0; i < pins.Length; i++)
        {
            pinSetterPins[i].gameObject.SetActive(pins[i].gameObject.activeSelf);
        }

        pinSetterAnimator.enabled = true;
        // Plays the setter clip from 85 percent of its length.
        pinSetterAnimator.Play("pinsetter", 0, 0.85f);
    }

    public void PinSetterPinUp()
    {
        // Hides the live rack while the setter's copies are shown.
        pinSettingClone.gameObject.SetActive(false);
    }

    public void PinSetterPinsOff()
    {
        // Hides the setter's copies and shows the live rack again, the reverse of PinSetterPinUp.
        for (int i = 0; i < pins.Length; i++)
        {
            pinSetterPins[i].gameObject.SetActive(false);
        }

        pinSettingClone.gameObject.SetActive(true);
    }

    public void PinSetterAnimatorEnd()
    {
        // Jumps the clip to its end before disabling the animator so it stays in the final pose.
        // Clearing throwMoveCheck reopens the controls.
        pinSetterAnimator.Play("pinsetter", 0, 1f);
        pinSetterAnimator.enabled = false;
        pinSetFilter.SetActive(false);
        throwMoveCheck = false;
    }

    // ストライクチェックする　ストライクだったらカットインを表示
    private IEnumerator StrikeCheck(int frameCount, int throwCount, int pinCount)
    {
        SoundName.Se seName = SoundName.Se.SE_getstrike;

        // ガーター
        if (pinCount == -1)
        {
            // A count of -1 means no pins fell on this throw.
            Debug.Log("ガーター");
            seName = SoundName.Se.SE_getgutter;
            SoundManager.PlaySe(seName);
            yield break;
        }

        // 倒れたピンが今フレームでピンの数と何か変なので
        // ストライクチェックしない
        if (hitPinCount == 0 ||
            hitPinCount % 10 != 0)
        {
            // A frame total of 0, or one that is not a multiple of 10, means the rack was not
            // cleared, so the strike streak is reset.
            scoreManager.
                StrikeCountReset(frameIsPlayer1);
            yield break;
        }

        // ストライクだったらカットインを出す
        switch (scoreManager.ScoreStatusCheck(frameIsPlayer1, frameCount, throwCount))
        {
            // スペア
            case 0:
                // ScoreStatusCheck picks the effect and the sound: 0 spare, 1 strike, 2 double,
                // anything else turkey, each using the strikeEffects slot of the same index
                // (turkey uses 3). CharacterGeneralAnimationRoutine hides the effects again when
                // its camera is put away.
                Debug.Log("スペア");
                strikeEffects[0].gameObject.SetActive(true);
                seName = SoundName.Se.SE_spare;
                break;

            // ストライク
            case 1:
                Debug.Log("ストライク");
                strikeEffects[1].gameObject.SetActive(true);
                seName = SoundName.Se.SE_getstrike;
                break;

            // ダブル
            case 2:
                Debug.Log("ダブル");
                strikeEffects[2].gameObject.SetActive(true);
                seName = SoundName.Se.SE_getdouble;
                break;

            // ターキー
            default:
                Debug.Log("ターキー");
                strikeEffects[3].gameObject.SetActive(true);
                seName = SoundName.Se.SE_getturkey;
                break;
        }

        SoundManager.PlaySe(seName);
    }

    // 受信しなくてもピンキャラクターがスキップしてくれる
    IEnumerator ReceiveSkip()
    {
        // Waits two scaled seconds after the mirrored ball finishes, then applies the confirmation
        // that PointConfirmReceive queued; if none was queued, nothing is done here.
        yield return new WaitForSeconds(2f);
        if (throwGetAction != null)
        {
            throwGetAction();
        }
    }

    #endregion

    #region スコア関係

    /// <summary>
    /// スコア計算後の今入ってる点数と相手との点差
    /// </summary>
    private void ScoreDifferenceCheck(bool secondThrow)
    {
        int endFrameCount = player1EndFrame;
        if (!frameIsPlayer1)
        {
            endFrameCount = player2EndFrame;
        }

        var score =
            scoreManager.ScoreDifferenceDecision(frameIsPlayer1, endFrameCount, secondThrow);

        // Shows the gap only when it is nonzero and within 10 either way: -7 shows "-7", while 0
        // or 15 clear the text.
        if (score != 0 &&
            Mathf.Abs(score) <= 10)
        {
            scoreCheckText.text = score.ToString();
        }
        else
        {
            scoreCheckText.text = string.Empty;
        }
    }

    #endregion

    #region 全体に影響あるメソッド

    /// <summary>
    /// ボーリングのゲームを再スタートさせる
    /// </summary>
    public void SceneReset()
    {
        // Time.timeScale is global and survives a scene load, so it is restored before reloading.
        DefaultTimeScaleSet();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// ゲーム終わったらResultのダイアログ表示
    /// </summary>
    /// <param name="result"></param>
    /// <param name="isResign">投了してたら</param>
    /// <param name="isDisconnect">対戦相手切断してたらtrue</param>
    private void ResultAction(int result = 0, bool isResign = false, bool isDisconnect = false)
    {
        SoundManager.PlayBgm(SoundName.Bgm.BGM_result);

        pauseDialog.gameObject.SetActive(false);
        // StartCoroutine runs the routine at once up to its first yield, in the fade loop. So
        // sendResult and the rewards are settled before SendHistory below reads them, and the
        // checks before the fade still see isOnePersonPlay as set.
        StartCoroutine(
            ResultActionRoutine(result, isResign, isDisconnect));

        // 通信対戦だったら
        SendHistory();


        // A first one-person game played before the tutorial is complete moves the tutorial
        // counter to 7 and leaves tutorial mode.
        if (
            isOnePersonPlay &&
            SaveData.TutorialPlayNumber <= 6 &&
            SaveData.TutorialEnd == 0)
        {
            SaveData.TutorialPlayNumber = 7;
            isTutorial = false;
        }

        // Cleared last, after SendHistory has used it to pick the one-person ids.
        if (isOnePersonPlay)
        {
            isOnePersonPlay = false;
        }
    }

    private IEnumerator ResultActionRoutine(int result, bool isResign, bool isDisconnect)
    {
        // プレイヤー1のframeIsPlayer1がtrue
        // プレイヤー2のframeIsPlayer1がfalse
        int resultNumber = 0;   // どっちの勝ちか(0:プレイヤー1 1:相手側 2:引き分け)
        bool isPlayer1 = player.Player1;
        bool winCheck = false;

        // A resignation or disconnect gives the result relative to the local player (0 local win,
        // 1 local loss), which is converted to the player-1/player-2 index. Example: the local
        // player is player 2 and resigns (result 1), so resultNumber becomes 0 and player 1 wins.
        // Any other result leaves resultNumber at 0 with winCheck false.
        if (isResign || isDisconnect)
        {   // 投了、切断だったらどっちの勝ちか決める
            if (result == 0)
            {   // 自分が勝ち
                if (isPlayer1)
                {   // player1だったら
                    resultNumber = 0;
                }
                else
                {   // player2だったら
                    resultNumber = 1;
                }
                winCheck = true;
            }
            else if (result == 1)
            {   // 自分が負け
                if (isPlayer1)
                {   // player1だったら
                    resultNumber = 1;
                }
                else
                {// player2だったら
                    resultNumber = 0;
                }
            }

        }
        else
        {
            // A normal finish asks the score manager, which returns 0, 1 or 2 in the same
            // numbering.
            resultNumber =
                scoreManager.WinPlayerCheck();

            if (
                (isPlayer1 && resultNumber == 0) ||
                (!isPlayer1 && resultNumber == 1)
                )
            {
                winCheck = true;
            }
        }

        finalResult = resultNumber;

        // フレームを見えなくさせる
        frameChenge.GameEnd();

        // The local player's total feeds the high score, the average and the perfect-game records.
        int myScore = 0;
        if (player.Player1)
        {
            myScore = scoreManager.AllScorePlayer1();
        }
        else
        {
            myScore = scoreManager.AllScorePlayer2();
        }
        // ゲーム終わったらセーブデータを更新
        PlayDataUpdate(myScore);

        // コインレートの増減計算
        int plusPlusCoin = 0;
        int plusRate = 0;

        int boxId = 0;

        // Outside one-person play, a win pays twice the bet and adds the stage's getRate. Any
        // other outcome, draws included, subtracts loseRate, because only winCheck is tested.
        if (!isOnePersonPlay)
        {
            plusPlusCoin =
                winCheck ? BattleReward.BetCoin * 2 : 0;
            plusRate =
                winCheck ? MstDatas.StageMsts[SaveData.StageSelect].getRate : -MstDatas.StageMsts[SaveData.StageSelect].loseRate;

            // 宝箱IDを決める(勝っただけ)
            if (winCheck)
            {
                // Only a win draws a treasure box id; sendResult for SendHistory is set in the
                // same branches.
                battleReward.GetWinBattleReward(
                    out boxId);
                sendResult = 0;
            }
            else if (resultNumber != 2)
            {
                battleReward.LoseBattleReward();
                sendResult = 1;
            }
            else
            {
                battleReward.DrawBattleReward();
                sendResult = 2;
            }

        }
        else
        {
            // One-person play has no coins or rate; OnePlayerResult may grant the tutorial box
            // instead.
            OnePlayerResult();
        }

        characterModelController1.MotionReset();
        characterModelController2.MotionReset();

        characterLight.transform.localEulerAngles = new Vector3(40f, 0f, 50f);

        // The characters are moved onto the result dummy objects; in one-person play only player 1
        // is moved.
        resultCamera.gameObject.SetActive(true);
        if (IsOnePlay)
        {
            // 移動してほしくないものは渡さないでおく
            ChangeTransformValueOnly(characterModelController1.gameObject, resultDummyOnePlay);
        }
        else if (resultNumber == 0)
        {
            ChangeTransformValueOnly(characterModelController1.gameObject, resultDummyCharacterDraw1);
            ChangeTransformValueOnly(characterModelController2.gameObject, resultDummyCharacterDraw2);
        }
        else if (resultNumber == 1)
        {
            ChangeTransformValueOnly(characterModelController2.gameObject, resultDummyCharacterDraw2);
            ChangeTransformValueOnly(characterModelController1.gameObject, resultDummyCharacterDraw1);
        }
        else
        {
            ChangeTransformValueOnly(characterModelController1.gameObject, resultDummyCharacterDraw1);
            ChangeTransformValueOnly(characterModelController2.gameObject, resultDummyCharacterDraw2);
        }
        ballChangeModel1.gameObject.SetActive(false);
        ballChangeModel2.gameObject.SetActive(false);
        gaugeMove.GetBallRigid.gameObject.SetActive(false);
        headerCharacterModelController1.transform.parent.gameObject.SetActive(false);
        headerCharacterModelController2.transform.parent.gameObject.SetActive(false);

        // Fades the game UI out at two alpha per unscaled second, about half a second from full,
        // before the result dialog appears.
        while (uiParentCanvasGroup.alpha > 0f)
        {
            uiParentCanvasGroup.alpha -= Time.unscaledDeltaTime * 2f;
            yield return null;
        }
        // スコア用のテキストを生成
        scoreManager.ResultTextIns();

        // ゲームクリアっぽい演出出してResultのダイアログを表示
        resultDialog.ResultActive(isPlayer1, resultNumber, plusPlusCoin, plusRate, boxId, scoreManager);

        // 対戦形式で条件分け
        if (OnlineMode || isBOT || isOnePersonPlay)
        {   // 通信対戦かBOT戦だったら
            // gameEndDialogShown makes NetworkResult start at most once. netResult uses 0 win, 1
            // loss and 2 draw, seen from the local side.
            if (!gameEndDialogShown)
            {
                gameEndDialogShown = true;
                int netResult = 0;
                if (!winCheck)
                {
                    netResult = 1;
                }

                if (resultNumber == 2)
                {
                    netResult = 2;
                }

                StartCoroutine(NetworkResult(netResult));
            }
        }

        networkReadyFilter.gameObject.SetActive(false);
        pauseDialog.gameObject.SetActive(false);
        ballChangeDialog.gameObject.SetActive(false);
    }

    // リザルト表示した後のキャラクターのアニメーション
    public void ResultCharacterAnimation()
    {
        // finalResult decides who plays Win and who plays Lose, and a draw makes both clap.
        // useCamera is false, so the result camera stays in place.
        if (finalResult == 0)
        {
            StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController1, false, null, CharacterModelController.AnimationName.Win));
            StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController2, false, null, CharacterModelController.AnimationName.Lose));
        }
        else if (finalResult == 1)
        {
            StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController2, false, null, CharacterModelController.AnimationName.Win));
            StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController1, false, null, CharacterModelController.AnimationName.Lose));
        }
        else
        {
            StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController1, false, null, CharacterModelController.AnimationName.Clap));
            StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController2, false, null, CharacterModelController.AnimationName.Clap));
        }
    }

    private void OnePlayerResult()
    {
        // Only before the tutorial is complete: slot 0 of a fresh four-slot box list gets the
        // first box master entry whose bt is -1 (0 if there is none), and its open time is set to
        // now.
        if (SaveData.TutorialEnd == 0)
        {
            BoxManager.BoxIDs = new int[4];

            int tutorialBoxID = 0;

            var boxList = MstDatas.BoxMstList;
            for (int i = 0; i < boxList.Count; i++)
            {
                if (boxList[i].bt == -1)
                {
                    tutorialBoxID = boxList[i].i;
                    break;
                }
            }

            BoxManager.BoxIDs[0] = tutorialBoxID;
            BoxManager.boxOpenTypes = new int[4];
            BoxManager.BoxOpenTime = DateTime.Now.ToString();
            battleReward.UpdateBoxNonChengeTime();
        }
    }

    /// <summary>
    /// ゲーム終わったら情報を更新
    /// </summary>
    /// <param name="score"></param>
    private void PlayDataUpdate(int score)
    {
        // ハイスコア更新
        if (SaveData.HighScore < score)
        {
            SaveData.HighScore = score;
        }

        // アベレージスコアの更新
        int averageScoreNum = SaveData.ScoreAverageNumber;
        SaveData.ScoreAverageRecord(averageScoreNum, score);
        averageScoreNum++;
        if (averageScoreNum >= 10)
        {
            averageScoreNum = 0;
        }
        SaveData.ScoreAverageNumber = averageScoreNum;

        // 「パーフェクトゲーム(300点)出したか押下状策の更新
        if (scoreManager.MaxRound * 30 == score)
        {
            // A perfect game is 30 points per frame, which is 90 with three frames.
            SaveData.PerfectGameCount++;
        }
    }

    /// <summary>
    /// 戦績送信
    /// </summary>
    private void SendHistory()
    {
        // Only online, bot and one-person games are recorded.
        if (!OnlineMode && !isBOT && !isOnePersonPlay)
        {
            return;
        }

        sendGenerateId = SaveData.GenerateId;
        sendGenerateEnemyId = NetworkManagerCustom.OnlineEnemyData.generate_id;
        // The stage is sent 1-based, and frameNumber is 0 for the sente player and 1 otherwise.
        int stageSelect = SaveData.StageSelect + 1;
        int frameNumber = IsNetworkSente ? 0 : 1;
        sendRoomId = NetworkManagerCustom.FinalRoomName;
        sendPlayId = NetworkManagerCustom.HostGenerateId + "_" + NetworkManagerCustom.EnemyPlayCount + "_" + NetworkManagerCustom.PlayIdCount;
        sendTrophy = SaveData.AllRate;
        sendTrophyEnemy = NetworkManagerCustom.OnlineEnemyData.rate;
        int score1 = scoreManager.AllScorePlayer1();
        int score2 = scoreManager.AllScorePlayer2();
        // Scores are reordered so that sendAllScore is always the local player's.
        if (player.Player1)
        {
            sendAllScore = score1;
            sendAllScoreEnemy = score2;
        }
        else
        {
            sendAllScore = score2;
            sendAllScoreEnemy = score1;
        }

        sendScoreDetail = scoreManager.GetScoreDetail(player.Player1);
        sendPlayTime = (int)playTime;
        sendStampCount = stampCount;
        sendEquipment = PlayerParameter.HistoryIDGetPlayer();
        sendEquipmentEnemy = PlayerParameter.HistoryIDGetEnemy();

        string frameSendScore = scoreManager.SendFrameScores();

        int gameType = 0;
        // Bot and one-person games replace the room and play ids with ids built from the local
        // generate id and the play counter, zero the opponent trophy, and set gameType to 1 or 2;
        // online games keep gameType 0.
        if (isBOT)
        {
            sendRoomId = SaveData.GenerateId + "_" + "bot" + "_" + NetworkManagerCustom.PlayIdCount;
            sendPlayId = SaveData.GenerateId + "_" + "bot" + "_" + "0" + "_" + NetworkManagerCustom.PlayIdCount;
            sendGenerateEnemyId = botMst.id.ToString();
            sendTrophyEnemy = 0;
            gameType = 1;
        }
        else if (isOnePersonPlay)
        {
            sendRoomId = SaveData.GenerateId + "_" + "Individual" + "_" + NetworkManagerCustom.PlayIdCount;
            sendPlayId = SaveData.GenerateId + "_" + "Individual" + "_" + "0" + "_" + NetworkManagerCustom.PlayIdCount;
            sendGenerateEnemyId = "0";
            sendTrophyEnemy = 0;
            gameType = 2;
        }

        GameHistory.InsertBattleResult(
            sendRoomId,
            sendPlayId,
            sendGenerateEnemyId,
            stageSelect,
            frameNumber,
            sendTrophy,
            sendTrophyEnemy,
            sendResult,
            sendAllScore,
            sendAllScoreEnemy,
            sendScoreDetail,
            sendPlayTime,
            (int)NetworkManagerCustom.WaitingTime,
            sendStampCount,
            sendEquipment,
            sendEquipmentEnemy,
            gameType);
    }

    /// <summary>
    /// ボールを投げた後の倒れたピンの数を取得
    /// </summary>
    /// <returns>The check.</returns>
    private int PinCheck()
    {
        // Counts the pins flagged Drop and marks every pin through PinNonJudge during the same
        // scan.
        int hitCount = 0;
        for (int i = 0; i < pins.Length; i++)
        {
            if (pins[i].Drop)
            {
                hitCount++;
            }
            pinSettingClone.PinNonJudge(i);
        }

        return hitCount;
    }

    /// <summary>
    /// ピンを生成しリストアップ
    /// </summary>
    private void PinIns()
    {
        // The previous rack is destroyed; Unity removes it at the end of the frame, but pins
        // already refers to the new rack below.
        if (pinSettingClone != null)
        {
            Destroy(pinSettingClone.gameObject);
        }

        // The clone of the inactive template is activated, laid out by PinSet, and moved onto the
        // template's position.
        PinSetting pinSet = Instantiate(pinSettingOriginal);
        pinSet.gameObject.SetActive(true);
        pinSet.PinSet();
        pinSet.transform.position = pinSettingOriginal.transform.position;
        pinSettingClone = pinSet;

        // Pinを取得
        pins = pinSet.GetPins;
    }

    /// <summary>
    /// ピンを受信した側の開始地点を合わせる
    /// </summary>
    public void PinReceiveMoveStart()
    {
        if (pinSettingClone != null)
        {
            pinSettingClone.PinReceiveMoveStart();
        }
    }

    /// <summary>
    /// ピンのHitCountチェック
    /// </summary>
    public void PinHitCount()
    {
        pinSettingClone.HitCountCheck();
    }

    // ボールのモデル変更
    public void BallChangeModels()
    {
        // Updates both preview ball materials from the stored ball ids, which are first mapped to
        // master indexes.
        ModelInformation.BallMaterialChange(ballChangeModel1,
          MstDatas.IdToMstNumber(PlayerParameter.Player1BallID, ItemType.Ball));

        ModelInformation.BallMaterialChange(ballChangeModel2,
          MstDatas.IdToMstNumber(PlayerParameter.Player2BallID, ItemType.Ball));

        gaugeMove.GaugeBallChange(IsNetworkMyTurn);
    }

    // ボールチェンジダイアログ表示
    public void BallChangeDialogButton()
    {
        // The ball cannot be changed once a throw has started.
        if (isAllThrow)
        {
            return;
        }

        ballChangeDialog.ActiveOn();
        SoundManager.PlaySe(SoundName.Se.SE_bt);
    }

    // ボールのモデル変更用メソッド
    public void BallChange(int ballId)
    {
        // ballId is 1-based, so the material index is ballId - 1. The new ball is applied to the
        // local side, the player parameters are refreshed, and online the choice is sent to the
        // opponent.
        ModelInformation.BallMaterialChange(ball.BallModel,
           ballId - 1);

        PlayerParameter.BallSelectChenge(player.Player1, ballId);
        player.PlayerParaSet();
        player.PlayerChange();

        BallChangeSend();
        NowCharacterModelController.BallSet(true, player.Player1);
        BallChangeModels();
    }

    #region キャラクター・BOTのステータス関係

    // アイテムのIDセットする
    private void ItemIDSet()
    {
        EquipSet.CharactorSetInitialize();

        // 操作してるプレイヤーのアイテムのIDセットする
        EquipSet.AllItemSet();
    }

    // 対戦相手のステータス
    private void EnemyParaSet(BotMst botMst)
    {
        // Default opponent stats, equipment and ball, used when there is no bot master record.
        float[] status = new float[] { 15, 10, 2, 15 };
        int[] equipment = PlayerParameter.Player2CharacterID;
        int ballId = 3;
        int hairColor = 0;

        if (botMst != null)
        {
            status = new float[] {
                botMst.power, botMst.curve, botMst.control, botMst.imagination
            };

            // The bot's sub ids are mapped to item ids in the order head, face, body, glove,
            // accessory, shoes, and written to Player2CharacterID.
            PlayerParameter.Player2CharacterID =
                new int[]{
                    MstDatas.SubIdToId(botMst.hairID, ItemType.Head),
                    MstDatas.SubIdToId(botMst.faceID, ItemType.Face),
                    MstDatas.SubIdToId(botMst.clothingID, ItemType.Body),
                    MstDatas.SubIdToId(botMst.gloveID, ItemType.Glove),
                    MstDatas.SubIdToId(botMst.accessoryID, ItemType.Accessory),
                    MstDatas.SubIdToId(botMst.shoesID, ItemType.Shoes),
            };

            equipment = PlayerParameter.Player2CharacterID;
            ballId = botMst.ballID;
            // The bot's hair colour id is 1-based.
            hairColor = botMst.hairColorID - 1;
        }

        PlayerParameter.EnemyStatusChange(status, equipment, ballId, hairColor);
    }

    #endregion

    #region 操作変更

    public void OperationDefault()
    {
        GageThrow = true;
        FlickThrow = false;
    }

    public void OperationFlick()
    {
        GageThrow = false;
        FlickThrow = true;
    }

    #endregion

    // ゲージ投げを無効
    public void NonGageThorw()
    {
        // Returns the player to the horizontal centre of the screen, then throws without a gauge
        // step.
        player.ThrowCancelDirect(PlayerResetPosGet());
        Throw();
    }

    /// <summary>
    /// Rigidbody設定追加
    /// </summary>
    public void PinRigidCheck()
    {
        StartCoroutine(PinRigidAddAction());
    }

    private IEnumerator PinRigidAddAction()
    {
        // Forces every pin down: each is marked Drop, given gravity, made non-kinematic, then
        // pushed forward with a random sideways speed between -1 and 1.
        for (int i = 0; i < pins.Length; i++)
        {
            pins[i].Drop = true;
            pins[i].GetComponent<Rigidbody>().useGravity = true;
            pins[i].GetComponent<Rigidbody>().isKinematic = false;

            float randomXVelocity = UnityEngine.Random.Range(-1f, 1f);
            // Pauses 0.05 seconds at every third pin except the last, so the pins go over in
            // batches; with ten pins the pauses come before pins 0, 3 and 6 are pushed.
            if (i % 3 == 0 && i != pins.Length - 1)
            {
                yield return new WaitForSeconds(0.05f);
            }
            pins[i].GetComponent<Rigidbody>().velocity = new Vector3(randomXVelocity, 0f, 1f);

            // Picks one of two crash sounds with equal chance; Range with ints excludes the upper
            // bound.
            int range = UnityEngine.Random.Range(0, 2);
            if (range == 0)
            {
                SoundManager.PlaySe(SoundName.Se.SE_crashpin_low);
            }
            else
            {
                SoundManager.PlaySe(SoundName.Se.SE_crashpin);
            }
        }
    }

    #region デバッグ用

    /// <summary>
    /// デバッグ用: UIの表示させるActiveの切り替え
    /// </summary>
    public void DebugActiveChenge()
    {
        debugUI.SetActive(!debugUI.activeSelf);
    }

    /// <summary>
    /// デバッグ用: 強制ストライク
    /// </summary>
    public void ForcedStrike()
    {
        if (!IsDebug)
        {
            return;
        }

        // 対戦モードかつ自分の番じゃなかったら入らないように
        if (OnlineMode && !IsNetworkMyTurn)
        {
            return;
        }

        if (gameEnd)
        {
            return;
        }

        // isSkip skips the two-second wait and PinCheck, so 10 is scored as the pin count;
        // animSkip also skips the reactions.
        StartCoroutine(ThrowEndReset(false, 10, true, true)); // ストライクなので10本倒れる

        scoreManager.ScoreFrameActiveSet(true);
    }

    /// <summary>
    /// デバッグ用: 強制ガーター
    /// </summary>
    public void ForcedGutter(bool animSkip = false)
    {
        // The player is recentred before the turn checks, so this happens even when the call then
        // returns early.
        player.ThrowCancelDirect(PlayerResetPosGet());

        // 対戦モードかつ自分の番じゃなかったら入らないように
        if (OnlineMode && !IsNetworkMyTurn)
        {
            return;
        }

        if (gameEnd)
        {
            return;
        }

        // A count of 0 becomes -1 in ThrowEndReset and is scored as a gutter. The timers also use
        // this to use up a turn that ran out.
        StartCoroutine(ThrowEndReset(false, 0, true, animSkip));

        scoreManager.ScoreFrameActiveSet(true);
        onlineTimeCountText.gameObject.SetActive(false);
    }

    /// <summary>
    /// プレイヤーのリセット位置を取得
    /// </summary>
    Vector3 PlayerResetPosGet()
    {
        Vector2 touchPos =
            Vector3.zero;

        // Horizontal centre of the screen at y 0.
        touchPos.x = Screen.width / 2f;

        return touchPos;
    }

    /// <summary>
    /// デバッグ用: ゲーム速度変更(0~100)
    /// </summary>
    public void TimeScaleChange()
    {
        if (timeInputField == null)
        {
            return;
        }

        string val = timeInputField.text;
        float setVal = 0f;

        // Text that does not parse leaves the speed unchanged, and values above 100 are capped at
        // 100.
        bool isFloat = float.TryParse(val, out setVal);
        if (isFloat)
        {
            if (setVal > 100f)
            {
                setVal = 100f;
            }

            Time.timeScale = setVal;
        }
    }

    /// <summary>
    /// デバッグ用: ゲーム速度をデフォルトに戻す
    /// </summary>
    public void DefaultTimeScaleSet()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// デバッグ用: ゲームデバッグ設定を終了する
    /// </summary>
    public void DebugOff()
    {
        debugParent.SetActive(false);
    }

    /// <summary>
    /// デバッグ用: ゲームデバッグ設定出来なくさせる
    /// </summary>
    public void DebugModeEnd()
    {
        IsDebug = false;
        DebugOff();
    }

    #endregion

    // タイトルボタン
    public void TitleButton()
    {
        // Disconnects first, then restores the time scale and clears the mode flags before leaving
        // for Home, going through the interstitial ad when one exists.
        ResultDisconnectButton();

        DefaultTimeScaleSet();
        if (isTutorial)
        {
            isTutorial = false;
        }

        if (isOnePersonPlay)
        {
            isOnePersonPlay = false;
        }

        if (AdInterstitial.Instance != null)
        {
            AdInterstitial.Instance.Show(() =>
             {
                 SceneChange.FadeInOut(SceneName.Home);
             });
        }
        else
        {
            SceneChange.FadeInOut(SceneName.Home);
        }
    }

    #endregion

    #region キャラクターのアニメーション関係

    CharacterModelController NowCharacterModelController
    {
        get
        {
            // The character of the player who owns the current frame.
            CharacterModelController nowCharacterModelController = characterModelController1;
            if (!frameIsPlayer1)
            {
                nowCharacterModelController = characterModelController2;
            }

            return nowCharacterModelController;
        }
    }

    CharacterModelController OtherCharacterModelController
    {
        get
        {
            return NowCharacterModelController == characterModelController1 ? characterModelController2 : characterModelController1;
        }
    }

    CharacterModelController NowHeaderCharacterModelController { get; set; }

    private void InitCharacter()
    {
        // Captures the standby pose before any animation moves the characters.
        characterSubPosition = dummyOriginalPos2.transform.position;
        characterSubRotation = dummyOriginalPos2.transform.eulerAngles;

        characterModelController1.
            ModelSet(PlayerParameter.Player1CharacterID, PlayerParameter.Player1HearColor);

        characterModelController2.
            ModelSet(PlayerParameter.Player2CharacterID, PlayerParameter.Player2HearColor);

        // Links each lane character to its header copy.
        characterModelController1.headerCharacterModelController = headerCharacterModelController1;
        characterModelController2.headerCharacterModelController = headerCharacterModelController2;

        headerCharacterModelController1.SetLayerRecursively(headerCharacterModelController1.gameObject, 11);
        headerCharacterModelController2.SetLayerRecursively(headerCharacterModelController2.gameObject, 11);
    }

    IEnumerator CharacterGeneralAnimationRoutine(
        CharacterModelController cmc, bool useCamera, Action endAction,
        CharacterModelController.AnimationName animationName)
    {
        // A throw starts only after timingEffectWaitTime seconds (1.5 by default), then hides the
        // lane camera and controls for the close-up.
        if (animationName == CharacterModelController.AnimationName.Throw)
        {
            yield return new WaitForSeconds(timingEffectWaitTime);
            cameraMove.gameObject.SetActive(false);
            operationUI.SetActive(false);
        }

        cmc.NowAnimating = true;
        bool isPlayer1 = true;
        bool isThrow = animationName == CharacterModelController.AnimationName.Throw;
        // Throws use characterAnimationCamera; every other animation uses
        // characterAnimationCamera2.
        MotionCamera NowCharacterAnimationCamera = characterAnimationCamera;
        if (!isThrow)
        {
            NowCharacterAnimationCamera = characterAnimationCamera2;
        }

        // The header controller follows the frame owner, not cmc.
        if (NowCharacterModelController == characterModelController1)
        {
            NowHeaderCharacterModelController = headerCharacterModelController1;
        }
        else
        {
            NowHeaderCharacterModelController = headerCharacterModelController2;
        }

        int[] characterId = PlayerParameter.Player1CharacterID;
        int hearColor = PlayerParameter.Player1HearColor;

        // Model ids and hair colour come from the side that cmc belongs to, and isPlayer1 is
        // passed on to BallSet.
        if (cmc == characterModelController2)
        {
            characterId = PlayerParameter.Player2CharacterID;
            hearColor = PlayerParameter.Player2HearColor;
            isPlayer1 = false;
        }

        // For a throw, both characters are reset, the thrower is placed 0.2 to the negative x side
        // of the ball, and the aim line is hidden.
        if (isThrow)
        {
            CharactorModelReset();
            NowCharacterModelController.
                ThrowPositonSet(ball.transform.position.x - 0.2f);

            ball.BallLineOff();
        }

        cmc.ModelSet(characterId, hearColor);

        // Good, Win and Clap smile; Bad and Lose look sad; Throw and any other animation keep the
        // normal face.
        ModelInformation.FaceType faceType = ModelInformation.FaceType.Normal;
        switch (animationName)
        {
            case CharacterModelController.AnimationName.Throw:
                faceType = ModelInformation.FaceType.Normal;
                break;

            case CharacterModelController.AnimationName.Good:
                faceType = ModelInformation.FaceType.Smile;
                break;

            case CharacterModelController.AnimationName.Bad:
                faceType = ModelInformation.FaceType.Sad;
                break;

            case CharacterModelController.AnimationName.Win:
                faceType = ModelInformation.FaceType.Smile;
                break;

            case CharacterModelController.AnimationName.Lose:
                faceType = ModelInformation.FaceType.Sad;
                break;

            case CharacterModelController.AnimationName.Clap:
                faceType = ModelInformation.FaceType.Smile;
                break;
        }

        cmc.
            MotionButton(animationName.ToString(), faceType);

        // Camera framing: throws use range 100, speed 1 and no rotation; Good and Bad use range 0,
        // speed 1, no rotation and a wait range of 50; the rest keep range 0, speed 100, rotation
        // and a wait range of 13.
        float range = 0f;
        float targetSpeed = 100f;
        bool isRotate = true;
        float waitRange = 13f;
        if (isThrow)
        {
            range = 100f;
            targetSpeed = 1f;
            isRotate = false;
        }
        else
        {
            if (animationName == CharacterModelController.AnimationName.Good ||
            animationName == CharacterModelController.AnimationName.Bad)
            {
                range = 0f;
                targetSpeed = 1f;
                isRotate = false;
                waitRange = 50f;
            }
        }

        NowCharacterAnimationCamera.
            Initialize(range, isRotate, false);

        if (useCamera)
        {
            NowCharacterAnimationCamera.gameObject.SetActive(true);
        }

        NowCharacterAnimationCamera.
            TargetSet(cmc.NowMover.gameObject, targetSpeed, waitRange);

        cmc.
            BallSet(isThrow, isPlayer1);

        // A throw continues once the animation reaches 0.782 of its length, where the callback
        // releases the ball.
        if (isThrow)
        {
            while (true)
            {
                float nowAnimationTime = cmc.GetAnimationNormalizedTime(animationName);
                if (nowAnimationTime >= 0.782f)
                {
                    break;
                }

                yield return null;
            }
        }
        else
        {
            // waitTime starts at -1, so the first frame at 0.99 or later already ends the loop;
            // other animations therefore end at 0.99 of their length.
            float waitTime = -1f;

            while (true)
            {
                float nowAnimationTime = cmc.GetAnimationNormalizedTime(animationName);
                if (nowAnimationTime >= 0.99f)
                {
                    waitTime -= Time.deltaTime;
                    if (waitTime <= 0f)
                    {
                        break;
                    }
                }

                yield return null;
            }
        }

        if (endAction != null)
        {
            endAction();
        }

        // After release the camera follows the ball, the character returns to idle 0.5 seconds
        // later, and the hit camera starts 0.2 seconds after the ball's predicted hit time.
        // Example: GetHitTime 3 gives waits of 0.5 and 2.7, so the hit camera starts 3.2 seconds
        // after release.
        if (isThrow)
        {
            cmc.
                BallSet(false, frameIsPlayer1);

            NowCharacterAnimationCamera.
                TargetSet(ball.gameObject, 3f, 1f);

            float throwTimeCorrect = 0.5f;
            yield return new WaitForSeconds(throwTimeCorrect);
            cmc.
                MotionButton(string.Empty, ModelInformation.FaceType.Normal);

            float waitTime = ball.GetHitTime() - throwTimeCorrect;
            yield return new WaitForSeconds(waitTime + 0.2f);

            hitCamera.Initialize(range, isRotate, true);

            if (useCamera)
            {
                hitCamera.gameObject.SetActive(true);
            }
            hitCamera.TargetSet(ball.gameObject, 3f, 1f);
            cmc.ThrowPositonReset();
        }
        else
        {
            // After the game ends the last pose is kept, so Win and Lose stay on screen.
            if (!gameEnd)
            {
                cmc.
                    MotionButton(string.Empty, ModelInformation.FaceType.Normal);
            }
        }

        // Only animations that used their camera put it away and hide all strike effects.
        if (useCamera)
        {
            NowCharacterAnimationCamera.gameObject.SetActive(false);
            NowCharacterAnimationCamera.TransformReset();

            for (int i = 0; i < strikeEffects.Length; i++)
            {
                strikeEffects[i].SetActive(false);
            }
        }
        cmc.NowAnimating = false;
    }


    void CharactorModelReset()
    {
        // The current player's character goes to the world origin facing forward, and the other
        // goes to the standby pose from InitCharacter.
        NowCharacterModelController.MotionReset();
        OtherCharacterModelController.MotionReset();

        NowCharacterModelController.transform.position = Vector3.zero;
        NowCharacterModelController.transform.eulerAngles = Vector3.zero;

        OtherCharacterModelController.transform.position = characterSubPosition;
        OtherCharacterModelController.transform.eulerAngles = characterSubRotation;
    }

    #endregion

    #region カットイン関係

    // カットインをよぶ
    void CutinCall()
    {
        // Cut-in render textures use 2x anti-aliasing on High quality and none otherwise.
        if (QualityManager.NowQuality == Quality.High)
        {
            cutinRenderTexture1.antiAliasing = 2;
            cutinRenderTexture2.antiAliasing = 2;
        }
        else
        {
            cutinRenderTexture1.antiAliasing = 1;
            cutinRenderTexture2.antiAliasing = 1;
        }

        // The game UI and lane camera are hidden while the cut-in cameras show both characters.
        uiParentCanvasGroup.alpha = 0f;
        uiParentCanvasGroup.gameObject.SetActive(false);
        cutinCameraParent.gameObject.SetActive(true);
        cameraMove.gameObject.SetActive(false);
        SoundManager.PlayMe(SoundName.Se.ME_gamestart, 0.2f);

        // キャラクターの初期化
        int characterInt = UnityEngine.Random.Range(
            (int)CharacterModelController.AnimationName.Cutin1,
            (int)CharacterModelController.AnimationName.Cutin1 + 2);

        // Player 1 gets one of the two cut-in animations starting at Cutin1 at random (Range
        // excludes its upper bound), and player 2 picks from the rest. With only two choices the
        // list holds one entry, so player 2 always gets the other one.
        List<int> characterIntList = new List<int>();
        for (int i = (int)CharacterModelController.AnimationName.Cutin1;
            i < (int)CharacterModelController.AnimationName.Cutin1 + 2;
            i++)
        {
            if (i != characterInt)
            {
                characterIntList.Add(i);
            }
        }

        int characterInt2 =
            characterIntList[
            UnityEngine.Random.
            Range(0, characterIntList.Count)];

        StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController1, false, null,
            (CharacterModelController.AnimationName)characterInt));

        StartCoroutine(CharacterGeneralAnimationRoutine(characterModelController2, false, null,
            (CharacterModelController.AnimationName)characterInt2));
    }

    // カットインが終わったら
    void CutinEnd()
    {
        uiParentCanvasGroup.gameObject.SetActive(true);
        cutinCameraParent.gameObject.SetActive(false);
        cameraMove.gameObject.SetActive(true);
        // Restores the UI and fades it in, then refreshes the turn marker and the character poses.
        StartCoroutine(UIParentAlphaControl(true, 2, null));
        frameChenge.TurnCheck(frameIsPlayer1 == player.Player1);

        CharactorModelReset();
    }

    // UIの透明度を戻す
    IEnumerator UIParentAlphaControl(bool isOn, float speed, Action endAction)
    {
        // Raises alpha by speed per unscaled second until it is opaque; at speed 2 that takes
        // about half a second from 0.
        while (uiParentCanvasGroup.alpha < 1f)
        {
            uiParentCanvasGroup.alpha += Time.unscaledDeltaTime * speed;
            yield return null;
        }
    }

    #endregion

    #region オンライン対戦関係

    private void InitNetPlay()
    {
        // ロビーキャンセルで来る場合
        netPlay =
            NetworkManagerCustom.IsMatching;

        // ロビー来た場合
        netWaiting =
            NetworkManagerCustom.IsWaiting;

        // netPlay comes from a finished match and netWaiting from the lobby, and each sets up its
        // own dialog.
        if (netWaiting)
        {
            NetworkWaitInitialize();
        }

        if (netPlay)
        {
            NetworkInitialize();
        }

        onlineTouryouButton.gameObject.SetActive(netPlay);
        NetworkManagerCustom.Instance.BeforeDisconnectOff();
        // With neither a match nor a waiting state there is nothing to play, so the scene returns
        // to Home.
        if (!netWaiting && !netPlay)
        {
            Debug.Log("<color=yellow>!!! !netWaiting && !netPlay</color>");
            DefaultTimeScaleSet();
            Application.LoadLevel(SceneName.Home.ToString());
        }
    }

    private void UpdateNetPlay()
    {
        if (netWaiting)
        {
            NetworkWaitUpdate();
        }

        if (netPlay)
        {
            NetworkUpdate();
            NetworkGameEndUpdate();
        }

        // A disconnect handler set by NetworkDisconnect runs once on the next frame and is then
        // dropped; while the end dialog is shown, it stays pending.
        if (disconnectAction != null &&
            !gameEndDialogShown)
        {
            disconnectAction();
            disconnectAction = null;
        }
    }

    // 決着ついた後に切断
    public void ResultDisconnectButton()
    {
        if (NetworkManagerCustom.Instance != null)
        {
            NetworkManagerCustom.Instance.Disconnect();
        }
    }

    public void NetworkRetry()
    {
        // Marks this side as not ready and asking for a retry, then shows the retry dialog.
        NetworkPlayer.SetReady(false);
        NetworkPlayer.SetRetry(true);
        networkRetryDialog.gameObject.SetActive(true);
    }

    public void NetworkRetryAnother()
    {
        // Clears friend matching, disconnects, and starts a new internet match search.
        NetworkManagerCustom.FriendReset();
        NetworkManagerCustom.Instance.Disconnect();
        NetworkManagerCustom.Instance.FindInternetMatch();
    }

    public void NetworkDisconnect(bool win)
    {
        // Ignored once the game has ended locally.
        if (gameEnd)
        {
            return;
        }

        // The message text is chosen at once, by who disconnected and whether the game had
        // started. The dialog and the result are deferred to Update through disconnectAction.
        if (!gameEndDialogShown)
        {
            // 強制的な勝敗か
            if (win)
            {
                // 自分が勝ち切断
                if (NetworkGameStarted)
                {
                    NetworkDisconnectTextSet(false, true);
                }
                else
                {
                    NetworkDisconnectTextSet(false, false);
                }
            }
            else
            {
                // 自分が負け切断
                if (NetworkGameStarted)
                {
                    NetworkDisconnectTextSet(true, true);
                }
                else
                {
                    NetworkDisconnectTextSet(true, false);
                }

                myDisconnect = true;
            }
        }

        // Inside a match, an opponent disconnect is recorded as a local win and the end flag is
        // set, while a local disconnect ends the match as a loss and leaves the flag false.
        // Outside a match, only the dialog is shown.
        disconnectAction = () =>
        {
            // ネット対戦中だったら
            if (netPlay)
            {
                // リザルトが表示されてないとき
                if (!gameEndDialogShown)
                {
                    networkDisconnectDialog.gameObject.SetActive(true);
                }
                else if (!resultDisconnect)
                {
                    onlineEnemyPopUp.Initialize(true);
                    greetingButtonParentResult.gameObject.SetActive(false);
                    onlineRetryButtonAnimator.gameObject.SetActive(false);
                    networkDisconnectDialog.gameObject.SetActive(false);
                    networkRetryDialog.gameObject.SetActive(false);
                    resultDisconnect = true;
                }

                if (!gameEndDialogShown)
                {
                    disconnected = true;

                    if (win)
                    {
                        enemyDisconnect = true;
                        GameEndOnline(0, false, true);
                        gameEndDialogShown = true;

                    }

                    // 自分が負けだったら
                    else
                    {
                        GameEndOnline(1, false, true);
                        gameEndDialogShown = false;
                    }
                }
            }
            // リトライダイアログの自動切断だったら
            else
            {
                networkDisconnectDialog.gameObject.SetActive(true);
            }
        };
    }

    private void NetworkWaitInitialize()
    {
        if (!netWaiting)
        {
            return;
        }

        networkWaitDialog.gameObject.SetActive(true);
    }

    private void NetworkWaitUpdate()
    {
        if (!netWaiting)
        {
            return;
        }

        // Shows the success dialog once for each ready signal stored by SetNetworkReady.
        if (networkReady)
        {
            networkReady = false;
            networkSuccessDialog.gameObject.SetActive(true);
        }
    }

    public bool NetworkGameStarted { get; private set; }       // ゲームが開始してる

    private void NetworkInitialize()
    {
        if (!netPlay)
        {
            return;
        }

        if (ServerSave.OnlineMatchingRevUse == 1)
        {
            beforeTimeOutTimer = 15f;
        }

        // The ready filter covers the screen until the timer loop sees both sides ready.
        networkReadyFilter.gameObject.SetActive(true);

        /*
         * 通信情報の初期化
         */
        NetworkPlayer.SetReady(true);

        // 別途
        greetingStringArray = new string[] { "テスト1", "テスト2", "テスト3" };

        // ユーザー名を送る
        NetworkPlayer.SetUserName(SaveData.UserName);

        int hairColor = 0;

        // Seven fields joined by "@": rate, total games, wins, win streak, generate ids, room
        // name, and a 0. The receiver requires exactly seven fields and reads the last one into
        // _enemyplatform.
        string otherData =
            SaveData.AllRate + OnlineSplitChar +
            SaveData.OnlineCountAll + OnlineSplitChar +
            SaveData.OnlineCountWin + OnlineSplitChar +
            SaveData.OnlineWinConsective + OnlineSplitChar +
            NetworkManagerCustom.GetAllGenerateId() + OnlineSplitChar +
            NetworkManagerCustom.FinalRoomName + OnlineSplitChar + hairColor;

        NetworkPlayer.SetOtherData(otherData);
        // Publishes this side's status for the opponent's BowlingInitDataGet, then resets the turn
        // counter to 0 before the cut-in starts.
        BowlingInitDataSet();

        NetworkPlayer.SetNowTurn(0);

        if (IsDebug)
        {
            onlineEnemyIncreaseButton.gameObject.SetActive(true);
        }
        CutinCall();
    }

    private void NetworkUpdate()
    {
        if (!netPlay)
        {
            return;
        }

        // Greetings keep working after the result is shown; everything below stops once the end
        // dialog is up.
        GreetingCheck();
        // すでにゲーム終了済みなら
        if (gameEndDialogShown)
        {
            return;
        }

        // お互いのゲームの準備が整ってなかったら
        if (!NetworkManagerCustom.GetReady())
        {
            // Until both sides report ready, only the pre-start timeout runs.
            BeforeTimeOut();
            return;
        }

        // 相手側のゲームの情報がnullだったら
        if (string.IsNullOrEmpty(NetworkManagerCustom.GetEnemyUserName()))
        {
            // Each opponent message must have arrived before the game starts: the name, otherData,
            // and the initial bowling data.
            return;
        }

        // 相手側のゲームの情報がnullだったら
        if (string.IsNullOrEmpty(NetworkManagerCustom.GetOtherData()))
        {
            return;
        }

        // 相手側の1フレーム目の情報がnullだったら
        if (string.IsNullOrEmpty(NetworkManagerCustom.GetBowlingInitData()))
        {
            return;
        }

        // ゲームがまだ始まってなかったら
        if (!NetworkGameStarted)
        {
            /*
             * ネットを通じて情報をゲットしてゲーム開始
             */
            NetworkGameStart();
            // Set here after the call whether or not NetworkGameStart returned early, so the start
            // block runs only once.
            NetworkGameStarted = true;
        }

        // ネットの対戦相手が投了を押したら
        if (networkResign && !gameEndOnline)
        {
            // An opponent resignation with under a second left is recorded as a timeout result;
            // the local side is declared the winner.
            if (GetRestTime() < 1f)
            {
                onlineTimeOutResult = true;
            }

            if (!gameEnd)
            {
                NetworkDisconnectTextSet(false, true);
                networkDisconnectDialog.gameObject.SetActive(true);
            }
            GameEndOnline(0, true, false);
        }

        // ネットの対戦相手が切断したら
        if (networkDisconnect != -1 && !gameEndOnline)
        {
            GameEndOnline(networkDisconnect == 0 ? 0 : 1, false, true);
        }

        UpdateNetTime();

        // 相手か自分が投球してたら //(動作おかしい時にはここが原因)
        if (netWorkFirstMoved)
        {
            greetingButtonParent.gameObject.SetActive(false);
        }
    }

    private void NetworkGameStart()
    {
        networkReadyFilterSub.gameObject.SetActive(false);
        // BOT戦だったら入らないようにする
        if (!isBOT)
        {
            string otherData = null;
            string roomId = null;

            // 相手側の名前をころがす
            NetworkManagerCustom.OnlineEnemyData.name =
                NetworkManagerCustom.GetEnemyUserName();

            // The opponent's otherData is split on "@". Any count other than seven only logs an
            // error and leaves the enemy stats as they were.
            string[] otherDataSt = NetworkManagerCustom.GetOtherData().Split(char.Parse(OnlineSplitChar));

            if (otherDataSt.Length == 7)
            {
                int.TryParse(otherDataSt[0], out NetworkManagerCustom.OnlineEnemyData.rate);
                int.TryParse(otherDataSt[1], out NetworkManagerCustom.OnlineEnemyData.count_all);
                int.TryParse(otherDataSt[2], out NetworkManagerCustom.OnlineEnemyData.count_win);
                int.TryParse(otherDataSt[3], out NetworkManagerCustom.OnlineEnemyData.win_consective);
                otherData = otherDataSt[4];
                roomId = otherDataSt[5];
                int.TryParse(otherDataSt[6], out _enemyplatform);
            }
            else
            {
                Debug.LogError("初期化の情報送受信がおかしい");
            }

            // BowlingInitDataGet below stores the opponent's status and calls Initialize, so the
            // online game is built at this point.
            NetworkManagerCustom.OnlineEnemyData.generate_id =
                NetworkManagerCustom.GetEnemyGenerateId();

            // 一部データを共有
            BowlingInitDataGet(NetworkManagerCustom.GetBowlingInitData());

            #region 改ざんしてないかの判定

            // The opponent's generate-id pair, split on "!", must match the local pair: every
            // equal non-empty pair of elements counts, and exactly two matches pass. Example:
            // "A!B" against "B!A" counts A=A and B=B, giving 2. Any other shape, or an exception,
            // disconnects through DisconnectResult.
            try
            {
                if (IsOnlineMove)
                {
                    if (!string.IsNullOrEmpty(otherData))
                    {
                        string[] checkGenerateIdSend =
                            otherData.Split(char.Parse("!"));

                        if (checkGenerateIdSend.Length == 2)
                        {
                            string[] checkGenerateIdGet =
                                NetworkManagerCustom.GetAllGenerateId().Split(char.Parse("!"));

                            // ちゃんとidが送受できていたら
                            if (checkGenerateIdGet.Length == 2)
                            {
                                // 相手側の順番が正しくなかったら
                                int GenerateIdCheckCount = 0;

                                for (int i = 0; i < checkGenerateIdSend.Length; i++)
                                {
                                    for (int j = 0; j < checkGenerateIdGet.Length; j++)
                                    {
                                        if (string.IsNullOrEmpty(checkGenerateIdSend[i]) ||
                                            string.IsNullOrEmpty(checkGenerateIdGet[j]))
                                        {
                                            continue;
                                        }
                                        if (checkGenerateIdSend[i] == checkGenerateIdGet[j])
                                        {
                                            GenerateIdCheckCount++;
                                        }
                                    }
                                }

                                if (GenerateIdCheckCount == 2)
                                {
                                    Debug.Log("正常:GenerateID");
                                }
                                else
                                {
                                    EnemyGenerateIdDifferent("GenerateIDが違う 1");
                                    return;
                                }
                            }
                            else
                            {
                                EnemyGenerateIdDifferent("GenerateIDが違う 2");
                                return;
                            }
                        }
                        else
                        {
                            EnemyGenerateIdDifferent("GenerateIDが違う 3");
                            return;
                        }
                    }
                    else
                    {
                        EnemyGenerateIdDifferent("GenerateIDが違う 4");
                        return;
                    }
                }
            }
            catch
            {
                EnemyGenerateIdDifferent("GenerateIDが違う 5");
                return;
            }

            // The opponent's room name must equal FinalRoomName; a mismatch or an exception
            // disconnects the same way.
            try
            {
                if (IsOnlineMove)
                {
                    if (roomId != NetworkManagerCustom.FinalRoomName)
                    {
                        EnemyRoomIdDifferent("RoomIDが違う 1");
                        return;
                    }
                    else
                    {
                        Debug.Log("正常:RoomID");
                    }
                }
            }
            catch
            {
                EnemyRoomIdDifferent("RoomIDが違う 2");
                return;
            }
            #endregion
        }
        else
        {   // BOT戦だったら
            //ボットのレートの送信
            BattleReward.BattleBet();
        }

        // Bots skip all checks, and their bet is placed in the else branch above. The profiles
        // below always put the sente player on the left.
        NetworkGameStarted = true;

        // ユーザー情報の表示
        OnlineDto userData = new OnlineDto();
        userData.UserInit();
        onlineVsProfileUser.Initialize(IsNetworkSente ? userData : NetworkManagerCustom.OnlineEnemyData, IsNetworkSente ? true : false);
        onlineVsProfileEnemy.Initialize(IsNetworkSente ? NetworkManagerCustom.OnlineEnemyData : userData, IsNetworkSente ? false : true);
        onlineVsDialog.gameObject.SetActive(true);

        NetworkPlayer.SetRetry(false);
        resultDialog.SetName(IsNetworkSente ? userData : NetworkManagerCustom.OnlineEnemyData, IsNetworkSente ? NetworkManagerCustom.OnlineEnemyData : userData);
    }

    private void NetworkGameEndUpdate()
    {
        if (!netPlay)
        {
            return;
        }

        if (!gameEndDialogShown)
        {
            return;
        }

        // After the result, an opponent retry request opens the popup once and starts the retry
        // button animation.
        if (NetworkManagerCustom.GetEnemyRetry() &&
            !onlineEnemyPopUp.gameObject.activeSelf)
        {
            onlineRetryButtonAnimator.enabled = true;
            onlineEnemyPopUp.Initialize(false);
        }

        if (netPlay &&
            networkRetryDialog.activeSelf &&
            networkDisconnect == -1)
        {
            if (NetworkManagerCustom.GetRetry())
            {
                RetryButton();
            }
        }
    }

    private IEnumerator NetworkResult(int result)
    {
        // resultEnd makes this run once per match, and it also stops BeforeTimeOut and the
        // force-result handling afterwards.
        if (resultEnd)
        {
            yield break;
        }

        resultEnd = true;
        Debug.Log("NetworkResult");

        // Both the saved and the session play-id counters advance, so the next match gets new ids.
        SaveData.OnlinePlayIdCount++;
        NetworkManagerCustom.PlayIdCount++;

        try
        {
            ServerSave.OnlineMatchingRateSelectLastUserId =
                NetworkManagerCustom.OnlineEnemyData.generate_id;
        }
        catch
        {
            Debug.LogError("エラー終了");
        }

        NetworkManagerCustom.PrevRoomName = NetworkManagerCustom.FinalRoomName;

        onlineSenteEffect.gameObject.SetActive(false);
        onlineTimeCountText.gameObject.SetActive(false);
        GamePauseDelete();
        networkTimerOpponentThinkingImage.gameObject.SetActive(false);
        greetingButtonParent.gameObject.SetActive(false);
        if (!resultDisconnect)
        {
            greetingButtonParentResult.gameObject.SetActive(true);
        }

        // Friend matches, and matches with isOnlineSave false, leave the win/loss records
        // untouched; a draw counts as a game and breaks both streaks.
        if (!NetworkManagerCustom.FriendMode)
        {
            if (isOnlineSave)
            {
                SaveData.OnlineCountAll++;
                NetworkManagerCustom.OnlineEnemyData.count_all++;
                // 引き分け以外勝敗につくようにしておく
                if (result == 0)
                {
                    SaveData.OnlineCountWin++;
                    SaveData.OnlineWinConsective++;

                    NetworkManagerCustom.OnlineEnemyData.win_consective = 0;
                }
                else if (result == 1)
                {
                    SaveData.OnlineWinConsective = 0;
                    NetworkManagerCustom.OnlineEnemyData.count_win++;
                    NetworkManagerCustom.OnlineEnemyData.win_consective++;
                }
                else
                {
                    SaveData.OnlineWinConsective = 0;
                    NetworkManagerCustom.OnlineEnemyData.win_consective = 0;
                }

                NetworkManagerCustom.EnemyPlayCount++;
            }
        }

        yield break;
    }

    #region 思考タイムの更新

    public void InitNetTime()
    {
        // Sprite 0 is used on the local turn and sprite 1 on the opponent's.
        networkTimerGaugeImage.sprite = IsNetworkMyTurn ? networkTimerGaugeSprite[0] : networkTimerGaugeSprite[1];
        limitTimeHandi = GetRankRangeTime();
        // Opponent turns end half a second later than local ones.
        netPlayFinishTime =
            Time.realtimeSinceStartup + limitTimeHandi + (IsNetworkMyTurn ? 0 : 0.5f);
        timerAnimating = false;
        onlineSenteEffect.gameObject.SetActive(false);

        // プレイヤー1のターンだったら
        if (frameIsPlayer1)
        {
            // The gauge is flipped 180 degrees about y on player 2's frames.
            networkTimerGaugeRotate.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
        else
        {
            networkTimerGaugeRotate.gameObject.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }
    }

    private void UpdateNetTime()
    {
        // The timer waits while the versus dialog is open.
        if (onlineVsDialog.gameObject.activeSelf)
        {
            return;
        }

        // During a throw, or until the ball is ready for networkNowTurn, the gauge is hidden and
        // time is not checked.
        if (throwMoveCheck ||
            !NetworkManagerCustom.GetBallReady(networkNowTurn))
        {
            networkTimerGaugeImage.transform.parent.gameObject.SetActive(false);
            return;
        }
        else
        {
            networkTimerGaugeImage.transform.parent.gameObject.SetActive(true);
        }

        // ネットモードだかつ相手がターンになっているのに自分の時間パラメータが現在のターンと同じだったら
        if (OnlineMode &&
            NetworkManagerCustom.GetBallReady(networkNowTurn) &&
            NetworkManagerCustom.GetSumTurn() != nowSumTurn)
        {
            // ターンのカウントを更新
            nowSumTurn = NetworkManagerCustom.GetSumTurn();
            // 初期化
            InitNetTime();
            // InitNetTime above restarts the countdown whenever the shared turn total changes,
            // which happens once per processed throw.
            Debug.Log("現在の総ターン数" + nowSumTurn);
        }

        // The first pass with a ready ball ends the cut-in and opens the greeting buttons.
        if (!startAnimationEnd)
        {
            NetworkPlayer.SetEnemyRank(1);
            startAnimationEnd = true;
            greetingButtonParent.gameObject.SetActive(true);
            greetingOpenButton.gameObject.SetActive(true);

            cutinEnd = true;
            CutinEnd();
        }

        if (!cutinEnd)
        {
            return;
        }

        // An enemy rank of -1 means the opponent has not reported in yet, so the pre-start timeout
        // keeps counting.
        if (NetworkManagerCustom.GetEnemyRank() == -1)
        {
            BeforeTimeOut();
            return;
        }

        networkReadyFilter.gameObject.SetActive(false);

        // An opponent force-result flag of 1 ends the match through DisconnectResult(false).
        if (!resultEnd &&
            NetworkManagerCustom.GetEnemyForceResult() == 1)
        {
            NetworkManagerCustom.Instance.DisconnectResult(false);
        }

        // The first timed turn sets its finish time here.
        if (!initNetworkTime)
        {
            // ターンの終了時刻を設定
            initNetworkTime = true;
            InitNetTime();
            networkTimerGaugeImage.transform.parent.gameObject.SetActive(netPlay);
        }

        if (timerAnimating)
        {
            return;
        }

        float restTime = GetRestTime();
        // 時間切れ
        if (restTime <= 0f)
        {
            // Local timeout: the player is recentred and the turn is scored as a gutter, but the
            // third consecutive timeout resigns instead.
            if (IsNetworkMyTurn)
            {
                TimeUpCount++;
                player.ThrowCancelDirect(PlayerResetPosGet());

                // 3回続けて時間が切れたらタイムアウトで負け
                if (TimeUpCount < 3)
                {
                    ForcedGutter();
                }
                else
                {
                    onlineTimeOutResult = true;
                    Resignation();
                }

                Debug.Log("TimeUp");
            }
            else if (restTime <= -0.8f &&
                !gameEndOnline)
            {
                // The opponent's timeout is acted on only 0.8 seconds past zero. Without a network
                // pause the local side wins and tells the opponent through SetEnemyForceResult(1);
                // otherwise DisconnectResult(false) is called.
                if (!NetworkManagerCustom.Instance.networkPauseFlg)
                {
                    onlineTimeOutResult = true;
                    GameEndOnline(0, true, false);

                    NetworkPlayer.SetEnemyForceResult(1);
                }
                else
                {
                    onlineTimeOutResult = true;
                    NetworkManagerCustom.Instance.DisconnectResult(false);
                }

            }
        }

        // ゲージバーの更新
        networkTimerGaugeImage.fillAmount
            = restTime / limitTimeHandi;

        // 他者から増やしたの情報が来たら
        if (enemyIncreaseTime != -1)
        {
            // Extra time from the opponent extends the finish time and makes the new remaining
            // time count as a full gauge.
            netPlayFinishTime += enemyIncreaseTime;
            limitTimeHandi = GetRestTime();
            enemyIncreaseTime = -1;
        }

        if (!resultEnd)
        {
            if (restTime <= 0f)
            {
                SoundManager.StopSe(SoundName.Se.SE_time.ToString());
            }
            else if (restTime <= 10 &&
                (int)restTime != timeLimitNearTime)
            {
                // In the last ten seconds the tick restarts each time the whole-second value
                // changes. Example: 9.7 truncates to 9, which differs from the stored value, so
                // the tick plays and 9 is stored; the next tick comes at 8.x.
                SoundManager.StopSe(SoundName.Se.SE_time.ToString());
                SoundManager.PlaySe(SoundName.Se.SE_time);
                timeLimitNearTime = (int)restTime;
            }

            if (restTime <= 5)
            {
                // From 5 seconds down, the text shows the truncated seconds plus one, so 4.3 shows
                // 5 and 0.2 shows 1. It is hidden while the current character is animating.
                int restTimeInt =
                    ((int)restTime) + 1;

                if (restTimeInt < 0)
                {
                    restTimeInt = 0;
                }

                onlineTimeCountText.text =
                    restTimeInt.ToString();

                if (NowCharacterModelController != null &&
                    NowCharacterModelController.NowAnimating)
                {
                    onlineTimeCountText.gameObject.SetActive(false);
                }
                else
                {
                    onlineTimeCountText.gameObject.SetActive(true);
                }
            }
            else
            {
                onlineTimeCountText.gameObject.SetActive(false);
            }
        }
    }

    private int GetRestTimeInt()
    {
        return Mathf.CeilToInt(GetRestTime());
    }

    public float GetRestTime()
    {
        // Negative once the turn is over.
        return netPlayFinishTime - Time.realtimeSinceStartup;
    }

    /// <summary>
    /// マッチング相手のランクの時間を取得する
    /// </summary>
    public float GetRankRangeTime()
    {
        float time = 30f;
        // Always returns bowlingTime, which is 30 seconds unless it is changed.
        time = bowlingTime;
        return time;
    }

    public void IncreaseTimeButton()
    {
        if (IsNetworkMyTurn)
        {
            // Only on the local turn: 30 seconds are added, the gauge is refilled to the new
            // remaining time, and the change is sent. DecreaseTimeButton does the same with -10.
            int timeSecond = 30;
            netPlayFinishTime += timeSecond;
            limitTimeHandi = GetRestTime();

            NetworkPlayer.SetIncreaseTime(timeSecond);
        }
    }

    public void DecreaseTimeButton()
    {
        if (IsNetworkMyTurn)
        {
            int timeSecond = 10;
            netPlayFinishTime -= timeSecond;
            limitTimeHandi = GetRestTime();

            NetworkPlayer.SetIncreaseTime(-timeSecond);
        }
    }

    #endregion

    #region グリーティング関係

    private void GreetingCheck()
    {
        if (!startAnimationEnd)
        {
            return;
        }

        // An out-of-range index falls back to 0 during play and to 1 on the result screen, and the
        // text is shown in the result bubble or the in-game bubble to match.
        if (enemyGreetingNumber != -1)
        {
            if (enemyGreetingNumber >= greetingStringArray.Length)
            {
                if (!gameEndDialogShown)
                {
                    enemyGreetingNumber = 0;
                }
                else
                {
                    enemyGreetingNumber = 1;
                }
            }

            if (gameEndDialogShown)
            {
                enemyGreetingText.text =
                    greetingStringArray[enemyGreetingNumber];
                enemyGreetingText.transform.parent.parent.gameObject.SetActive(true);
            }
            else
            {
                enemyGreetingGameText.text =
                    greetingStringArray[enemyGreetingNumber];
                enemyGreetingGameText.transform.parent.parent.gameObject.SetActive(true);
            }


            enemyGreetingNumber = -1;
        }

        // リザルト中で切断されて無かったら
        if (gameEndDialogShown &&
            !resultDisconnect)
        {
            // Keeps the result greeting buttons visible unless the opponent has left.
            greetingButtonParentResult.gameObject.SetActive(true);
        }
    }

    public void GreetingButton(int greetingNumber)
    {
        // greetingNumber indexes greetingStringArray, so it must be 0 to 2. The local bubble is
        // shown, and the in-game buttons are hidden after one use.
        greetingCount++;
        NetworkPlayer.SetGreeting(greetingNumber);
        userGreetingText.text =
            greetingStringArray[greetingNumber];
        userGreetingText.transform.parent.parent.gameObject.SetActive(true);
        greetingButtonParent.gameObject.SetActive(false);
    }

    #endregion

    private void BeforeTimeOut()
    {
        // Counts down unscaled time once per match. When it expires with a network pause,
        // DisconnectResult(false) is called; otherwise the opponent is flagged with
        // SetEnemyForceResult(1) and DisconnectResult() is called.
        if (!beforeTimeOutEnd && !resultEnd)
        {
            beforeTimeOutTimer -= Time.unscaledDeltaTime;

            if (beforeTimeOutTimer < 0f)
            {
                if (NetworkManagerCustom.Instance.networkPauseFlg)
                {
                    NetworkManagerCustom.Instance.DisconnectResult(false);
                    Debug.Log("開始前タイムアウト負け");
                }
                else
                {
                    NetworkPlayer.SetEnemyForceResult(1);
                    NetworkManagerCustom.Instance.DisconnectResult();
                    Debug.Log("開始前タイムアウト勝ち");
                }

                networkReadyFilter.gameObject.SetActive(false);
                beforeTimeOutEnd = true;
            }
        }
    }

    private void EnemyGenerateIdDifferent(string message)
    {
        Debug.LogError(message);
        NetworkManagerCustom.Instance.DisconnectResult();
    }

    private void EnemyRoomIdDifferent(string message)
    {
        NetworkManagerCustom.Instance.DisconnectResult();
    }

    bool IsNetworkMyTurn
    {
        get
        {
            // True when the frame owner is the local side. In tutorial and one-person play both
            // are player 1, so it is always true there.
            return frameIsPlayer1 == player.Player1;
        }
    }

    bool IsNetworkSente
    {
        get
        {
            return NetworkManagerCustom.IsSente;
        }
    }

    /// <summary>
    /// ボールを初期位置に戻し自由に操作できるフラグ
    /// </summary>
    bool IsBallReady
    {
        get
        {
            // Without a NetworkManagerCustom instance this is false; offline callers get past it
            // with !OnlineMode.
            if (NetworkManagerCustom.Instance == null)
            {
                return false;
            }

            return
                NetworkManagerCustom.GetBallReady(networkNowTurn) && NetworkGameStarted;
        }
    }

    /// <summary>
    /// 相手のゲーム初めている
    /// </summary>
    bool IsOnlineMove
    {
        get
        {
            bool isOnlineMove = false;
            if (netPlay)
            {
                isOnlineMove = true;
            }

            return isOnlineMove;
        }
    }

    /// <summary>
    /// 投了ボタン押した時の処理
    /// </summary>
    public void Resignation()
    {
        // Refused on the opponent's turn and while a throw is in progress.
        if (!IsNetworkMyTurn || isAllThrow)
        {
            return;
        }

        if (gameEnd)
        {
            pauseDialog.gameObject.SetActive(false);
            return;
        }

        if (gameEndDialogShown)
        {
            return;
        }

        if (gameEndOnline)
        {
            return;
        }

        // Ends the match as a local loss, then tells the opponent.
        GameEndOnline(1, true, false);
        NetworkPlayer.Resign();
    }

    private void GameEndOnline(int result, bool isResign, bool isDisconnect)
    {
        // Set before the guards, so later resign, disconnect or timeout signals are ignored even
        // when no result is shown here.
        gameEndOnline = true;

        Debug.Log("リザルト表示: " + result +
            " " + ((isResign) ? "投了 " : "通常 ") +
            " " + ((isDisconnect) ? "切断 " : "通常 "));

        if (resultEnd)
        {
            return;
        }

        if (gameEnd)
        {
            return;
        }

        // gameEnd makes ResultAction run once, whichever path ends the match first.
        gameEnd = true;
        ResultAction(result, isResign, isDisconnect);
    }

    private void GamePauseDelete()
    {
        // Clears the saved online pause state and writes PlayerPrefs to disk.
        SaveData.GamePauseOnline = string.Empty;
        PlayerPrefs.Save();
    }

    private void RetryButton()
    {
    }

    private void NetworkDisconnectTextSet(bool isMyDisconnect, bool isGameStarted)
    {
        // Four messages, chosen by who disconnected and whether the game had started; the
        // opponent-after-start case uses a localized text.
        if (!isGameStarted)
        {
            if (isMyDisconnect)
            {
                networkDisconnectText.text = "開始前にあなたの接続が切れました";
            }
            else
            {
                networkDisconnectText.text = "開始前に相手の接続が切れました";
            }
        }
        else
        {
            if (isMyDisconnect)
            {
                networkDisconnectText.text = "あなたの接続が切れました";
            }
            else
            {
                networkDisconnectText.text = Localization.GetText("65");
            }
        }

        networkDisconnectText.gameObject.SetActive(true);
    }

    #endregion

    #region ユーザー情報関係

    private void UIInit()
    {
        // Player 1's header shows whoever is sente, either the local user or the opponent record.
        // Offline games show the saved name and rate against fixed player-2 text.
        if (OnlineMode || isBOT)
        {
            OnlineDto user = new OnlineDto();
            user.UserInit();

            headerPlayer1Text.text =
                IsNetworkSente ? user.name : NetworkManagerCustom.OnlineEnemyData.name;
            headerPlayer2Text.text =
                !IsNetworkSente ? user.name : NetworkManagerCustom.OnlineEnemyData.name;
            headerRate1Text.text =
                IsNetworkSente ? user.rate.ToString() : NetworkManagerCustom.OnlineEnemyData.rate.ToString();
            headerRate2Text.text =
                !IsNetworkSente ? user.rate.ToString() : NetworkManagerCustom.OnlineEnemyData.rate.ToString();
        }
        else
        {
            headerPlayer1Text.text =
                SaveData.UserName;
            headerPlayer2Text.text =
                "Player2";
            headerRate1Text.text =
                SaveData.AllRate.ToString();
            headerRate2Text.text =
                "0";
        }

        // フレームの出し分けをする
        headerFrameList1[0].gameObject.SetActive(IsNetworkSente);
        // Index 0 of each frame pair is shown when the local player is sente and index 1
        // otherwise; the score sprites are swapped the same way.
        headerFrameList1[1].gameObject.SetActive(!IsNetworkSente);

        headerFrameList2[0].gameObject.SetActive(IsNetworkSente);
        headerFrameList2[1].gameObject.SetActive(!IsNetworkSente);

        resultFrameList1[0].gameObject.SetActive(IsNetworkSente);
        resultFrameList1[1].gameObject.SetActive(!IsNetworkSente);

        resultFrameList2[0].gameObject.SetActive(IsNetworkSente);
        resultFrameList2[1].gameObject.SetActive(!IsNetworkSente);

        imageScoreList[0].sprite = spriteResultScoreList[IsNetworkSente ? 0 : 1];
        imageScoreList[1].sprite = spriteResultScoreList[IsNetworkSente ? 1 : 0];

        imageResultScore1.sprite = spriteResultScoreList1[IsNetworkSente ? 0 : 1];
        imageResultScore2.sprite = spriteResultScoreList2[IsNetworkSente ? 1 : 0];

        stageNumberText.text =
            "ステージ " + (SaveData.StageSelect + 1);

        headerCharacterModelController1.
            StencilModelShaderSet(PlayerParameter.Player1CharacterID, PlayerParameter.Player1HearColor, frameIsPlayer1);

        headerCharacterModelController2.
            StencilModelShaderSet(PlayerParameter.Player2CharacterID, PlayerParameter.Player2HearColor, !frameIsPlayer1);

        NowHeaderCharacterModelController = headerCharacterModelController1;

        // Only the local side's ball change button is shown.
        ballChangeButton1.gameObject.SetActive(IsNetworkSente);
        ballChangeButton2.gameObject.SetActive(!IsNetworkSente);
        BallChangeModels();
    }

    private void BallReadySend()
    {
        if (!OnlineMode)
        {
            return;
        }

        // Advances and publishes the shared turn counter after each processed throw. Both devices
        // do this, so their readiness checks refer to the same turn.
        networkNowTurn++;
        NetworkPlayer.SetNowTurn(networkNowTurn);
    }

    private void BowlingInitDataSet()
    {
        if (!OnlineMode)
        {
            return;
        }

        string sendInitData = "test";

        sendInitData = PlayerParameter.SendStatus();
        NetworkPlayer.SetBowlingInitData(sendInitData);
    }

    private void BowlingInitDataGet(string s)
    {
        // ネットゲームだったら
        if (!OnlineMode)
        {
            return;
        }

        // Stores the opponent's status for the side opposite the local one, places the bet, then
        // builds the game with Initialize.
        PlayerParameter.ReceiveStatus(IsNetworkSente,
            s);
        BattleReward.BattleBet();

        Initialize();
    }

    private void TapOperationSend(Vector2 touchPos, int sendNumber = 0)
    {
        if (!OnlineMode)
        {
            return;
        }

        if (!IsNetworkMyTurn)
        {
            return;
        }

        // タップ送信
        string sendMessage = "Test: TapOperationSend";
        // The payload comes from Player.OperationSendData; TapOperationReceive expects it as
        // position_radio_tap_mode.
        sendMessage = player.OperationSendData(touchPos, sendNumber);
        NetworkPlayer.SetTapOperation(sendMessage);
    }

    public void TapOperationReceive(string s)
    {
        if (!OnlineMode)
        {
            return;
        }

        // Expects at least four '_' fields: "x,y", the radio flag, the tap flag, and the send
        // mode. A flag counts as on only when it parses as 1.
        string[] splitTapSt = s.Split('_');

        // ラジコン操作してるか
        bool radioMode = false;
        if (!string.IsNullOrEmpty(splitTapSt[1]))
        {
            int radioModeInt = 0;
            if (int.TryParse(
                    splitTapSt[1],
                    out radioModeInt))
            {
                radioMode = radioModeInt == 1;
            }
        }

        // タップ操作してるか
        bool tapMode = false;
        if (!string.IsNullOrEmpty(splitTapSt[2]))
        {
            int tapModeInt = 0;
            if (int.TryParse(
                    splitTapSt[2],
                    out tapModeInt))
            {
                tapMode = tapModeInt == 1;
            }
        }

        // ラジコンタップじゃなかったら
        int sendModeNumber = 0;
        if (!string.IsNullOrEmpty(splitTapSt[3]))
        {
            int sendModeInt = 0;
            if (int.TryParse(
                    splitTapSt[3],
                    out sendModeInt))
            {
                sendModeNumber = sendModeInt;
            }
        }

        Vector2 touchPos = Vector2.zero;
        if (!string.IsNullOrEmpty(splitTapSt[0]))
        {
            string[] touchVector = splitTapSt[0].Split(',');

            if (!string.IsNullOrEmpty(touchVector[0]))
            {
                float touchX = 0f;
                if (float.TryParse(
                     touchVector[0],
                     NumberStyles.Float, CultureInfo.InvariantCulture,
                     out touchX))
                {
                    // Mode 0 positions arrive as screen fractions and are scaled to this device's
                    // screen, so 0.5 on a 1080-pixel-wide screen gives 540. Every other mode is
                    // used as sent.
                    if (sendModeNumber == 0)
                    {
                        touchPos.x = Screen.width * touchX;
                    }
                    else if (sendModeNumber == 1 || sendModeNumber == 2)
                    {
                        touchPos.x = touchX;
                    }
                    else
                    {
                        touchPos.x = touchX;
                    }
                }
            }

            if (!string.IsNullOrEmpty(touchVector[1]))
            {
                float touchY = 0f;
                if (float.TryParse(
                     touchVector[1],
                     NumberStyles.Float, CultureInfo.InvariantCulture,
                     out touchY))
                {
                    if (sendModeNumber == 0)
                    {
                        touchPos.y = Screen.height * touchY;
                    }
                    else if (sendModeNumber == 1 || sendModeNumber == 2)
                    {
                        touchPos.y = touchY;
                    }
                    else
                    {
                        touchPos.y = touchY;
                    }
                }
            }
        }

        // The interpolation restarts from the current mirrored touch toward the new position.
        moveEnemyStartPos = enemyTouchPos;
        receiveEnemyPos = touchPos;
        player.ReceiveEnemyPlayer(touchPos,
                                  radioMode,
                                  tapMode,
                                  sendModeNumber);
    }

    private void BallShootSend()
    {
        if (!OnlineMode)
        {
            return;
        }

        if (!IsNetworkMyTurn)
        {
            return;
        }

        // 投球するときの必要パラメータを送信
        string sendMessage = "Test: BallShootSend";
        // Fields are throw power, lateral power, torque and x position, written with the invariant
        // culture so decimal points never clash with the comma separator. The gauge data that
        // follows supplies fields 4 and 5 for the receiver.
        sendMessage = ball.ThrowPower.ToString(CultureInfo.InvariantCulture) + ",";

        sendMessage += ball.
           XthrowPower.ToString(CultureInfo.InvariantCulture) + ",";

        sendMessage += ball.YTorque.ToString(CultureInfo.InvariantCulture) + ",";
        sendMessage += ball.XPosCheck().ToString(CultureInfo.InvariantCulture) + ",";
        sendMessage += (gaugeMove.SendDiffereceGet());
        NetworkPlayer.SetBallShoot(sendMessage);
    }

    public void BallShootReceive(string s)
    {
        if (!OnlineMode)
        {
            return;
        }

        // Fills the ball from fields 0 to 3, each 0 when empty or not a number, moves it to the
        // predicted point, applies the gauge data, and replays the throw. Throw does not resend,
        // because it is not the local turn.
        string[] ballMoveSt = s.Split(',');
        ball.ThrowPower = BallPowersSet(0, ballMoveSt);
        ball.XthrowPower = BallPowersSet(1, ballMoveSt);
        ball.YTorque = BallPowersSet(2, ballMoveSt);
        ball.XPosSet(BallPowersSet(3, ballMoveSt));

        // 軌道を予測できる地点まで配置
        ball.PredictionPosCheck();

        float sendPower = 0f;
        if (!string.IsNullOrEmpty(ballMoveSt[4]))
        {
            float powerNumber = 0f;
            if (float.TryParse(
                    ballMoveSt[4],
                    NumberStyles.Float, CultureInfo.InvariantCulture,
                    out powerNumber))
            {
                sendPower = powerNumber;
            }
        }

        float sendChangeCount = 0f;
        if (!string.IsNullOrEmpty(ballMoveSt[5]))
        {
            float changeCountNumber = 0f;
            if (float.TryParse(
                    ballMoveSt[5],
                    NumberStyles.Float, CultureInfo.InvariantCulture,
                    out changeCountNumber))
            {
                sendChangeCount = changeCountNumber;
            }
        }

        gaugeMove.ReceiveDifferenceSet(sendPower, sendChangeCount);
        Throw();
    }

    private float BallPowersSet(int number, string[] ballMoveSt)
    {
        // Returns 0 when the field is empty or does not parse as a float.
        float power = 0f;
        if (!string.IsNullOrEmpty(ballMoveSt[number]))
        {
            float powerNumber = 0f;
            if (float.TryParse(
                    ballMoveSt[number],
                    NumberStyles.Float, CultureInfo.InvariantCulture,
                    out powerNumber))
            {
                power = powerNumber;
            }
        }

        return power;
    }

    private void PinStatusSend()
    {
        if (!OnlineMode)
        {
            return;
        }

        if (!IsNetworkMyTurn)
        {
            return;
        }

        // ピンの情報を送る
        string sendMessage = "Test: PinStatusSend";
        sendMessage = string.Empty;
        // Each pin's data is joined with "@"; PinStatusReceive splits on the same character and
        // hands each part to the rack.
        for (int i = 0; i < pins.Length; i++)
        {
            sendMessage += pins[i].GetSendData();
            if (i != pins.Length - 1)
            {
                sendMessage += "@";
            }
        }
        NetworkPlayer.SetPinStatus(sendMessage);
    }

    public void PinStatusReceive(string s)
    {
        if (!OnlineMode)
        {
            return;
        }

        string[] sendStrings =
            s.Split('@');
        for (int i = 0; i < sendStrings.Length; i++)
        {
            pinSettingClone.GetPinReceiveString(sendStrings[i]);
        }
    }

    private void PointConfirmSend(int score)
    {
        if (!OnlineMode)
        {
            return;
        }

        if (!IsNetworkMyTurn)
        {
            return;
        }

        // どのピンが倒れたかを送信
        string sendMessage = "Test: PointConfirmSend";
        // Format "count_flags", with one 1 or 0 per pin, comma separated. Example: three pins down
        // at indexes 0, 1 and 4 gives "3_1,1,0,0,1,0,0,0,0,0", and a gutter sends "-1_" followed
        // by zeros.
        sendMessage =
            score.ToString() + "_";
        for (int i = 0; i < pins.Length; i++)
        {
            if (pins[i].Drop)
            {
                sendMessage += "1";
            }
            else
            {
                sendMessage += "0";
            }

            if (i != pins.Length - 1)
            {
                sendMessage += ",";
            }
        }
        NetworkPlayer.SetPointConfirm(sendMessage);
    }

    public void PointConfirmReceive(string s)
    {
        if (!OnlineMode)
        {
            return;
        }

        // Any earlier queued confirmation is dropped. If the mirrored ball has finished or no
        // throw is running, the result is applied now; otherwise the ball is told to skip ahead,
        // and ReceiveSkip applies the result later.
        throwGetAction = null;
        if (ball.GetThrowEnd ||
            !isAllThrow)
        {
            PointConfirm(s);
        }
        else
        {
            ball.MoveSkip = true;
            throwGetAction =
                delegate
                {
                    PointConfirm(s);
                };
        }
    }

    private void PointConfirm(string s)
    {
        // The received flags overwrite each pin's Drop state. ThrowEndReset then runs as a
        // receive, so there is no local counting or resending, and the sent count is scored.
        string[] sendSplitSt = s.Split('_');

        int score = 0;
        if (!string.IsNullOrEmpty(sendSplitSt[0]))
        {
            int scoreInt = 0;
            if (int.TryParse(
                sendSplitSt[0],
                out scoreInt))
            {
                score =
                    scoreInt;
            }
        }

        // A second field is required. Flags are applied by index, so at most pins.Length flags may
        // arrive.
        string[] pinSt = sendSplitSt[1].Split(',');

        for (int i = 0; i < pinSt.Length; i++)
        {
            bool pinBool = false;
            if (!string.IsNullOrEmpty(pinSt[i]))
            {
                int pinInt = 0;
                if (int.TryParse(
                        pinSt[i],
                        out pinInt))
                {
                    if (pinInt == 1)
                    {
                        pinBool = true;
                    }
                }
            }

            pins[i].Drop = pinBool;
        }

        StartCoroutine(ThrowEndReset(true, score));
    }

    private void BallChangeSend()
    {
        if (!OnlineMode)
        {
            return;
        }

        if (!IsNetworkMyTurn)
        {
            return;
        }

        // ボールを送信
        string sendMessage = "Test: BallChange";
        sendMessage =
            PlayerParameter.SendBallChange();
        NetworkPlayer.SetBallChange(sendMessage);
    }

    public void BallChangeReceive(string s)
    {
        if (!OnlineMode)
        {
            return;
        }

        // ボールを受信
        PlayerParameter.ReceiveBallChange(!player.Player1, s);
        // The opponent's ball is stored for the side opposite the local one; EnemyBallID is
        // 1-based, like the id in BallChange.
        ModelInformation.BallMaterialChange(ball.BallModel,
            PlayerParameter.EnemyBallID - 1);

        player.PlayerParaSet();
        player.PlayerChange();

        NowCharacterModelController.BallSet(true, player.Player1);
        BallChangeModels();
    }

    // ネットから受信した後の処理
    public void SetNetworkReady(bool value)
    {
        // These setters only store values; NetworkWaitUpdate, NetworkUpdate and GreetingCheck act
        // on them on the next frame.
        networkReady = value;
    }

    public void SetNetworkResign(bool value)
    {
        networkResign = value;
    }

    public void SetNetworkDisconnect(int value)
    {
        networkDisconnect = value;
    }

    public void SetEnemyGreetingNumber(int value)
    {
        enemyGreetingNumber = value;
    }

    #endregion

    #region 共通のメソッド
    /// <summary>
    /// original, copy間でTransformの値を入れ替える
    /// </summary>
    /// <param name="original"></param>
    /// <param name="copy"></param>
    public static void ChangeTransformValueOnly(GameObject target, GameObject copy, bool isParent = false,
        bool isScale = false, bool exchange = false)
    {
        // Without exchange, target takes copy's world position and rotation, plus its parent and
        // local scale when asked. With exchange, the two objects trade those values.
        if (!exchange)
        {
            target.transform.position = copy.transform.position;
            target.transform.rotation = copy.transform.rotation;

            if (isParent)
            {
                // Assigning transform.parent keeps the world pose, so the position copied above is
                // preserved.
                target.transform.parent = copy.transform.parent;
            }

            if (isScale)
            {
                target.transform.localScale = copy.transform.localScale;
            }
        }
        else
        {
            Vector3 position = target.transform.position;
            target.transform.position = copy.transform.position;
            copy.transform.position = position;

            Quaternion rotation = target.transform.rotation;
            target.transform.rotation = copy.transform.rotation;
            copy.transform.rotation = rotation;

            if (isParent)
            {
                Transform parent = target.transform.parent;
                target.transform.parent = copy.transform.parent;
                copy.transform.parent = parent;
            }

            if (isScale)
            {
                Vector3 localScale = target.transform.localScale;
                target.transform.localScale = copy.transform.localScale;
                copy.transform.localScale = localScale;
            }
        }
    }

    #endregion

    #region 品質設定

    /// <summary>
    /// 品質変更
    /// </summary>
    /// <param name="quality"></param>
    public void QualitySetting(Quality quality, bool isInit = false)
    {
        // Low quality uses lane material 1 and turns the planar reflection off; every other
        // quality uses material 0 with the reflection on.
        for (int i = 0; i < laneModels.Length; i++)
        {
            if (quality == Quality.Low)
            {
                laneModels[i].material = laneMaterials[1];
            }
            else
            {
                laneModels[i].material = laneMaterials[0];

            }
        }

        if (quality == Quality.Low)
        {
            lanePlanarReflection.enabled = false;
        }
        else
        {
            lanePlanarReflection.enabled = true;
        }

        StartCoroutine(QualitySettingRoutine(isInit));
    }

    private void QualityDropdownInit()
    {
        // Options are filled from the Quality names only when the list is empty, and value i is
        // cast back to Quality, so the enum values must run from 0 in declaration order.
        if ((qualityDropdown.options != null) &&
           (qualityDropdown.options.Count == 0))
        {
            for (int i = 0; i < Enum.GetNames(typeof(Quality)).Length; i++)
            {
                qualityDropdown.options.
                    Add(
                        new Dropdown.OptionData(((Quality)i).ToString())
                    );
            }
        }

        qualityDropdown.value = (int)QualityManager.NowQuality;
        qualityDropdown.captionText.text =
            ((Quality)qualityDropdown.value).ToString();

        // After the first init, dropdown changes fade through the filter.
        qualityNoneInit = false;
    }

    bool qualityNoneInit = true;
    public void QualityDropdownChange()
    {
        QualityManager.NowQuality =
            (Quality)qualityDropdown.value;
        QualitySetting(QualityManager.NowQuality,
            qualityNoneInit);
    }

    IEnumerator QualitySettingRoutine(bool isInit, bool autoSetting = false)
    {
        // Outside init, the filter fades in at ten alpha per second (about 0.1 s), the quality
        // changes, two frames pass, and the filter fades out. autoSetting skips the fade-in
        // because QualityFirstJudgeUpdate has already shown the filter.
        if (!isInit)
        {
            if (!autoSetting)
            {
                qualityChangeFilter.gameObject.SetActive(true);
                qualityChangeFilter.alpha = 0f;
                while (qualityChangeFilter.alpha < 1f)
                {
                    qualityChangeFilter.alpha += Time.deltaTime * 10f;
                    yield return null;
                }
            }

            QualityManager.QualityChange();
            yield return null;
            yield return null;

            while (qualityChangeFilter.alpha > 0f)
            {
                qualityChangeFilter.alpha -= Time.deltaTime * 10f;
                yield return null;
            }

            qualityChangeFilter.gameObject.SetActive(false);
        }
        else
        {
            QualityManager.QualityChange();
        }
    }

    /// <summary>
    /// Frames per player: the final frame is index 2, and a perfect game is 90.
    /// </summary>
    int maxFrameNumber = 3;
    bool fpsJudged;
    int waitFrame;
    /// <summary>
    /// Frame-rate samples taken during the first tutorial play.
    /// </summary>
    List<float> allFpsList = new List<float>();
    void QualityFirstJudgeUpdate()
    {
        if (!isTutorial)
        {
            return;
        }

        if (fpsJudged)
        {
            return;
        }

        // Later tutorial plays skip the measurement and start the tutorial at once.
        if (SaveData.TutorialPlayNumber != 0)
        {
            fpsJudged = true;
            if (tutorialManager != null)
            {
                tutorialManager.TutorialInitialize();
            }
            // チュートリアルじゃ最初だけしか表示せんからここまで
            return;
        }

        qualityChangeFilter.gameObject.SetActive(true);
        // Instantaneous frame rate, clamped to 0–65.
        float fps = 1 / Time.deltaTime;
        fps = Mathf.Clamp(fps, 0f, 65f);

        // 4フレーム目から30フレーム計測する感じ
        waitFrame++;
        // Values of waitFrame below 5 return, so the first four frames are skipped and sampling
        // starts on the fifth.
        if (waitFrame < 5)
        {
            return;
        }
        allFpsList.Add(fps);

        // After 30 samples the average picks the quality: 45 or more gives High, 25 or more
        // Normal, anything lower Low. For example, an average of 40 gives Normal.
        if (allFpsList.Count >= 30)
        {
            fpsJudged = true;
            float allFps = 0;
            for (int i = 0; i < allFpsList.Count; i++)
            {
                allFps += allFpsList[i];
            }
            allFps /= allFpsList.Count;

            if (allFps >= 45)
            {
                QualityManager.NowQuality = Quality.High;
                Debug.Log("クオリティ設定: High");
            }
            else if (allFps >= 25)
            {
                QualityManager.NowQuality = Quality.Normal;
                Debug.Log("クオリティ設定: Normal");
            }
            else
            {
                QualityManager.NowQuality = Quality.Low;
                Debug.Log("クオリティ設定: Low");
            }

            StartCoroutine(QualitySettingRoutine(false, true));
        }

        // This part runs on every sampled frame as well as the last one, refreshing the dropdown
        // with the fade enabled and calling TutorialInitialize.
        qualityNoneInit = true;
        QualityDropdownInit();
        if (tutorialManager != null)
        {
            tutorialManager.TutorialInitialize();
        }
    }

    #endregion

    #region BOT用

    /// <summary>
    /// botNowTurn counts processed throws in bot play, so BotGameRoutine knows when to reset the
    /// timer; botTimeOut measures how long the bot's turn has been over.
    /// </summary>
    int botNowTurn;
    float botTimeOut;
    bool getBotReady = true;

    void InitializeBot()
    {
        int stage = SaveData.StageSelect + 1;

        // One-person play asks for bot stage -1.
        if (isOnePersonPlay)
        {
            stage = -1;
        }

        botMst = MstDatas.GetBotMst(stage);

        // The bot's rate is the player's rate shifted by -10 to 10 (int Range excludes 11),
        // floored at 0.
        int playerAllRate = SaveData.AllRate + UnityEngine.Random.Range(-10, 11);

        if (playerAllRate < 0)
        {
            playerAllRate = 0;
        }

        NetworkManagerCustom.OnlineEnemyData = new OnlineDto(botMst.id, "Bot_" + botMst.id,
            botMst.GetUserName, "ja", "0.0.1", 1, playerAllRate,
                3, 4, 5);
    }

    IEnumerator BotGameRoutine()
    {
        // After the cut-in and a 3.5 second real-time pause, this loop runs once per frame until
        // gameEnd, doing for bot matches what UpdateNetTime does online.
        CutinCall();
        yield return new WaitForSecondsRealtime(3.5f);
        while (true)
        {
            if (gameEnd)
            {
                Debug.Log("BOTゲーム終了");
                break;
            }

            if (onlineVsDialog.gameObject.activeSelf)
            {
                yield return null;
                continue;
            }

            // The gauge is hidden and the timer is not checked during a throw.
            if (throwMoveCheck ||
            !getBotReady ||
            isAllThrow)
            {
                networkTimerGaugeImage.transform.parent.gameObject.SetActive(false);
                yield return null;
                continue;
            }
            else
            {
                networkTimerGaugeImage.transform.parent.gameObject.SetActive(true);
            }

            // ネットモードだかつ相手がターンになっているのに自分の時間パラメータが現在のターンと同じだったら
            if (
            getBotReady &&
            botNowTurn != nowSumTurn)
            {
                // ターンのカウントを更新
                nowSumTurn = botNowTurn;
                // 初期化
                InitNetTime();
                Debug.Log("現在の総ターン数" + nowSumTurn);
            }

            // The first ready pass ends the cut-in and, if the bot opens, starts its first turn,
            // since no GamePrepare has run yet to do it.
            if (!startAnimationEnd)
            {
                startAnimationEnd = true;
                greetingButtonParent.gameObject.SetActive(true);
                greetingOpenButton.gameObject.SetActive(true);

                cutinEnd = true;
                CutinEnd();

                if (isBOT && !IsNetworkMyTurn)
                {
                    if (!(player1GameEnd && player2GameEnd))
                    {
                        StartCoroutine(BotOperationRoutine());
                    }
                }
            }

            if (!initNetworkTime)
            {
                // ターンの終了時刻を設定
                initNetworkTime = true;
                InitNetTime();
                networkTimerGaugeImage.transform.parent.gameObject.SetActive(netPlay);
            }

            float restTime = GetRestTime();
            // 時間切れ
            if (restTime <= 0f)
            {
                // Local timeouts follow the online rules: a gutter each time, and resignation on
                // the third in a row.
                if (IsNetworkMyTurn)
                {
                    TimeUpCount++;
                    player.ThrowCancelDirect(PlayerResetPosGet());

                    // 3回続けて時間が切れたらタイムアウトで負け
                    if (TimeUpCount < 3)
                    {
                        ForcedGutter();
                        Debug.Log("TimeUp 1: Safe 1");

                    }
                    else
                    {
                        onlineTimeOutResult = true;
                        Resignation();
                        Debug.Log("TimeUp 1: Out 1");
                    }
                }
                else if (!isBOT)
                {
                    TimeUpCount++;
                    player.ThrowCancelDirect(PlayerResetPosGet());

                    // 3回続けて時間が切れたらタイムアウトで負け
                    if (TimeUpCount < 3)
                    {
                        ForcedGutter();
                        Debug.Log("TimeUp 1: Safe 1");

                    }
                    else
                    {
                        onlineTimeOutResult = true;
                        Resignation();
                        Debug.Log("TimeUp 1: Out 1");
                    }

                    if (restTime <= -0.8f &&
                    !gameEndOnline)
                    {
                        if (!NetworkManagerCustom.Instance.networkPauseFlg)
                        {
                            onlineTimeOutResult = true;
                            GameEndOnline(0, true, false);
                            Debug.Log("TimeUp 2: Out 2");
                        }
                        else
                        {
                            onlineTimeOutResult = true;
                            NetworkManagerCustom.Instance.DisconnectResult(false);
                            Debug.Log("TimeUp 2: Out 1");
                        }
                    }
                    else
                    {
                        Debug.Log("TimeUp 2: Safe 2");
                    }
                }
                // BOTモードだったら
                else
                {
                    // On the bot's turn, time past zero is only counted up; once ten seconds have
                    // accumulated, the turn is forced to a gutter.
                    botTimeOut += Time.deltaTime;
                    if (botTimeOut >= 10f)
                    {
                        player.ThrowCancelDirect(PlayerResetPosGet());
                        ForcedGutter();
                        Debug.Log("BOT強制タイムアウト");
                    }
                }
            }

            // ゲージバーの更新
            networkTimerGaugeImage.fillAmount
                = restTime / limitTimeHandi;

            // 他者から増やしたの情報が来たら
            if (enemyIncreaseTime != -1)
            {
                netPlayFinishTime += enemyIncreaseTime;
                limitTimeHandi = GetRestTime();
                enemyIncreaseTime = -1;
            }

            if (!resultEnd)
            {
                if (restTime <= 0f)
                {
                    SoundManager.StopSe(SoundName.Se.SE_time.ToString());
                }
                else if (restTime <= 10 &&
                    (int)restTime != timeLimitNearTime)
                {
                    SoundManager.StopSe(SoundName.Se.SE_time.ToString());
                    SoundManager.PlaySe(SoundName.Se.SE_time);
                    timeLimitNearTime = (int)restTime;
                }

                if (restTime <= 5)
                {
                    int restTimeInt =
                        ((int)restTime) + 1;

                    if (restTimeInt < 0)
                    {
                        restTimeInt = 0;
                    }

                    onlineTimeCountText.text =
                        restTimeInt.ToString();

                    if (NowCharacterModelController != null &&
                        NowCharacterModelController.NowAnimating)
                    {
                        onlineTimeCountText.gameObject.SetActive(false);
                    }
                    else
                    {
                        onlineTimeCountText.gameObject.SetActive(true);
                    }
                }
                else
                {
                    onlineTimeCountText.gameObject.SetActive(false);
                }
            }

            yield return null;
        }
    }

    IEnumerator BotOperationRoutine()
    {
        botTimeOut = 0f;
        // Waits for the current character animation to finish, plus one more second, before the
        // bot starts aiming.
        while (NowCharacterModelController.NowAnimating)
        {
            if (gameEnd)
            {
                Debug.Log("Bot中断");
                yield break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        float speed = 0.3f;
        float xPercent = 0.5f;
        float yPercent = 0.3f;

        // The bot works in screen fractions, and (0.5, 0.3) is the starting touch.
        Vector2 touchPos =
            new Vector2(xPercent * Screen.width, yPercent * Screen.height);

        enemyTouchPos = touchPos;

        // It is not the local turn, so FlickThrowDown uses the enemyTouchPos just set. The
        // generated operations go through BotTapOperationReceive as if they came from the network.
        FlickThrowDown();

        BotTapOperationSend(touchPos, 0);
        yield return new WaitForSeconds(0.01f);

        Vector2 nowPercent = new Vector2(xPercent, yPercent);
        Vector2 targetPercent = new Vector2(xPercent, yPercent);

        float xPlus = 0f;
        float yPlus = 0f;

        bool throwRight = false;

        // The sign of the standing-pin balance biases the moves in phases 0 and 1.
        int deviation = RestPinDeviation();
        for (int l = 0; l < 4; l++)
        {
            switch (l)
            {
                // Phase 0 drags the ball up to 0.1 of the screen width sideways, toward the sign
                // of the deviation.
                case 0:

                    xPlus = UnityEngine.Random.Range(-0.1f, 0.1f);
                    yPlus = 0f;

                    if (deviation > 0)
                    {
                        xPlus = Mathf.Abs(xPlus);
                    }
                    else if (deviation < 0)
                    {
                        xPlus = -Mathf.Abs(xPlus);
                    }

                    break;

                // Phase 1 aims with a random turn within ±0.2, or a fixed ±1.5 when the pins are
                // unbalanced. throwRight records a non-negative turn, and the touch restarts from
                // (0.5, 0.3).
                case 1:
                    xPlus = UnityEngine.Random.Range(-0.2f, 0.2f);
                    yPlus = 0f;

                    if (deviation > 0)
                    {
                        xPlus = 1.5f;
                    }
                    else if (deviation < 0)
                    {
                        xPlus = -1.5f;
                    }

                    if (xPlus >= 0)
                    {
                        throwRight = true;
                    }

                    xPercent = 0.5f;
                    yPercent = 0.3f;

                    nowPercent = new Vector2(xPercent, yPercent);
                    targetPercent = new Vector2(xPercent, yPercent);

                    break;

                // Phase 2 pulls down 0.17 plus a stretch share: changeValue is -(0.13 × r / 100),
                // with r between the bot's stretch bounds. Example: r = 50 gives -0.065, so the
                // target y is 0.3 - 0.235 = 0.065.
                case 2:

                    xPlus = 0f;
                    yPlus = -0.17f;

                    float changeValue =
                        -((0.3f + yPlus) * UnityEngine.Random.Range(botMst.stretch_min, botMst.stretch_max) / 100f);

                    yPlus += changeValue;
                    Debug.Log(changeValue.ToString());
                    break;

                // Phase 3 swings up to 0.2 sideways, with the sign flipped when throwRight is set.
                case 3:

                    xPlus = UnityEngine.Random.Range(0f, 0.2f);
                    yPlus = 0f;

                    if (throwRight)
                    {
                        xPlus *= -1;
                    }

                    break;
            }

            targetPercent = new Vector2(xPercent + xPlus, yPercent + yPlus);

            bool moveCheck = false;
            // Moves toward the target at 0.3 screen fractions per second, converting each step to
            // pixels and world space and sending it as an operation. Only phase 0 moves the ball
            // itself, through BallMoveCheck and BotBallMoveUpdate, with code 1.
            while (Vector2.Distance(nowPercent, targetPercent) > 0.001f)
            {
                if (gameEnd)
                {
                    Debug.Log("Bot中断");
                    yield break;
                }
                nowPercent = Vector2.MoveTowards(nowPercent, targetPercent, Time.deltaTime * speed);

                xPercent = nowPercent.x;
                yPercent = nowPercent.y;

                touchPos =
                    new Vector2(xPercent * Screen.width, yPercent * Screen.height);

                Vector2 worldPos =
                canvasCamera.ScreenToWorldPoint(
                    new Vector3(touchPos.x, touchPos.y, 0f));

                botTestPos.gameObject.transform.position =
                    new Vector3(
                        worldPos.x,
                        worldPos.y,
                        botTestPos.gameObject.transform.position.z);

                int controllNum = 0;
                if (l == 0)
                {
                    controllNum = 1;

                    if (!moveCheck)
                    {
                        moveCheck = true;
                        player.BallMoveCheck(true, touchPos);
                    }

                    player.BotBallMoveUpdate(worldPos);
                }

                BotTapOperationSend(
                    touchPos, controllNum);

                yield return null;

                // Every phase except the pull-down stops early once the predicted line points at a
                // pin.
                if (IsLineHitPin() &&
                    l != 2)
                {
                    Debug.Log("End");
                    break;
                }
            }

            if (l == 0)
            {
                player.BallMoveCheck(false, touchPos);
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.4f));
        }

        // Waits until the gauge has changed direction 3 to 5 times (int Range excludes 6), for at
        // most 1000 frames.
        int waitRand = UnityEngine.Random.Range(3, 6);
        int limitCount = 0;
        while (waitRand > gaugeMove.MoveChangeCount &&
            limitCount < 1000)
        {
            if (gameEnd)
            {
                Debug.Log("Bot中断");
                yield break;
            }
            limitCount++;
            yield return null;
        }

        int gaugeDifferenceCountLimit = 0;
        // Then waits until the gauge error is within GetPercentValue × half a random gap from the
        // bot master, again capped at 1000 frames, and then releases the flick.
        float rndGap = UnityEngine.Random.Range(botMst.gap_min, botMst.gap_max) / 2f;
        // ゲージの誤差が少し大きかったら
        while (System.Math.Abs(gaugeMove.GetDifferenceCheck()) > gaugeMove.GetPercentValue * rndGap &&
            gaugeDifferenceCountLimit < 1000)
        {
            if (gameEnd)
            {
                Debug.Log("Bot中断");
                yield break;
            }
            gaugeDifferenceCountLimit++;
            yield return null;
        }

        if (gameEnd)
        {
            Debug.Log("Bot中断");
            yield break;
        }

        FlickThrowUp();
    }

    void BotTapOperationSend(Vector2 touchPos, int sendNumber = 0)
    {
        // Sends the Player's operation string straight into the local parser instead of over the
        // network.
        string sendMessage = player.OperationSendData(touchPos, sendNumber);
        BotTapOperationReceive(sendMessage);
    }

    public void BotTapOperationReceive(string s)
    {
        // Parses like TapOperationReceive, except that modes outside 0 to 2 leave the position at
        // zero and only mode 0 retargets the mirrored touch interpolation.
        string[] splitTapSt = s.Split('_');

        // ラジコン操作してるか
        bool radioMode = false;
        if (!string.IsNullOrEmpty(splitTapSt[1]))
        {
            int radioModeInt = 0;
            if (int.TryParse(
                    splitTapSt[1],
                    out radioModeInt))
            {
                radioMode = radioModeInt == 1;
            }
        }

        // タップ操作してるか
        bool tapMode = false;
        if (!string.IsNullOrEmpty(splitTapSt[2]))
        {
            int tapModeInt = 0;
            if (int.TryParse(
                    splitTapSt[2],
                    out tapModeInt))
            {
                tapMode = tapModeInt == 1;
            }
        }

        // ラジコンタップじゃなかったら
        int sendModeNumber = 0;
        if (!string.IsNullOrEmpty(splitTapSt[3]))
        {
            int sendModeInt = 0;
            if (int.TryParse(
                    splitTapSt[3],
                    out sendModeInt))
            {
                sendModeNumber = sendModeInt;
            }
        }

        Vector2 touchPos = Vector2.zero;
        if (!string.IsNullOrEmpty(splitTapSt[0]))
        {
            string[] touchVector = splitTapSt[0].Split(',');

            if (!string.IsNullOrEmpty(touchVector[0]))
            {
                float touchX = 0f;
                if (float.TryParse(
                     touchVector[0],
                     NumberStyles.Float, CultureInfo.InvariantCulture,
                     out touchX))
                {
                    if (sendModeNumber == 0)
                    {
                        touchPos.x = Screen.width * touchX;
                    }
                    else if (sendModeNumber == 1 || sendModeNumber == 2)
                    {
                        touchPos.x = touchX;
                    }
                }
            }

            if (!string.IsNullOrEmpty(touchVector[1]))
            {
                float touchY = 0f;
                if (float.TryParse(
                     touchVector[1],
                     NumberStyles.Float, CultureInfo.InvariantCulture,
                     out touchY))
                {
                    if (sendModeNumber == 0)
                    {
                        touchPos.y = Screen.height * touchY;
                    }
                    else if (sendModeNumber == 1 || sendModeNumber == 2)
                    {
                        touchPos.y = touchY;
                    }
                }
            }
        }

        if (sendModeNumber == 0)
        {
            moveEnemyStartPos = enemyTouchPos;
            receiveEnemyPos = touchPos;
        }

        player.ReceiveEnemyPlayer(touchPos,
                                  radioMode,
                                  tapMode,
                                  sendModeNumber);
    }

    /// <summary>
    /// Builds the same shot format as BallShootSend and hands it to BotBallShootReceive, which
    /// fills the ball and throws.
    /// </summary>
    void BotBallShootSend()
    {
        // 投球するときの必要パラメータを送信
        string sendMessage = ball.ThrowPower.ToString(CultureInfo.InvariantCulture) + ",";

        sendMessage += ball.
           XthrowPower.ToString(CultureInfo.InvariantCulture) + ",";

        sendMessage += ball.YTorque.ToString(CultureInfo.InvariantCulture) + ",";
        sendMessage += ball.XPosCheck().ToString(CultureInfo.InvariantCulture) + ",";
        sendMessage += (gaugeMove.SendDiffereceGet());
        BotBallShootReceive(sendMessage);
    }

    private void BotBallShootReceive(string s)
    {
        string[] ballMoveSt = s.Split(',');
        ball.ThrowPower = BallPowersSet(0, ballMoveSt);
        ball.XthrowPower = BallPowersSet(1, ballMoveSt);
        ball.YTorque = BallPowersSet(2, ballMoveSt);
        ball.XPosSet(BallPowersSet(3, ballMoveSt));

        // 軌道を予測できる地点まで配置
        ball.PredictionPosCheck();

        float sendPower = 0f;
        if (!string.IsNullOrEmpty(ballMoveSt[4]))
        {
            float powerNumber = 0f;
            if (float.TryParse(
                    ballMoveSt[4],
                    NumberStyles.Float, CultureInfo.InvariantCulture,
                    out powerNumber))
            {
                sendPower = powerNumber;
            }
        }

        float sendChangeCount = 0f;
        if (!string.IsNullOrEmpty(ballMoveSt[5]))
        {
            float changeCountNumber = 0f;
            if (float.TryParse(
                    ballMoveSt[5],
                    NumberStyles.Float, CultureInfo.InvariantCulture,
                    out changeCountNumber))
            {
                sendChangeCount = changeCountNumber;
            }
        }

        gaugeMove.ReceiveDifferenceSet(sendPower, sendChangeCount);
        Throw();
    }

    bool IsLineHitPin()
    {
        bool hitCheck = false;

        RaycastHit hit;
        // Takes the last segment of the ball's prediction line, so the line needs at least two
        // points, and casts a ray along it. The result is true only if the first collider hit is
        // tagged Pin.
        Vector3 first =
            ball.BallLineRenderer.GetPosition(
                ball.BallLineRenderer.positionCount - 2);

        Vector3 last =
          ball.BallLineRenderer.GetPosition(
              ball.BallLineRenderer.positionCount - 1);

        Vector3 diff = last - first;
        float length = diff.magnitude;
        Vector3 direction = diff / length;
        if (Physics.Raycast(first, direction, out hit, Mathf.Infinity))
        {
            GameObject gameObject = hit.transform.gameObject;
            if (gameObject != null)
            {
                if (gameObject.tag == "Pin")
                {
                    hitCheck = true;
                }
            }
        }

        return hitCheck;
    }

    int RestPinDeviation()
    {
        int deviation = 0;
        int x = 0;
        bool positionCheck = false;
        // Sums the standing pins by 1-based position: 2, 4, 7 and 8 count -1; 3, 6, 9 and 10 count
        // +1; 1 and 5 count 0. Example: with only pins 1, 2 and 4 standing, the sum is -2.
        for (int i = 0; i < pins.Length; i++)
        {
            if (pins[i].gameObject.activeSelf)
            {
                int pinPosition = i + 1;

                switch (pinPosition)
                {
                    case 2:
                        x -= 1;
                        break;

                    case 3:
                        x += 1;
                        break;

                    case 4:
                        x -= 1;
                        break;

                    case 6:
                        x += 1;
                        break;

                    case 7:
                        x -= 1;
                        break;

                    case 8:
                        x -= 1;
                        break;

                    case 9:
                        x += 1;
                        break;

                    case 10:
                        x += 1;
                        break;

                    default:
                        break;
                }

                if (pinPosition != 1 &&
                    pinPosition != 5)
                {
                    positionCheck = true;
                }

                deviation++;
            }
        }

        // A full rack returns 0. A sum of zero with some off-centre pin standing is replaced by a
        // random 1 or -1, so a rack with only pins 1 and 5 (or none) standing also returns 0.
        if (deviation == 10)
        {
            return 0;
        }
        else if (positionCheck &&
          x == 0)
        {
            x = UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
        }

        return x;
    }
    #endregion
}
