/*
 * Runs the startup load steps in order, drives a percentage gauge toward their progress, and then
 * moves to the tutorial game or the home scene. LoadInitialize raises the gauge target before each
 * step, and Update eases the shown value toward that target. Update also fails the run after 30
 * seconds of loading. A failing step calls ReLoadSet, which stops the load coroutine and later
 * opens a retry dialog. Retry reloads the Load scene, and because loadNumber is static the next
 * run resumes at the step that failed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;
using Firebase.Analytics;
using System;

/// <summary>
/// ゲーム起動時のデータをサーバーから取得
/// </summary>
public class LoadManager : MonoBehaviour
{
    [SerializeField] private Image loadGauge = null;
    [SerializeField] private Text loadPercentText = null;

    [SerializeField] private DialogOpenClose reloadCheckDialog = null;

    [SerializeField] private GeneralController generalController = null;

    /// <summary>
    /// Target percentage set by NowPercentCheck; loadNowPercent is the value on screen, which only
    /// moves toward the target in Update.
    /// </summary>
    private float nowPercentMax = 0;
    private float loadNowPercent = 0;

    /// <summary>
    /// Seconds of loading counted by Update; it is never reset in this class, so the 30-second
    /// limit covers the whole run of this instance.
    /// </summary>
    private float loadTimecheck = 0;

    /// <summary>
    /// reload is set once a step fails or times out, and it halts both loading and the gauge;
    /// reloadNow blocks a second retry tap.
    /// </summary>
    private bool reload = false;
    private bool reloadNow = false;

    private bool gaugeMoveEnd = false;
    /// <summary>
    /// Static so they outlive a scene reload: loadNumber is the next step to run and
    /// loadChallengeCount counts load attempts, and HomeMove resets both to zero.
    /// </summary>
    private static int loadNumber = 0;
    private static int loadMax = 0;

    private static int loadChallengeCount = 0;
    public  static bool LoadEnd = false;

    private IEnumerator LoadIEnumerator = null;

    private static User _user = new User();
    public static User User => _user;

    /// <summary>
    /// Order matters: LoginUser and SendReferrer use the GenerateId that RegisterUser may store,
    /// and HomeMove reads the box list that BoxLoad fills. With seven steps, the gauge target
    /// before each step is 0, 14.3, 28.6 and so on up to 85.7 percent.
    /// </summary>
    protected Func<IEnumerator>[] LoadInitializeProcess()
    {
        return new Func<IEnumerator>[]
        {
            GeneralLoad,
            RegisterUser,   // ユーザー登録
            LoginUser,      // ログイン
            SendReferrer,   // 流入取り
            BoxLoad,        // ボックス情報取得
            SetIdLoad,      // キャラクター設定
            TipsLoad        // TIPS取得
        };
    }

    private void Start()
    {
        // With no GenerateId, outside debug mode and with Diamond at 99998 or more, none of the
        // load steps start.
        if (string.IsNullOrEmpty(SaveData.GenerateId) && !GameController.IsDebug && SaveData.Diamond >= 99998)
        {
            return;
        }

        LoadEnd = false;
        reloadNow = false;
        // Each Start counts as one attempt, and ReloadDialogOpen uses the count to lengthen its
        // delay.
        loadChallengeCount++;
        LoadIEnumerator = LoadInitialize();
        StartCoroutine(LoadIEnumerator);
        StartCoroutine(PlayBGM());

        MainManager.Instance.DataBaseCheckNumber = 0;

        // 連続ログインミッション用
        // 連続ログイン8～24日目
        var continuousMeasurement = new ContinuousMeasurement(8, 24, "Login_8_24", null);
        continuousMeasurement.Measure();
    }

    private void Update()
    {
        // Once reload is set or the gauge has reached 100, neither the gauge nor the timeout runs
        // again for this instance.
        if (reload || gaugeMoveEnd)
        {
            return;
        }

        if (!gaugeMoveEnd)
        {
            // Each frame the value grows by 1 plus a tenth of the remaining gap and is then
            // clamped to the target. For example, from 0 toward 42.86 it moves by 5.29, so the
            // gauge eases in but still closes small gaps.
            loadNowPercent += 1 + Mathf.Abs(Mathf.Abs(nowPercentMax) - Mathf.Abs(loadNowPercent)) / 10;

            if (loadNowPercent > nowPercentMax)
            {
                loadNowPercent = nowPercentMax;
            }

            if (loadNowPercent >= 100)
            {
                gaugeMoveEnd = true;
                loadNowPercent = 100;
            }
            loadPercentText.text = ((int)loadNowPercent).ToString() + "%";
            loadGauge.fillAmount = loadNowPercent / 100f;
        }
        
        if (MarketInduction.MarketUpdateFlg)
        {
            return;
        }

        //データベースから情報の取得が終わったらタイマーを止める
        if(gaugeMoveEnd || nowPercentMax >= 100)
        {
            return;
        }

        // Reaching 30 counted seconds before every step has finished fails the run just as a
        // failing step would.
        loadTimecheck += Time.deltaTime;
        if (loadTimecheck >= 30)
        {
            ReLoadSet();
        }
    }

    /// <summary>
    ///　ロードの初期化
    /// </summary>
    private IEnumerator LoadInitialize()
    {
        // Steps run in turn from the static loadNumber, with the target set to i / total × 100
        // just before each one, so steps already done in an earlier attempt are skipped.
        var loadProcess = LoadInitializeProcess();
        int processCount = 1;
        
        // 読み込み失敗時もロードゲージが動いて50%以下で止まるため変更.
        if (null != loadProcess)
        {
            // 初期化メソッドの数を取得
            processCount = loadProcess.Length;

            // データ読み込みの初期化
            for (int i = loadNumber; i < processCount; i++)
            {
                // % 取得.
                NowPercentCheck(i, loadProcess.Length);

                // 処理の待機.
                yield return loadProcess[i]();

                // 問題がある場合抜ける.
                if (reload)
                {
                    break;
                }
                else
                {
                    // loadNumber advances only after a step finishes without setting reload, so a
                    // failed step is run again on the next attempt.
                    loadNumber++;
                }
            }
        }

        if (reload)
            yield break;

        // With every step done, loadNumber equals the step count and the target becomes 100, as in
        // 7 / 7 × 100.
        NowPercentCheck(loadNumber, loadProcess.Length);
        // The scene change waits for the displayed gauge, not only for the data, so the bar
        // visibly reaches 100%.
        while (gaugeMoveEnd == false)
        {
            yield return null;
        }

        // ゲージが100%になって移動するまでの間を作る
        yield return new WaitForSeconds(0.1f);

        if (reload)
            yield break;

        // ゲージが100%になったらシーン遷移
        HomeMove();
    }

    /// <summary>
    /// ユーザー登録および取得
    /// </summary>
    private IEnumerator RegisterUser()
    {
        // Registration runs only when no GenerateId is saved yet; an existing id goes straight on
        // to login.
        if (string.IsNullOrEmpty(SaveData.GenerateId))
        {
            bool loadClear = false;
            User.Register(
                (json) => 
                {
                    if (!string.IsNullOrEmpty(json.user.generateId))
                    {
                        SaveData.GenerateId = json.user.generateId;
                        Debug.Log("<color=#00ff7f>【GenerateID】 " + SaveData.GenerateId + "</color>");
                    }
                    // Completion is flagged even when the reply has no generateId, and in that
                    // case the saved value stays empty.
                    loadClear = true;
                },
                () =>
                {
                    ReLoadSet();
                });

            // On failure loadClear is never set; this loop ends only because ReLoadSet stops the
            // coroutine running it.
            while(loadClear == false)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// ユーザーのログイン
    /// </summary>
    private IEnumerator LoginUser()
    {
        bool loadClear = false;

        User.Login(
            (s) =>
            {
                Debug.Log("<color=#00ff7f>【GenerateID】 " + SaveData.GenerateId + "</color>");
                Debug.Log("【ユーザーログイン】 成功");
                InitializeFirebase(SaveData.GenerateId);
                loadClear = true;
            },
            () => 
            {
                Debug.Log("<color=#00ff7f>【GenerateID】 " + SaveData.GenerateId + "</color>");
                Debug.Log("<color=yellow>【ユーザーログイン】 失敗 : サーバーに接続不可またはtbl_userに該当のIDがない</color>");
                ReLoadSet();
            });

        while (loadClear == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// 流入経路を送る
    /// </summary>
    private IEnumerator SendReferrer()
    {
        // The referrer send is not waited on, so the step finishes in the same frame whatever the
        // server returns.
        var referrer = new Referrer();

        referrer.SendReferrerTypeUser(SaveData.GenerateId);
        yield break;
    }

    /// <summary>
    /// ボックス情報を取得
    /// </summary>
    private IEnumerator BoxLoad()
    {
        bool loadClear = false;

        var _box = new Box();

        _box.GettBoxMstList(
            (json) =>
            {
                // ボックスの情報をセットする
                MstDatas.BoxMstList = json.boxMstList;
                loadClear = true;
            },
            () =>
            {
                ReLoadSet();
            });
        while (loadClear == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// 各種情報を取得
    /// </summary>
    private IEnumerator GeneralLoad()
    {
        yield return generalController.GeneralGet(null);

        // FaildCheck being false is treated as a failed request and starts the reload path.
        if(generalController.FaildCheck == false)
        {
            ReLoadSet();
        }
    }

    /// <summary>
    /// TIPS情報を取得
    /// </summary>
    private IEnumerator TipsLoad()
    {
        yield return TipsManager.GetTips();
    }
    /// <summary>
    /// 初期ID設定
    /// </summary>
    private IEnumerator SetIdLoad()
    {
        FirstStartInitialize();

        EquipSet.CharactorSetInitialize();

        yield return null;
    }

    /// <summary>
    /// 初期ID設定
    /// </summary>
    private void FirstStartInitialize()
    {
        // Runs once per save, because SetIDInitialize is set to 1 at the end.
        // MstDatas.SetIDInitialize must hold at least seven ids, in the order head, face, body,
        // glove, accessory, shoes, ball; each one starts at level 1 with experience 1.
        if (SaveData.SetIDInitialize == 0)
        {
            int[] id = MstDatas.SetIDInitialize;

            // キャラクター初期設定
            SaveData.CharacterHeadID = id[0];
            CharacterPartsInitialize(id[0]);

            SaveData.CharacterFaceID = id[1]; 
            CharacterPartsInitialize(id[1]);

            SaveData.CharacterBodyID = id[2]; 
            CharacterPartsInitialize(id[2]);

            // グローブ初期設定
            SaveData.GloveID = id[3];
            EqipPartsInitialize(id[3]);

            // アクセサリー初期設定
            SaveData.AccessoryID = id[4];
            EqipPartsInitialize(id[4]);

            // シューズ初期設定
            SaveData.ShoesID = id[5];
            EqipPartsInitialize(id[5]);

            // ボール初期設定
            SaveData.BallID = id[6];
            BallInitialize(id[6]);

            SaveData.SetIDInitialize = 1;
        }
    }

    /// <summary>
    /// キャラクターパーツのレベルと経験値を初期化
    /// </summary>
    private void CharacterPartsInitialize(int id)
    {
        SaveData.CharacterLevelRecord(id, 1);
        SaveData.CharacterExpRecord(id, 1);
    }

    /// <summary>
    /// 装備のレベルと経験値を初期化
    /// </summary>
    private void EqipPartsInitialize(int id)
    {
        SaveData.EquipmentLevelRecord(id, 1);
        SaveData.EquipmentExpRecord(id, 1);
    }

    /// <summary>
    /// ボールのレベルと経験値を初期化
    /// </summary>
    private void BallInitialize(int id)
    {
        SaveData.BallLevelRecord(id, 1);
        SaveData.BallExpRecord(id, 1);
    }


    /// <summary>
    /// BGMを再生
    /// </summary>
    private IEnumerator PlayBGM()
    {
        // ローディング画面からロビーがBGMを止めるタイミングが同じなので間を少し開けた
        yield return new WaitForSeconds(0.3f);

        SoundManager.PlayBgm(SoundName.Bgm.BGM_home);
    }

    private void NowPercentCheck(float loadNumberCheck,float loadAllNumber)
    {
        nowPercentMax = (loadNumberCheck / loadAllNumber) * 100;
    }

    /// <summary>
    /// ゲームシーンへ移行
    /// </summary>
    private void HomeMove()
    {
        // The statics are reset so the next visit to the Load scene starts from the first step
        // with a fresh attempt count.
        LoadEnd = true;
        loadChallengeCount = 0;
        loadNumber = 0;
        
        //チュートリアルを始める
        if ((SaveData.TutorialEnd == 0) && (SaveData.TutorialPlayNumber <= 6))
        {
            // 試遊券の設定
            BoxManager.BoxIDs = new int[4];
            // The tutorial (TutorialEnd is 0 and TutorialPlayNumber is at most 6) uses the first
            // box whose bt is -1, or id 0 if none matches. Only slot 0 of the four is set; the
            // other slots stay 0.
            var boxId = 0;
            var boxMstList = MstDatas.BoxMstList;
            for (var i = 0; i < boxMstList.Count; i++)
            {
                if (boxMstList[i].bt == -1)
                {
                    boxId = boxMstList[i].i;
                    break;
                }
            }
            
            BoxManager.BoxIDs[0] = boxId;
            GameController.isTutorial = true;
            SceneChange.FadeInOut(SceneName.Game);
        }
        else
        {
            SceneChange.FadeInOut(SceneName.Home);
        }
    }

    private void InitializeFirebase(string userId)
    {
        // Firebaseの初期化
        Action initialize = () =>
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google"); 
            FirebaseAnalytics.SetUserId(userId);
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
        };

        // 必要なモジュールが揃っているかチェック
        var dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        // If the dependencies are already available, analytics starts at once. Otherwise
        // FixDependenciesAsync runs and its continuation checks again, logging an error if they
        // are still missing.
        if (dependencyStatus == Firebase.DependencyStatus.Available)
        {
            initialize();
        }
        else
        {
            // 必要なモジュールが揃っていないときは揃える
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    initialize();
                }
                else
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
    }

    /// <summary>
    /// ロードのリトライをする際に時間指定
    /// </summary>
    private void ReLoadSet()
    {
        // Only the first failure counts; later calls from other callbacks or from the timeout
        // return here, so the dialog opens once.
        if (reload)
        {
            return;
        }

        reload = true;
        //ロードを止める
        StopCoroutine(LoadIEnumerator);
        //ダイアログを出す関数
        StartCoroutine(ReloadDialogOpen());
    }

    /// <summary>
    /// ダイアログを出す
    /// </summary>
    private IEnumerator ReloadDialogOpen()
    {
        // The delay is the attempt count in seconds, plus 5 from the second attempt on: 1 s on the
        // first attempt, 7 s on the second and 8 s on the third.
        float addWaitTime = 5;
        if (loadChallengeCount <= 1)
        {
            addWaitTime = 0;
        }

        yield return new WaitForSeconds(loadChallengeCount + addWaitTime);
        reloadCheckDialog.Open();
    }

    /// <summary>
    /// リトライのボタンから
    /// </summary>
    public void ReLoad()
    {
        if (reloadNow)
        {
            return;
        }

        reloadNow = true;
        reloadCheckDialog.Close();
        // Reloads the Load scene; a LoadManager starting there resumes at the static loadNumber.
        SceneChange.FadeInOut(SceneName.Load);
    }

    /// <summary>
    /// ゲーム終了ボタン
    /// </summary>
    public void GameEnd()
    {
        Application.Quit();
    }
}
