/*
 * Runs the home screen: it checks the database version, loads the player's equipment, boxes, shop
 * and reward timers, and then drives the active home tab every frame. Awake sets up UI state and
 * selects tab 0. The Start coroutine then checks the version and waits for the box, reward and
 * shop loads before it sets dataBaseLoadEnd, which Update needs before it does any work. The
 * video-coin and free-box timers take times from the server through the shared UserTbl, and fall
 * back to times saved locally when a request fails. The SaveData flag VideoCoinSendClear marks a
 * video-coin time update that the server has not yet confirmed. The public methods are button
 * handlers, and some of them are debug tools that edit saved data directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using JALNEDOR;
using System;

public class HomeManager : MonoBehaviour
{
    /// <summary>
    /// Static, so every HomeManager instance and every caller through the class shares one UserTbl,
    /// which is created once when the class first loads.
    /// </summary>
    public static UserTbl UserTbl
    {
        get
        {
            return _userTbl;
        }
    }
    static UserTbl _userTbl = new UserTbl();

    /// <summary>
    /// Set in Awake so other objects can reach the home screen that is currently loaded.
    /// </summary>
    public static HomeManager Instance = null;

    public static bool IsViaHome = false;

    bool dataBaseLoadEnd = false;

    [SerializeField]
    StageManager stageManager;

    [SerializeField]
    BoxManager boxManager;

    [SerializeField]
    PageController pageController;

    [SerializeField]
    HomeTutorialManager tutorialParent;

    [SerializeField]
    EquipmentManager equipmentManager;

    [SerializeField]
    ShopManager shopManager;

    [SerializeField]
    ProfileManager profileManager;

    [SerializeField]
    GameObject[] homeObjects;

    [SerializeField]
    TabParent tabParent;
    /// <summary>
    /// Starts at -1 so the first HomeSelectAction(0, ...) in Awake is not rejected as a repeat
    /// selection. After that, 0 is the stage page, 1 is equipment and 2 is the shop, as the
    /// switches in Update and HomeSelectAction show.
    /// </summary>
    int homeSelectNumber = -1;

    [SerializeField]
    GameObject nonTouchFilter;

    [SerializeField]
    VideoCoinParent videoCoinFrame;

    [SerializeField]
    DialogOpenClose videoCoinCheckdialog;

    [SerializeField]
    GameObject videoCoinGetDialog;

    [SerializeField]
    FreeBoxParent freeBoxParent;

    [SerializeField]
    GiftWinodw giftWinodw;

    [SerializeField]
    IncentiveManager incentiveManager;

    [SerializeField]
    SecondRateDialog secondRateDialog;

    [SerializeField]
    GameObject[] offLineButtons;

    [SerializeField]
    GameObject boxSlotMaxDialog;

    [SerializeField]
    GameObject loadMoveDialog;

    [SerializeField]
    GameObject backGroundReturnDialog;

    [SerializeField]
    GameObject diamondFailureDialog;

    [SerializeField]
    GameObject coinFailureDialog;
    /// <summary>
    /// Amounts that were too large to pay, stored by DiamondFailure and CoinFailuer, so the shop
    /// marking calls can pass them on after the dialog is confirmed.
    /// </summary>
    int useDiamond;
    int useCoin;

    [SerializeField]
    GameObject dailyShopOpenDialog;
    /// <summary>
    /// Set in Initialize when the daily sale flag is still 0. StartCoroutine compares it with the
    /// flag after loading to decide whether to show the daily shop dialog.
    /// </summary>
    bool dailyOpenCheck = false;

    [SerializeField]
    CharacterModelController characterModelController;

    [SerializeField]
    CurrencyGetPerformance currencyGetPerformance;

    [SerializeField]
    GameObject exitDialog;

    [SerializeField]
    List<GameObject> exitCancelObjectList;

    /// <summary>
    /// Local wall-clock time taken when the app goes to the background. OnApplicationPause uses it
    /// when the app resumes.
    /// </summary>
    DateTime backGroundTime;

    [Header("Online")]
    [SerializeField]
    InputField registerInputField;
    [SerializeField]
    GameObject registerNameDialog;
    [SerializeField]
    GameObject updateDialog;
    [SerializeField]
    GameObject maintenanceDialog;
    [SerializeField]
    GameObject onlinePenaltyDialog;
    [SerializeField]
    GameObject matchingParent;
    /// <summary>
    /// True when the name dialog was opened from a match attempt, so NameRegistration goes on to
    /// start matching after a name is saved.
    /// </summary>
    bool justMatching = false;

    [Header("Debug")]
    [SerializeField]
    GameObject debugParent;
    [SerializeField]
    GameObject denugUIs;
    [SerializeField]
    GameObject mainDebugParent;
    [SerializeField]
    GameObject debugObje;
    [SerializeField]
    InputField timeInputField;
    bool debugActive = false;

    bool rewardLoadEnd = false;

    void Awake()
    {
        Instance = this;

        // The tutorial UI starts only when the tutorial is unfinished and has been played at least
        // once.
        if (SaveData.TutorialEnd == 0 && SaveData.TutorialPlayNumber >= 1)
        {
            tutorialParent.Initialize();
        }

        debugParent.SetActive(GameController.IsDebug);
        // Applies the debug flag at once, and turns all debug UI off when debug mode is disabled.
        DebugActiveAction();

        HomeManager.IsViaHome = true;
        // Blocks touches until StartCoroutine finishes loading or stops at the reload dialog.
        nonTouchFilter.SetActive(true);
        equipmentManager.EquipmentAwake();
        // Passes false for tagSelectMove, so opening the default tab here is told apart from a tap
        // on a tab.
        HomeSelectAction(0, false);
        GameController.BotStartFlg = false;

        // Hides the matching overlay, which also makes sure the matching BGM does not start here.
        SetNetworkLoadingDialog(false);
    }

    void Start()
    {
        SoundManager.PlayBgm(SoundName.Bgm.BGM_home);
        StartCoroutine(StartCoroutine());
    }

    IEnumerator StartCoroutine()
    {
        // Each visit to the home screen starts in offline mode.
        GameController.OnlineMode = false;

        MainManager.Loading(true);

        bool versionCheck = false;
        bool loadBack = false;
        // The stage page stays hidden until Initialize has jumped it to the saved stage.
        pageController.transform.parent.gameObject.SetActive(false);
        DataBaseVersion _dataBaseVersion = new DataBaseVersion();
        // The first successful check in a session records the server's database version. Later
        // checks compare against that value and ask for a reload if it has changed. A failed
        // request also asks for a reload.
        _dataBaseVersion.DataBaseVersioinCheck((json) =>
        {
            if (MainManager.Instance.DataBaseCheckNumber == 0)
            {
                MainManager.Instance.DataBaseVersion = json.dataBaseVersion.i;
                MainManager.Instance.DataBaseCheckNumber = 1;
            }
            else
            {
                if (MainManager.Instance.DataBaseVersion != json.dataBaseVersion.i)
                {
                    loadBack = true;
                }
            }
            versionCheck = true;
        },
        () =>
        {
            loadBack = true;
            versionCheck = true;
        });

        int timeOutCheck = 0;
        // Waits one frame at a time for either callback. After 600 frames with no answer it gives
        // up and treats the check as needing a reload.
        while (!versionCheck)
        {
            timeOutCheck++;
            if (timeOutCheck >= 600)
            {
                loadBack = true;
                break;
            }
            yield return null;
        }

        // When a reload is needed, the recorded version is cleared so the next check records a new
        // one. The loading indicator and touch filter are lifted so the player can press the
        // reload dialog.
        if (loadBack)
        {
            MainManager.Instance.DataBaseCheckNumber = 0;
            MainManager.Loading(false);
            loadMoveDialog.SetActive(true);
            nonTouchFilter.SetActive(false);
            yield break;
        }

        Initialize();

        giftWinodw.Initialize();

        // The incentive setup runs only when RateCheck(0) returns false.
        if (secondRateDialog.RateCheck(0) == false)
        {
            incentiveManager.Initialize();
        }

        DataLoad();

        int timeOutCount = 0;
        // The loop waits for all three loads but gives up after 3000 frames, so the home screen
        // unlocks even if one flag never becomes true.
        while (boxManager.InitializeLoadEnd == false || rewardLoadEnd == false || shopManager.InitializeLoadEnd == false)
        {
            timeOutCount++;
            if (timeOutCount >= 3000)
            {
                break;
            }
            yield return null;
        }
        dataBaseLoadEnd = true;
        // The dialog appears only when the daily sale flag was 0 at Initialize and is 1 after
        // loading. That means it shows once, on the visit where the flag changes.
        if (dailyOpenCheck && SaveData.DailySaleOpenCheck == 1)
        {
            StartCoroutine(DailySaleOpne());
        }

        MainManager.Loading(false);
        nonTouchFilter.SetActive(false);
    }

    void Initialize()
    {
        tabParent.Initialize(homeSelectNumber);

        int stageSelectID = SaveData.StageSelect;

        // Read here, before the loads that follow, so StartCoroutine can detect whether the flag
        // changed during loading.
        dailyOpenCheck = SaveData.DailySaleOpenCheck == 0 ? true : false;

        stageManager.Initialize();
        pageController.Init();

        // The page controller must be initialised before it jumps, and the jump happens before the
        // parent is shown, so the saved stage is already in place when the page appears.
        pageController.JumpPage(stageSelectID, true);
        pageController.MoveObj();
        pageController.transform.parent.gameObject.SetActive(true);

        NetworkManagerCustom.FriendReset();
    }

    public void DataLoad()
    {
        // Each character part ID is placed at its array index as the slot number. The ball is set
        // on its own slot, ItemType.Ball, from a separate field.
        int[] equipIDs = PlayerParameter.MyCharacterID;
        for (int i = 0; i < equipIDs.Length; i++)
        {
            equipmentManager.ItemSetID(i, equipIDs[i]);
        }
        equipmentManager.ItemSetID((int)ItemType.Ball, PlayerParameter.MyBallID);
        equipmentManager.HearColorChenge(SaveData.HearColorNumber);
        EquipRefresh();

        UserTbl.GetHomeInfo((json) =>
        {
            // While a video-coin update is still unconfirmed, the saved local time is used instead
            // of the time from the server.
            if (SaveData.VideoCoinSendClear == 1)
            {
                VideoLocalSet();
            }
            else
            {
                DateTime getTime = json.getHomeInfo.GetVideoCoinTime;
                VideoCoinSettingAction(getTime, DateTime.Parse(json.serverDateTime));
                SaveData.VideoCoinSendClear = 0;
            }

            FreeBoxSet(json.getHomeInfo.GetFreeBoxTime, DateTime.Parse(json.serverDateTime));
            // rewardLoadEnd is set in both callbacks. Only the success path passes server data on
            // to the box and shop managers, so after a failure the wait in StartCoroutine depends
            // on their own flags or on the frame cap.
            rewardLoadEnd = true;
            boxManager.BoxManagerInitialize(true, json.getHomeInfo.gi, json.getHomeInfo.bs, json.serverDateTime);
            shopManager.Initialize(true, json.getHomeInfo.ds, json.serverDateTime);
        },
        () =>
        {
            VideoLocalSet();
            FreeBoxLocalSet();
            rewardLoadEnd = true;
        });
    }

    void Update()
    {
        // Nothing runs until StartCoroutine has finished or timed out, so the per-tab updates
        // never work on data that has not loaded.
        if (dataBaseLoadEnd == false)
        {
            return;
        }

        // Only the active tab's manager is updated. The box, tab, daily reset and countdown
        // updates below run on every tab.
        switch (homeSelectNumber)
        {
            case 0:
                pageController.PageControllerUpdate();
                break;
            case 1:
                equipmentManager.EquipmentUpdate();
                break;
            case 2:
                shopManager.ShopUpdate();
                break;
            default:
                break;
        }

        boxManager.BoxManagerUpdate();
        tabParent.TabUpdate();

        shopManager.DailyResetCountDown();
        if (videoCoinFrame != null)
        {
            videoCoinFrame.CountDownUpdate();
        }

        if (freeBoxParent != null)
        {
            freeBoxParent.CountDownUpdate();
        }

        // Escape (Android back) toggles the exit dialog, but only when no object in
        // exitCancelObjectList is active. This stops it from opening on top of another dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool checkOtherDialog = false;
            for (int i = 0; i < exitCancelObjectList.Count; i++)
            {
                if (exitCancelObjectList[i].gameObject.activeSelf == true)
                {
                    checkOtherDialog = true;
                    break;
                }
            }
            if (!checkOtherDialog)
            {
                exitDialog.gameObject.SetActive(!exitDialog.gameObject.activeSelf);
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            backGroundTime = DateTime.Now;
        }
        else
        {
            DateTime nowTime = DateTime.Now;

            // Measures the time spent in the background with the local clock, so changing the
            // device clock changes the result.
            TimeSpan totalSeconds = nowTime - backGroundTime;
            float getTime = (float)totalSeconds.TotalSeconds;

            // After 300 seconds or more away, the recorded database version is cleared and the
            // Load scene is started again.
            if (getTime >= 300)
            {
                MainManager.Instance.DataBaseCheckNumber = 0;
                MainManager.Loading(false);
                LoadMoveButton();
            }
            else
            {
                // For shorter absences, the video-coin state is refreshed if the year, month or
                // day number is higher than when the app was paused.
                if (nowTime.Year > backGroundTime.Year || nowTime.Month > backGroundTime.Month || nowTime.Day > backGroundTime.Day)
                {
                    VideoCoinSetting();
                }
            }
        }
    }

    public void HomeSelect(int number)
    {
        // Opening the shop tab from a tab button clears any shop marking left from an earlier
        // purchase attempt.
        if (number == 2)
        {
            MarkingReset();
        }

        HomeSelectAction(number, true);
    }

    public void HomeSelectAction(int number, bool tagSelectMove)
    {
        // Calls are ignored while the tab animation is running or when the tab is already
        // selected, so tab setup never runs twice for one tab.
        if (tabParent.GetTabMove == true || homeSelectNumber == number)
        {
            return;
        }

        homeSelectNumber = number;
        tabParent.TabChenge(homeSelectNumber);

        // Only the GameObject whose index equals the selected tab number stays active.
        for (int i = 0; i < homeObjects.Length; i++)
        {
            if (homeSelectNumber == i)
            {
                homeObjects[i].SetActive(true);
            }
            else
            {
                homeObjects[i].SetActive(false);
            }
        }

        switch (number)
        {
            case 0:
                break;
            case 1:
                equipmentManager.EquipmentInitialize();
                break;
            case 2:
                shopManager.ShopOpen(tagSelectMove);
                break;
            default:
                break;
        }
    }

    public void StageSelectChange(bool stageUp)
    {
        stageManager.StageSelectChenge(stageUp);
    }

    IEnumerator DailySaleOpne()
    {
        dailyShopOpenDialog.SetActive(true);
        // Shows the announcement for three seconds of scaled time, then moves the shop to the
        // daily page.
        yield return new WaitForSeconds(3.0f);
        shopManager.DailyShopMove();
        dailyShopOpenDialog.SetActive(false);
    }

    public void SlotInformationCheck(int slotNumber)
    {
        boxManager.SlotInformationCheck(slotNumber);
    }

    public void SlotInformationClose(bool soon)
    {
        boxManager.SlotInformationClose(soon);
    }

    public void UnLockStart()
    {
        boxManager.UnLockStart();
        SlotInformationClose(false);
    }

    public void UseDiaUnLock(int slotNumber)
    {
        boxManager.DiamondOpenBox(slotNumber);
        SlotInformationClose(true);
    }

    public void BoxOpen(int slotNumber)
    {
        boxManager.BoxOpen(slotNumber);
    }

    public void OfflineGameButton()
    {
        // Sets the stage's bet amount for the match. The bool that CoinBetCheck returns is not
        // read here.
        int betCoin = 0;
        CoinBetCheck(out betCoin);
        BattleReward.BetCoin = betCoin;
        Debug.Log("Bet: " + BattleReward.BetCoin);

        SceneChange.FadeInOut(SceneName.Game);

        // Resets Time.timeScale to 1 so a speed set with the debug field does not carry into the
        // game scene.
        DefaultTimeScaleSet();
    }

    public void OnePlayGameButton()
    {
        GameController.isOnePersonPlay = true;
        SceneChange.FadeInOut(SceneName.Game);

        DefaultTimeScaleSet();
    }

    public void BotGameButton()
    {
        // Sets the bot flag before taking the offline path. Awake clears this flag on the next
        // visit to the home screen.
        GameController.BotStartFlg = true;
        OfflineGameButton();
    }

    public void LoadMoveButton()
    {
        SceneChange.FadeInOut(SceneName.Load);
    }

    bool CoinBetCheck(out int betCoin)
    {
        bool check = false;
        // The bet comes from the master row at the index of the saved stage. It counts as
        // affordable when it is less than or equal to the coin count, for example a bet of 100
        // with 100 coins.
        betCoin = MstDatas.StageMsts[SaveData.StageSelect].betCoin;

        if (betCoin <= SaveData.CoinCount)
        {
            check = true;
        }
        return check;
    }

    public void OnLinePlayCheck()
    {
        int betCoin = 0;
        bool betSetCheck = CoinBetCheck(out betCoin);

        // In debug mode a match can start even when there are too few coins.
        if (!betSetCheck && GameController.IsDebug == false)
        {
            CoinFailuer(betCoin);
            return;
        }

        BattleReward.BetCoin = betCoin;
        Debug.Log("Bet: " + BattleReward.BetCoin);

        bool boxCheck = true;
        int[] boxIDs = BoxManager.BoxIDs;
        // boxCheck stays true only when every slot ID is non-zero, meaning all box slots are full.
        for (int i = 0; i < boxIDs.Length; i++)
        {
            if (boxIDs[i] == 0)
            {
                boxCheck = false;
                break;
            }
        }

        // The warning about full slots is shown at most five times. BoxSlotMaxBattke raises the
        // count each time the player chooses to battle anyway.
        if (boxCheck && SaveData.BoxSlotMaxCheck < 5)
        {
            boxSlotMaxDialog.SetActive(true);
            return;
        }

        FindInternetMatch();
    }

    public void BoxSlotMaxBattke()
    {
        boxSlotMaxDialog.SetActive(false);
        // Raising the count here is what limits the warning in OnLinePlayCheck to five showings.
        SaveData.BoxSlotMaxCheck++;
        FindInternetMatch();
    }

    public void DiamondFailure(int useDiamond)
    {
        this.useDiamond = useDiamond;
        diamondFailureDialog.SetActive(true);
    }


    public void CoinFailuer(int useCoin)
    {
        this.useCoin = useCoin;
        coinFailureDialog.SetActive(true);
    }

    public void HeaderDiamondShopMove()
    {
        MarkingReset();
        DiamondShopMoveAction();
    }

    public void DiamondShopMarkingMove()
    {
        MarkingReset();
        shopManager.DiamondShopMarking(useDiamond);
        // Closes the failure dialog when this call came from it. The header shop path does not go
        // through here.
        if (diamondFailureDialog.activeSelf)
        {
            diamondFailureDialog.SetActive(false);
        }
        DiamondShopMoveAction();
    }

    public void DiamondShopMoveAction()
    {
        shopManager.DiamondShopMove();
    }

    public void HeaderCoinShopMove()
    {
        MarkingReset();
        CoinShopMoveAction();
    }

    public void CoinShopMarkingMove()
    {
        MarkingReset();
        if (coinFailureDialog.activeSelf)
        {
            coinFailureDialog.SetActive(false);
        }
        shopManager.CoinShopMarking(useCoin);
        CoinShopMoveAction();
    }

    public void CoinShopMoveAction()
    {
        shopManager.CoinShopMove();
    }

    public void MarkingReset()
    {
        shopManager.MarkingReset();
    }

    public void DailyShopMove()
    {
        shopManager.DailyShopMove();
    }

    void FirstStartInitialize()
    {
        // Runs only while SetIDInitialize is 0. For each item type it saves the default ID,
        // records level 1 and experience 1 for that item, and writes the ID into PlayerParameter.
        // The flag is then set to 1, so later calls do nothing.
        if (SaveData.SetIDInitialize == 0)
        {
            int[] setIDInitialize = MstDatas.SetIDInitialize;

            SaveData.CharacterHeadID = setIDInitialize[(int)ItemType.Head];
            CharacterPartsInitialize(setIDInitialize[(int)ItemType.Head]);
            PlayerParameter.MyCharacterID[(int)ItemType.Head] = setIDInitialize[(int)ItemType.Head];

            SaveData.CharacterFaceID = setIDInitialize[(int)ItemType.Face];
            CharacterPartsInitialize(setIDInitialize[(int)ItemType.Face]);
            PlayerParameter.MyCharacterID[(int)ItemType.Face] = setIDInitialize[(int)ItemType.Face];

            SaveData.CharacterBodyID = setIDInitialize[(int)ItemType.Body];
            CharacterPartsInitialize(setIDInitialize[(int)ItemType.Body]);
            PlayerParameter.MyCharacterID[(int)ItemType.Body] = setIDInitialize[(int)ItemType.Body];

            SaveData.GloveID = setIDInitialize[(int)ItemType.Glove];
            EqipPartsInitialize(setIDInitialize[(int)ItemType.Glove]);
            PlayerParameter.MyCharacterID[(int)ItemType.Glove] = setIDInitialize[(int)ItemType.Glove];

            SaveData.AccessoryID = setIDInitialize[(int)ItemType.Accessory];
            EqipPartsInitialize(setIDInitialize[(int)ItemType.Accessory]);
            PlayerParameter.MyCharacterID[(int)ItemType.Accessory] = setIDInitialize[(int)ItemType.Accessory];

            SaveData.ShoesID = setIDInitialize[(int)ItemType.Shoes];
            EqipPartsInitialize(setIDInitialize[(int)ItemType.Shoes]);
            PlayerParameter.MyCharacterID[(int)ItemType.Shoes] = setIDInitialize[(int)ItemType.Shoes];

            SaveData.BallID = setIDInitialize[(int)ItemType.Ball];
            BallInitialize(setIDInitialize[(int)ItemType.Ball]);
            PlayerParameter.MyBallID = setIDInitialize[(int)ItemType.Ball];

            SaveData.SetIDInitialize = 1;
        }
    }

    void CharacterPartsInitialize(int id)
    {
        SaveData.CharacterLevelRecord(id, 1);
        SaveData.CharacterExpRecord(id, 1);
    }

    void EqipPartsInitialize(int id)
    {
        SaveData.EquipmentLevelRecord(id, 1);
        SaveData.EquipmentExpRecord(id, 1);
    }

    void BallInitialize(int id)
    {
        SaveData.BallLevelRecord(id, 1);
        SaveData.BallExpRecord(id, 1);
    }

    public void VideoCoinCheck()
    {
        videoCoinCheckdialog.Open();
    }

    public void VideoCoinGet()
    {
        // Everything in the callback runs after the rewarded ad reports success. The second
        // argument is null.
        AdReward.Instance.RewardStart(() =>
        {
            videoCoinCheckdialog.Close();
            // The flag is set before the request, so if the request fails it stays 1 and later
            // loads use the saved local time.
            SaveData.VideoCoinSendClear = 1;

            UserTbl.VideoCoinTimeUpdate((json) =>
            {
                VideoCoinGetAction(DateTime.Parse(json.serverDateTime));
                SaveData.VideoCoinSendClear = 0;
            },
            () =>
            {
                VideoCoinGetAction(DateTime.Now);
            });

            // Any exception from recording the history is swallowed, so a failure there does not
            // block the reward. The title array is indexed by the enum value minus one.
            try
            {
                GameHistory.VideoType videoType = GameHistory.VideoType.HomeVideoCoin;
                GameHistory.InsertVideo
                (
                    GameHistory.VideoTitleArray[(int)videoType - 1],
                    (int)videoType,
                    1,
                    VideoCoinParent.VideoGetCoinNum
                );
            }
            catch { }
        }, null);
    }

    void VideoCoinGetAction(DateTime nowTime)
    {
        videoCoinFrame.CoinGetAction();
        // Stored as a string, which VideoLocalSet parses again when the server cannot be reached.
        SaveData.VideoCoinCheckTime = nowTime.ToString();
        // Both times are the same, so the elapsed time is 0 and the countdown starts at the full
        // recovery time.
        VideoCoinRecoveryTimeCheck(nowTime, nowTime);
        videoCoinGetDialog.SetActive(true);
    }

    void VideoCoinSetting()
    {
        if (SaveData.VideoCoinSendClear == 1)
        {
            VideoLocalSet();
            return;
        }

        UserTbl.VideoCoinCheckTime((json) =>
        {
            DateTime getTime = json.videoCoinTime.GetVideoCoinTime;

            VideoCoinSettingAction(getTime, DateTime.Parse(json.serverDateTime));
            SaveData.VideoCoinSendClear = 0;
        },
        () =>
        {
            VideoLocalSet();
        });
    }

    void VideoLocalSet()
    {
        string videoCoinHistoryTime = SaveData.VideoCoinCheckTime;
        // A missing saved time leaves the default DateTime (year 1, month 1).
        // VideoCoinSettingAction treats that as a reset case.
        DateTime videoTime = new DateTime();
        if (!string.IsNullOrEmpty(videoCoinHistoryTime))
        {
            videoTime = DateTime.Parse(videoCoinHistoryTime);
        }
        VideoCoinSettingAction(videoTime, DateTime.Now);
    }

    void VideoCoinSettingAction(DateTime getTime, DateTime serverTime)
    {
        // A time with a small enough year and month is treated as never set, and the coin count is
        // reset. The default DateTime from VideoLocalSet always takes this branch.
        if (getTime.Year <= 2018 && getTime.Month <= 9)
        {
            VideoCoinReset();
        }
        else
        {
            // When the count is already at the maximum, the frame is shown with no countdown.
            if (SaveData.VideoCoinCheckCount >= ServerSave.VideoCoinMaxCount)
            {
                videoCoinFrame.VideoCoinSet(0, false, false);
            }
            else
            {
                VideoCoinTimeCheck(getTime, serverTime);
            }
        }
    }
    /// <summary>
    /// 表示動画を何時にみたか取る
    /// </summary>
    /// <param name="oldCheckTime">取ってきた時間</param>
    /// <param name="nowTime">現在時間</param>
    void VideoCoinTimeCheck(DateTime oldCheckTime, DateTime nowTime)
    {
        // Resets the count when the year, month or day number of the current time is greater than
        // that of the stored time.
        if (oldCheckTime.Year < nowTime.Year || oldCheckTime.Month < nowTime.Month || oldCheckTime.Day < nowTime.Day)
        {
            VideoCoinReset();
        }
        else
        {
            VideoCoinRecoveryTimeCheck(nowTime, oldCheckTime);
        }
    }

    public void VideoCoinRecoveryTimeCheck(DateTime nowTime, DateTime videoCheckTime)
    {
        float gettime = 0;
        bool timeView = false;
        bool resetTime = false;
        int timeLimit = ServerSave.VideoCoinRecoverySecond;

        TimeSpan totalSeconds = nowTime - videoCheckTime;
        // Remaining recovery time. For example, with a 3600-second limit and 600 seconds elapsed,
        // gettime is 3000.
        gettime = timeLimit - (float)totalSeconds.TotalSeconds;

        DateTime nextday = nowTime.AddDays(1);
        // Seconds from nowTime to the next local midnight. At 23:30 this is 1800.
        float nextTime = (float)(new DateTime(nextday.Year, nextday.Month, nextday.Day) - nowTime).TotalSeconds;

        // When no coins are left, or when the recovery would end after midnight, the countdown is
        // set to end at midnight instead and marked as a reset. In the example above, 1800 is less
        // than 3000, so gettime becomes 1800. When gettime is 0 or less and coins remain, no
        // countdown is shown.
        if (SaveData.VideoCoinCheckCount <= 0 || (0 < gettime && nextTime < gettime))
        {
            gettime = nextTime;
            timeView = true;
            resetTime = true;
        }
        else if (0 < gettime)
        {
            timeView = true;
        }

        videoCoinFrame.VideoCoinSet(gettime, timeView, resetTime);
    }

    public void VideoCoinReset()
    {
        // Marked as pending until the server confirms. Both paths restore the count to its
        // maximum, so the reset happens even when offline.
        SaveData.VideoCoinSendClear = 1;
        UserTbl.VideoCoinTimeUpdate((json) =>
        {
            SaveData.VideoCoinCheckCount = ServerSave.VideoCoinMaxCount;
            SaveData.VideoCoinCheckTime = json.serverDateTime;
            VideoCoinResetActoin();
            SaveData.VideoCoinSendClear = 0;
        },
        () =>
        {
            SaveData.VideoCoinCheckCount = ServerSave.VideoCoinMaxCount;
            SaveData.VideoCoinCheckTime = DateTime.Now.ToString();
            VideoCoinResetActoin();
        });
    }

    public void VideoCoinResetActoin()
    {
        videoCoinFrame.VideoCoinSet(0, false, false);
    }

    public void FreeBoxTimeGet()
    {
        UserTbl.FreeBoxCheckTime((json) =>
        {
            FreeBoxSet(json.freeBoxTime.GetFreeBoxTime, DateTime.Parse(json.serverDateTime));
        },
        () =>
        {
            FreeBoxLocalSet();
        });
    }

    void FreeBoxLocalSet()
    {
        string freeBoxOpenTime = SaveData.FreeBoxOpenTime;
        DateTime freeTime = new DateTime();
        if (!string.IsNullOrEmpty(freeBoxOpenTime))
        {
            freeTime = DateTime.Parse(freeBoxOpenTime);
        }
        FreeBoxSet(freeTime, DateTime.Now);
    }

    void FreeBoxSet(DateTime checkTime, DateTime nowTime)
    {
        // The same bound as for video coins: a time that was never set makes the free box
        // available at once.
        if (checkTime.Year <= 2018 && checkTime.Month <= 9)
        {
            freeBoxParent.FreeBoxSet(0, false);
        }
        else
        {
            TimeSpan totalSeconds = nowTime - checkTime;
            // For example, a 7200-second recovery with 7300 seconds elapsed gives -100, so the box
            // is available. With 3000 seconds elapsed, a 4200-second countdown is shown.
            float gettime = ServerSave.FreeBoxRecoverySecond - (float)totalSeconds.TotalSeconds;

            if (gettime <= 0)
            {
                freeBoxParent.FreeBoxSet(0, false);
            }
            else
            {
                freeBoxParent.FreeBoxSet(gettime, true);
            }
        }
    }

    public void FreeBoxSend()
    {
        // Only a successful response saves the open time and starts the countdown. A failed
        // request leaves the free box state unchanged.
        UserTbl.FreeBoxTimeUpdate((json) =>
        {
            SaveData.FreeBoxOpenTime = json.serverDateTime;
            freeBoxParent.FreeBoxSet(ServerSave.FreeBoxRecoverySecond, true);
        });
    }


    public void EquipRefresh()
    {
        characterModelController.ModelSet(PlayerParameter.MyCharacterID, PlayerParameter.MyHearColor);
    }

    /// <summary>
    /// キャラの表情のセット
    /// </summary>
    public void FaceEmotionCheck(ModelInformation.FaceType faceType)
    {
        characterModelController.FaceEmotionSet(faceType);
    }

    public void ModelIns(ItemType itemType, int mstNumber, Transform parent, out GameObject insObje, bool shaderSet = true)
    {
        equipmentManager.ModelIns(itemType, mstNumber, parent, out insObje, shaderSet);
    }

    /// <summary>
    /// オンラインで遊べるかのチェック
    /// </summary>
    public void FindInternetMatch()
    {
        // Checks run in order: maintenance or a missing generated ID stops first, then a server
        // version newer than the local one, then a missing user name. Matching starts only when
        // all three pass.
        if (SaveData.OnlineMaintenance == 1 || String.IsNullOrEmpty(SaveData.GenerateId))
        {
            maintenanceDialog.gameObject.SetActive(true);
            return;
        }

        if (SaveData.OnlineServerVersion > SaveData.OnlineLocalVersion)
        {
            updateDialog.gameObject.SetActive(true);
            return;
        }

        if (string.IsNullOrEmpty(SaveData.UserName))
        {
            justMatching = true;
            registerNameDialog.SetActive(true);
            try
            {
                // Tries to focus the name field at once. Any exception is ignored, so the dialog
                // still opens.
                registerInputField.OnSelect(null);
            }
            catch { }
            return;
        }

        NetworkManagerCustom.Instance.FindInternetMatch();
    }

    public void NameRegistration()
    {
        // An empty name is ignored and the dialog stays open. PlayerPrefs.Save writes the name to
        // disk immediately.
        if (registerInputField.text.Length > 0)
        {
            SaveData.UserName = registerInputField.text;
            PlayerPrefs.Save();
            registerNameDialog.SetActive(false);
            profileManager.Initialize();

            if (justMatching)
            {
                FindInternetMatch();
            }
        }
    }

    /// <summary>
    /// Clears justMatching so that saving a name from the profile does not start a match.
    /// </summary>
    public void NameChangeOnly()
    {
        justMatching = false;
        registerNameDialog.gameObject.SetActive(true);
    }

    public void NameRandom()
    {
        // Picks a name from the list for the current language. Random.Range with int arguments
        // excludes the upper bound, so every index is valid.
        string[] defaultName = MstDatas.RandomDefaultName[(int)Language.NowLanguage];
        int changeNumber = UnityEngine.Random.Range(0, defaultName.Length);
        registerInputField.text = defaultName[changeNumber];
    }

    public void SetNetworkLoadingDialog(bool active)
    {
        // Opening the overlay switches the music to the matching BGM. Closing it does not change
        // the music.
        if (matchingParent != null)
        {
            matchingParent.gameObject.SetActive(active);

            if (active)
            {
                SoundManager.StopBgm();
                SoundManager.PlayBgm(SoundName.Bgm.BGM_matching);
            }
        }
        else if (Application.loadedLevelName != SceneName.Game)
        {
            Debug.LogError("Loading Dialog is NULL: 2 + " + active + " " + Application.loadedLevelName);
        }
    }

    public void MatchingCancelButton()
    {
        SetNetworkLoadingDialog(false);
        NetworkManagerCustom.Instance.ForceDisconnect();
    }

    public void ItemForcedOpen()
    {
        // Debug unlock: master entries are taken as IDs 1 to N, and each one with level 0 is given
        // level 1 and experience 1. Items that already have a level are left alone.
        for (int i = 0; i < MstDatas.CharacterMsts.Length; i++)
        {
            if (SaveData.CharacterLevelLoad(i + 1) == 0)
            {
                SaveData.CharacterLevelRecord(i + 1, 1);
                SaveData.CharacterExpRecord(i + 1, 1);
            }
        }


        for (int i = 0; i < MstDatas.EquipmentsMsts.Length; i++)
        {
            if (SaveData.EquipmentLevelLoad(i + 1) == 0)
            {
                SaveData.EquipmentLevelRecord(i + 1, 1);
                SaveData.EquipmentExpRecord(i + 1, 1);
            }
        }

        for (int i = 0; i < MstDatas.BallMsts.Length; i++)
        {
            if (SaveData.BallLevelLoad(i + 1) == 0)
            {
                SaveData.BallLevelRecord(i + 1, 1);
                SaveData.BallExpRecord(i + 1, 1);
            }
        }
    }

    public void CoinAdd()
    {
        SaveData.CoinCount += 1000;
        currencyGetPerformance.CurrencyGetPerformanceStart(true);
    }

    public void CoinReset()
    {
        SaveData.CoinCount = 0;
    }

    public void DiamondAdd()
    {
        SaveData.Diamond += 1000;
        currencyGetPerformance.CurrencyGetPerformanceStart(false);
    }

    public void DiamondReset()
    {
        SaveData.Diamond = 0;
    }

    public void RateUp()
    {
        SaveData.AllRate += 50;
    }

    public void RateDown()
    {
        // Lowers the total rate by 50 but not below the sum of the per-stage rates. For example, a
        // total of 120 with stage rates adding up to 100 becomes 100, not 70.
        int rate = SaveData.AllRate;
        rate -= 50;
        int getAmount= 0;
        StageMst[] stageMst = MstDatas.StageMsts;
        for (int i = 0; i < stageMst.Length; i++)
        {
            getAmount += SaveData.StageGetRateLoad(stageMst[i].id);
        }

        if (rate < getAmount)
        {
            rate = getAmount;
        }

        SaveData.AllRate = rate;
    }

    public void StageTrophyMax()
    {
        // Sets the selected stage's rate to its maximum and then rebuilds AllRate as the sum over
        // all stages, so the total matches the stage values.
        StageMst[] stageMst = MstDatas.StageMsts;
        StageMst mst = MstDatas.StageMsts[SaveData.StageSelect];
        SaveData.StageGetRateRecord(mst.id, mst.getRateMax);

        int getAmount = 0;
        for (int i = 0; i < stageMst.Length; i++)
        {
            getAmount += SaveData.StageGetRateLoad(stageMst[i].id);
        }

        SaveData.AllRate = getAmount;
    }

    public void StageTrophyNon()
    {
        StageMst[] stageMst = MstDatas.StageMsts;
        StageMst mst = MstDatas.StageMsts[SaveData.StageSelect];
        SaveData.StageGetRateRecord(mst.id, 0);

        int getAmount = 0;
        for (int i = 0; i < stageMst.Length; i++)
        {
            getAmount += SaveData.StageGetRateLoad(stageMst[i].id);
        }

        SaveData.AllRate = getAmount;

        stageManager.Initialize();
    }

    public void DebugActiveChenge()
    {
        debugActive = !debugActive;
        DebugActiveAction();
    }

    void DebugActiveAction()
    {
        // When debug mode is off, debugActive is forced to false and every debug object is hidden,
        // whatever was toggled.
        if (GameController.IsDebug == false)
        {
            debugActive = false;
            DebugOff();
            return;
        }

        denugUIs.SetActive(debugActive);
        mainDebugParent.SetActive(debugActive);
        debugObje.SetActive(debugActive);
        equipmentManager.equipmentDebugParent.SetActive(debugActive);
        shopManager.debugParent.SetActive(debugActive);

        for (int i = 0; i < offLineButtons.Length; i++)
        {
            offLineButtons[i].SetActive(debugActive);
        }
    }

    public void StageMaxOpen()
    {
        // Unlocks every stage by setting the maximum to the last master index.
        SaveData.StageMax = MstDatas.StageMsts.Length - 1;

        stageManager.Initialize();
    }

    public void StageReset()
    {
        SaveData.DailySaleOpenCheck = 0;
        SaveData.StageMax = 0;
        RateReset();
        stageManager.Initialize();
    }

    public void RateReset()
    {
        // Clears the rates for stage IDs 1 to N, where N is the number of master rows, and sets
        // the total to 0.
        for (int i = 0; i < MstDatas.StageMsts.Length; i++)
        {
            SaveData.StageGetRateRecord(i + 1, 0);
        }
        SaveData.AllRate = 0;
    }

    public void PossessionItemReset()
    {
        for (int i = 0; i < MstDatas.CharacterMsts.Length; i++)
        {
            SaveData.CharacterLevelRecord(i + 1, 0);
            SaveData.CharacterExpRecord(i + 1, 0);
        }


        for (int i = 0; i < MstDatas.EquipmentsMsts.Length; i++)
        {
            SaveData.EquipmentLevelRecord(i + 1, 0);
            SaveData.EquipmentExpRecord(i + 1, 0);
        }

        for (int i = 0; i < MstDatas.BallMsts.Length; i++)
        {
            SaveData.BallLevelRecord(i + 1, 0);
            SaveData.BallExpRecord(i + 1, 0);
        }

        // Clearing the flag lets FirstStartInitialize give back the default items. The equipment
        // setup is then repeated in the same way as in DataLoad, so the model shows those
        // defaults.
        SaveData.SetIDInitialize = 0;
        FirstStartInitialize();

        int[] equipIDs = PlayerParameter.MyCharacterID;
        for (int i = 0; i < equipIDs.Length; i++)
        {
            equipmentManager.ItemSetID(i, equipIDs[i]);
        }
        equipmentManager.ItemSetID((int)ItemType.Ball, PlayerParameter.MyBallID);
        equipmentManager.HearColorChenge(SaveData.HearColorNumber);
        EquipRefresh();
    }

    public void TimeScaleChange()
    {
        if (timeInputField == null)
        {
            return;
        }

        string timeStr = timeInputField.text;
        float time = 0;

        // Text that cannot be parsed leaves the time scale unchanged.
        if (float.TryParse(timeStr, out time))
        {
            Time.timeScale = time;
        }
    }

    public void DefaultTimeScaleSet()
    {
        Time.timeScale = 1f;
    }

    public void SeCheck()
    {
        SoundManager.PlaySeOnShot(SoundName.Se.ME_ResultWin);
    }

    public void SeCheck2()
    {
        SoundManager.PlaySe(SoundName.Se.SE_crashfloor_low);
    }

    public void DebugOff()
    {
        debugParent.SetActive(false);
        mainDebugParent.SetActive(false);
        equipmentManager.equipmentDebugParent.SetActive(false);
        shopManager.debugParent.SetActive(false);

        for (int i = 0; i < offLineButtons.Length; i++)
        {
            offLineButtons[i].SetActive(false);
        }
    }

    public void DebugModeEnd()
    {
        GameController.IsDebug = false;
        DebugActiveAction();
    }

    public void DebugTutorialPlay()
    {
        // Replaces the slots with four empty ones and places the first box whose bt is -1 in slot
        // 0. If no box matches, slot 0 stays 0.
        BoxManager.BoxIDs = new int[4];

        int tutorialBoxID = 0;
        List<BoxMstDto> boxMst = MstDatas.BoxMstList;

        for (int i = 0; i < boxMst.Count; i++)
        {
            if (boxMst[i].bt == -1)
            {
                tutorialBoxID = boxMst[i].i;
                break;
            }
        }

        BoxManager.BoxIDs[0] = tutorialBoxID;
        GameController.isTutorial = true;
        OfflineGameButton();
    }

    public void DataReset()
    {
        // Keeps the generated ID across PlayerPrefs.DeleteAll, because FindInternetMatch needs it
        // for online play. The Load scene is then restarted with everything else cleared.
        string generateId = SaveData.GenerateId;
        MainManager.PlayTime = 0;
        PlayerPrefs.DeleteAll();
        SaveData.GenerateId = generateId;
        SceneChange.FadeInOut(SceneName.Load);
    }
}
