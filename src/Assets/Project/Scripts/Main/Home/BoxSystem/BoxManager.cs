/*
 * Keeps four reward-box slots in step with the server and with local save data, and runs the
 * unlock countdown for the one slot being opened. Slot state lives in two shared static arrays,
 * box IDs and open types (0 idle, 1 counting down, 2 ready to open), plus a reference time string.
 * Pending changes are built on copies, serialized as "ids_types_", sent through Box, and committed
 * in the send's success callback; every slot is then redrawn and the state saved.
 * BoxManagerInitialize loads or rebuilds this state, and BoxManagerUpdate, when ticked, runs the
 * countdown and the request timeout. A 35-second timer guards each slot update and also acts as a
 * busy flag, so further sends return at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ボックス管理
/// </summary>
public class BoxManager : MonoBehaviour
{
    /// <summary>
    /// ホームマネージャー
    /// </summary>
    [SerializeField, Tooltip("ホームマネージャー")]
    private HomeManager homeManager = null;
    /// <summary>
    /// 報酬ボックス
    /// </summary>
    [SerializeField, Tooltip("報酬ボックス")]
    private RewardBox rewardBox = null;


    /// <summary>
    /// 報酬ボックスデータベース取得
    /// </summary>
    private static JALNEDOR.Box _box = new JALNEDOR.Box();
    /// <summary>
    /// A single static client shared by all instances; the slot updates and the master lookup in
    /// this class go through it.
    /// </summary>
    public static JALNEDOR.Box Box => _box;

    /// <summary>
    /// 箱ステージデータ
    /// </summary>
    public static string BoxOpenTime = string.Empty;

    /// <summary>
    /// 開放カウント
    /// </summary>
    public static bool OpenCountDown = false;

    /// <summary>
    /// 開放カウント時間
    /// </summary>
    public static float OpenCountTime = 0.0f;

    /// <summary>
    /// 選択している数
    /// </summary>
    [SerializeField, Tooltip("選択している数")]
    private int selectNumber = 0;

    /// <summary>
    /// 取得した箱のIDリスト(サーバーから返された箱ID)
    /// </summary>
    public static int[] BoxIDs = new int[4] { 0, 0, 0, 0 };

    /// <summary>
    /// 問い合わせ中の選択リストナンバー
    /// </summary>
    private int selectCheckNumber = 0;


    /// <summary>
    /// 開放リミット時間
    /// </summary>
    private float maxOpenCountTime = 0.0f;

    /// <summary>
    /// 開放タイプ
    /// </summary>
    public static int[] boxOpenTypes = new int[4] { 0, 0, 0, 0 };


    /// <summary>
    /// 開放待機ボタンデータベースチェック
    /// </summary>
    private bool boxOpenLock = false;

    //エラー情報
    private bool boxReceptionError = false;

    /// <summary>
    /// 通信エラーようの確認用端末
    /// </summary>
    [SerializeField, Tooltip("通信エラーようの確認用端末")]
    private GameObject communicationErrorDialog = null;

    /// <summary>
    /// タイムアウトチェック
    /// </summary>
    private bool timeOutCheck = false;

    /// <summary>
    /// タイムアウトカウント
    /// </summary>
    private float timeOutCount = 0.0f;

    /// <summary>
    /// タイムアウト時の処理
    /// </summary>
    private Action timeOutFunction = null;

    /// <summary>
    /// 箱ステートチェック
    /// </summary>
    public int[] boxSlotChecks;

    /// <summary>
    /// 箱スロット(インスペクターから入れて)
    /// </summary>
    [SerializeField]
    private BoxSlot[] boxSlot = new BoxSlot[4];


    /// <summary>
    /// 箱情報ダイアログ
    /// </summary>
    [SerializeField, Tooltip("箱情報ダイアログ")]
    private BoxInformation boxInformationDialog = null;


    /// <summary>
    /// 時短するダイアモンドの使用分数
    /// </summary>
    [SerializeField, Tooltip("時短するダイアモンドの使用分数")]
    private int diamondUseMinutes = 10;


    /// <summary>
    /// 初期ロードの終了判断
    /// </summary>
    private bool initializeLoadEnd = false;
    /// <summary>
    /// Callers read this to know loading has finished; BoxManagerInitialize describes when it stays
    /// false.
    /// </summary>
    public bool InitializeLoadEnd { get => initializeLoadEnd; }


    /// <summary>
    /// ボックス初期化処理
    /// </summary>
    public void BoxManagerInitialize(bool communication, string serverGenerateid, string boxSlotCheck, string serverDateTime)
    {
        // Cleared first so InitializeLoadEnd reads false while loading. It becomes true on the
        // communication paths below or when a send finishes through CommunicationEndAction, and
        // stays false if neither the resend flag nor a saved GenerateId is present.
        initializeLoadEnd = false;

        selectNumber = 0; //開くボタン選択を０

        // CommunicationFailure sets BoxDateSendCheck to 1, so the locally saved slots are newer
        // than the server's; they are rebuilt from save data and sent again without moving the
        // reference time.
        if (SaveData.BoxDateSendCheck == 1)//前回の情報送信が出来なかったらローカルデータから読み込み
        {
            BoxStageLoad();
            UpdateBoxNonChengeTime(BoxIDs, boxOpenTypes); //前回送信できなかった分記録済みだから単純な時間チェック
        }
        else if (!string.IsNullOrEmpty(SaveData.GenerateId))
        {
            // The timer is armed with CommunicationFailureInitialize as its handler, but both
            // branches below clear it at once because the server result is already known when this
            // method runs.
            timeOutCheck = true;
            timeOutFunction = CommunicationFailureInitialize;

            if (communication)//通信が出来たら
            {
                timeOutCheck = false;
                if (!string.IsNullOrEmpty(serverGenerateid))
                {
                    // boxSlotCheck is the server's "ids_types_time" string, or null when no slots
                    // exist yet; serverDateTime is the server's current time, used to measure
                    // elapsed unlock time.
                    SetBoxSlot(boxSlotCheck, serverDateTime); //受け取ったデータで箱を作成
                    boxOpenLock = false;
                }
                else
                {
                    boxReceptionError = true;
                    Debug.Log("idが見つからない");
                }

                initializeLoadEnd = true;
            }
            else//通信が出来ない時は
            {
                timeOutCheck = false;
                // Without a server answer the local save is used and opening is locked, so every
                // slot action shows the error dialog instead of sending.
                CommunicationFailureInitialize();
                initializeLoadEnd = true;
            }
        }
    }

    /// <summary>
    /// 通信失敗時の初期化
    /// </summary>
    private void CommunicationFailureInitialize()
    {
        BoxStageLoad(); //ﾛｰｶﾙﾃﾞｰﾀから箱を作成
        boxOpenLock = true; //開放ロックをかける
        boxReceptionError = true;

        CommunicationError();
    }

    /// <summary>
    /// 箱マネージャーアップデート
    /// </summary>
    public void BoxManagerUpdate()
    {
        // Uses unscaled time, so a changed time scale does not slow the unlock. The slot index is
        // selectNumber - 1, which relies on a slot being selected whenever OpenCountDown is true.
        if (OpenCountDown)
        {
            OpenCountTime -= Time.unscaledDeltaTime; //カウント
            int slotNumber = selectNumber - 1;
            boxSlot[slotNumber].UnLockTimeCount(OpenCountTime);

            // The information dialog receives the same remaining time while it shows the running
            // box; a failed master lookup is only logged, so the frame continues.
            if (boxInformationDialog.NowOpenUpdateCheck)
            {
                try
                {
                    boxInformationDialog.NowUnlockTimeCheck(OpenCountTime, MstDatas.BoxMstList[BoxIDs[slotNumber] - 1].ot);
                }
                catch
                {
                    Debug.Log(selectCheckNumber + " : " + slotNumber);
                }
            }


            // Expiry waits until no request is in flight and the lock is clear; setting the lock
            // first makes this branch run once per expiry.
            if (OpenCountTime <= 0.0f && !boxOpenLock && !timeOutCheck)
            {
                boxOpenLock = true;
                SoundManager.PlaySe(SoundName.Se.SE_boxunlock);

                // Marks the slot ready (2) on a copy; no server call is made here. OpenSet runs
                // the callback first, which clears the lock again, so OpenSetAction's lock check
                // passes and it stops the countdown and clears selectNumber.
                int[] openType = OpenTypeCreate();
                openType[slotNumber] = 2;
                OpenSet(openType, () =>
                {
                    boxOpenLock = false;
                    boxOpenTypes = openType;
                    BoxSlotUIChenge(slotNumber);
                });
            }

        }

        if (timeOutCheck)
        {
            // Counts only while a request is pending. After 35 seconds without a reply the stored
            // handler (CommunicationFailure or CommunicationFailureInitialize) runs once and the
            // counter resets.
            timeOutCount += Time.unscaledDeltaTime;
            if(timeOutCount >= 35.0f)
            {
                timeOutCheck = false;
                timeOutCount = 0.0f;
                timeOutFunction?.Invoke();
            }
        }

        if (GameController.IsDebug)
        {
            // Debug builds expose the live BoxIDs through boxSlotChecks; array assignment shares
            // the same array rather than copying it.
            boxSlotChecks = BoxIDs;
        }
    }

    /// <summary>
    /// ボックスのスロットをセットアップ
    /// </summary>
    private void SetBoxSlot(string boxStates, string dateTime)
    {
        // Null means the server holds no slot data yet. Slot 0 receives the i of the first master
        // row whose bt is -1 (0 if there is none), the other slots stay empty, and the result is
        // sent; that send's callback redraws and saves.
        if(boxStates == null)//ボックスの初期設定
        {
            BoxIDs = new int[4] { 0, 0, 0, 0 };

            int BoxID = 0;
            var datas = MstDatas.BoxMstList;
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].bt == -1)
                {
                    BoxID = datas[i].i;
                    break;
                }
            }
            BoxIDs[0] = BoxID; 

            UpdateBoxSlot(BoxIDs, boxOpenTypes);
            Debug.Log("中身無い");
            return;
        }

        // For "3,0,5,0_0,1,0,0_<time>", BoxIDs become {3,0,5,0}, open types {0,1,0,0}, and the
        // type-1 entry at index 1 sets selectNumber to 2. Empty or unparsable entries keep the
        // slot's previous value. split[1] is always read and split[2] whenever a box is selected.
        int serverLeftSecond = 0;
        string[] split = boxStates.Split('_');
        string[] boxStateStr = split[0].Split(',');

        //IDスロット設定
        for (int i = 0; i < boxStateStr.Length; i++)
        {
            if (!string.IsNullOrEmpty(boxStateStr[i]))
            {
                int boxState;
                if (int.TryParse(boxStateStr[i], out boxState))
                {
                    BoxIDs[i] = boxState;
                }
            }
        }

        string[] boxOpenTypeStr = split[1].Split(',');

        //開放タイプスロット設定
        for (int i = 0; i < boxOpenTypeStr.Length; i++)
        {
            if (!string.IsNullOrEmpty(boxOpenTypeStr[i]))
            {
                int boxOpenType;
                if (int.TryParse(boxOpenTypeStr[i], out boxOpenType))
                {
                    boxOpenTypes[i] = boxOpenType;

                    // If several entries are 1, the last one becomes the selection.
                    if (boxOpenType == 1)
                    {
                        selectNumber = (i + 1); //選択番号を記録
                    }
                }
            }
        }

        if (selectNumber > 0) //もし選択中の箱が存在したら
        {
            //箱の時間を設定
            if (!string.IsNullOrEmpty(split[2]))
            {
                // Elapsed seconds are server now minus the stored box time; without a server time
                // the two are equal and nothing has elapsed.
                string boxTime = split[2];
                var boxlocalTime = DateTime.Parse(boxTime);
                BoxOpenTime = boxlocalTime.ToString();

                var serverTime = boxlocalTime;
                if (!string.IsNullOrEmpty(dateTime))
                {
                    serverTime = DateTime.Parse(dateTime);
                }
                else
                {
                    Debug.Log("時間がとれなかった");
                }

                TimeSpan localTime = serverTime - boxlocalTime;
                serverLeftSecond = (int)localTime.TotalSeconds;
            }
            else
            {
                // With no stored time, the countdown restarts in full from the server's current
                // time.
                BoxOpenTime = dateTime;
            }

            maxOpenCountTime = MstDatas.BoxMstList[BoxIDs[selectNumber - 1] - 1].ot; //上限時間が設定(スロット数値の計算はー１の必要がある)
            // Remaining equals limit minus elapsed: with an ot of 3600 and 1000 seconds elapsed,
            // OpenCountTime is 2600. With 4000 elapsed it is -400, so the slot is marked ready (2)
            // instead.
            OpenCountTime = maxOpenCountTime - serverLeftSecond;
            if (OpenCountTime <= 0.0f)
            {
                //受け取ったサーバー時間がリミット時間より大きかったら
                int selectnum = (selectNumber - 1);
                int[] openTypes = OpenTypeCreate();
                openTypes[selectnum] = 2;
                // The ready state is sent without changing the reference time; the countdown is
                // cleared and the new types committed only in the success callback.
                UpdateBoxNonChengeTime(BoxIDs, openTypes, () =>
                {
                    OpenCountDown = false;
                    OpenCountTime = 0.0f;
                    selectNumber = 0;
                    boxOpenTypes = openTypes;
                });
            }
            else
            {
                OpenCountDown = true; //開放カウントダウンスタート
            }
        }
        else
        {
            BoxOpenTime = dateTime;
        }

        // Redraws every slot from the parsed arrays and saves them.
        CommunicationEndAction();
    }

    /// <summary>
    /// 箱の情報更新
    /// </summary>
    public void UpdateBoxSlot(int[] ids, int[] openTypes, Action sendClearAction = null) //拡張性を高めるためにスロットを取る
    {
        // While a request is pending this call is dropped, and sendClearAction never runs.
        if (timeOutCheck) return;

        // For example, ids {3,0,5,0} and types {0,1,0,0} give "3,0,5,0_0,1,0,0_".
        string checkState = string.Empty;
        checkState += SlotIDCheck(ids);
        checkState += SlotOpenCheck(openTypes);

        //送信前に更新時間変更を禁止
        BoxSlotSendChange(0); //送信中にする

        MainManager.Loading(true);
        timeOutFunction = CommunicationFailure;
        timeOutCount = 0.0f;
        timeOutCheck = true;

        // If the reply has a non-empty generateid, sendClearAction runs before ids and openTypes
        // are committed by reference, and the server time becomes the new reference for later
        // elapsed-time checks. An empty generateid commits nothing, but the unchanged state is
        // still redrawn and saved.
        Box.UpdateRewardBoxSlot(checkState, (json) =>
        {
            MainManager.Loading(false);

            if (!string.IsNullOrEmpty(json.box.generateid))
            {
                //送信前の消去処理
                sendClearAction?.Invoke();

                BoxIDs = ids; //箱の状態を設定
                boxOpenTypes = openTypes;
                BoxOpenTime = DateTime.Parse(json.serverDateTime).ToString(); //箱の情報時間を変更(サーバー側から時間をもらっているので送信と受け取りの間にタイムラグはない)
            }
            else
            {
                Debug.Log("IDが見つからない");
            }

            MainManager.Loading(false);
            timeOutCheck = false;
            CommunicationEndAction();
        }, () =>
        {
            // On failure the send flag becomes 1 and the previous state is redrawn and saved, so
            // the next initialization resends it from save data.
            CommunicationFailure();
            MainManager.Loading(false);
            timeOutCheck = false;
        });
    }

    /// <summary>
    /// 箱の情報更新(時間カウントは無し)
    /// </summary>
    private void UpdateBoxNonChengeTime(int[] boxIds, int[] openTypes, Action sendClearAction = null)
    {
        // Same guard and flow as UpdateBoxSlot, but it sends the current BoxOpenTime and does not
        // replace it; the success callback does not check generateid.
        if (timeOutCheck) return;

        string checkState = string.Empty;
        checkState += SlotIDCheck(boxIds);
        checkState += SlotOpenCheck(openTypes);

        BoxSlotSendChange(0); //送信中にする

        MainManager.Loading(true);
        timeOutFunction = CommunicationFailure;
        timeOutCount = 0.0f;
        timeOutCheck = true;
        Box.UpdateRewardBoxNonOpen(checkState, BoxOpenTime, (json) =>
        {
            MainManager.Loading(false);
            sendClearAction?.Invoke();

            timeOutCheck = false;
            CommunicationEndAction();
        }, () =>
        {
            MainManager.Loading(false);
            CommunicationFailure();
            timeOutCheck = false;
        });
    }

    /// <summary>
    /// 通信処理の終了アクション
    /// </summary>
    private void CommunicationEndAction()
    {
        // Redraws every slot from the current arrays, saves them with the reference time, and sets
        // InitializeLoadEnd to true, whether the send succeeded or failed.
        for (int i = 0; i < boxSlot.Length; i++)
        {
            BoxSlotUIChenge(i);
            Debug.Log("色の変更");
        }

        BoxStateSave();
        initializeLoadEnd = true;
    }

    /// <summary>
    /// 通信失敗時の処理
    /// </summary>
    private void CommunicationFailure()
    {
        // Flag 1 tells the next BoxManagerInitialize to rebuild from save data.
        BoxSlotSendChange(1); //送信が失敗状態にする

        MainManager.Loading(false);
        Debug.LogError("通信に失敗しました。");

        CommunicationEndAction();
    }

    ////////////////////////////////////////////////////////////////確認処理

    /// <summary>
    /// 箱を開ける時に必要な確認
    /// </summary>
    private void UnLockCheck(int slotNumber) //スロットナンバーを取る
    {
        if (boxOpenLock)//通信が失敗していたら
        {
            CommunicationError();
            return;
        }

        if (selectNumber == 0) //現在実行中の選択箱がなければ
        {
            boxInformationDialog.UnLockSelectCheck(MstDatas.BoxMstList[BoxIDs[slotNumber] - 1]);
            // Stored 1-based so UnLockStart knows which slot to start.
            selectCheckNumber = slotNumber + 1;
        }
        else if (selectNumber - 1 != slotNumber) //実行中の箱以外は
        {
            // Another box is counting down, so the dialog also receives the diamond cost for this
            // slot.
            boxInformationDialog.OtherUnlockCheck(MstDatas.BoxMstList[BoxIDs[slotNumber] - 1], UseDiamondCheck(slotNumber), slotNumber);
        }
        else //実行中の箱の場合
        {
            boxInformationDialog.NowOpenCheck(OpenCountTime, MstDatas.BoxMstList[BoxIDs[slotNumber] - 1], UseDiamondCheck(slotNumber), slotNumber);
        }
    }

    /// <summary>
    /// 箱の開放開始処理
    /// </summary>
    public void UnLockStart()
    {
        if (boxOpenLock)//通信が失敗していたら
        {
            CommunicationError();
            return;
        }

        UnlockStartAction(() => //チュートリアル以外の場合
        {
            CommunicationError();
            MainManager.Loading(false);
        });
    }

    /// <summary>
    /// Tutorial variant: it does not check boxOpenLock, calls faildAction before showing the error,
    /// and passes clearAction to run after the countdown starts.
    /// </summary>
    public void UnLockStartTutorial(Action clearAction, Action faildAction) //チュートリアル時
    {
        UnlockStartAction(() =>
        {
            faildAction();
            CommunicationError();
            MainManager.Loading(false);
        }, clearAction);
    }

    /// <summary>
    /// 通常時とチュートリアル時の箱の開放開始処理
    /// </summary>
    /// <param name="clearAction"></param>
    /// <param name="faildAction"></param>
    private void UnlockStartAction(Action faildAction, Action clearAction = null)
    {
        // Uses the slot chosen in UnLockCheck. The master row is fetched by box ID, then open type
        // 1 is sent; only after that send succeeds is the slot made current and the countdown
        // started from the fetched ot value. If the send is skipped or fails, clearAction never
        // runs.
        int slotNumber = selectCheckNumber - 1;
        MainManager.Loading(true);

        Box.GetSelectBoxMst(BoxIDs[slotNumber], (json) =>
        {
            int mstSentakuTime = json.boxMst.ot;
            int[] openTypes = OpenTypeCreate(); //空の配列を作る
            openTypes[slotNumber] = 1; //送信するデータを作成

            UpdateBoxSlot(BoxIDs, openTypes, () =>
            {
                //選択解除前の色変更
                int culSelectNumber = selectCheckNumber - 1;
                selectNumber = selectCheckNumber;
                boxOpenTypes = openTypes; //新しい配列を代入
                BoxSlotUIChenge(culSelectNumber);

                maxOpenCountTime = mstSentakuTime;
                OpenCountTime = mstSentakuTime;
                OpenCountDown = true; //開放カウントダウンスタート

                MainManager.Loading(false);
                clearAction?.Invoke();
            });
        }, () =>
        {
            faildAction();
        });
    }

    /// <summary>
    /// 開放処理に入ったかの設置(特殊パターン限定から呼び出してね)
    /// </summary>
    private void OpenSet(int[] openTypes, Action sendClearAction = null)
    {
        // The callback runs before OpenSetAction. BoxManagerUpdate's callback clears boxOpenLock
        // here, which lets OpenSetAction reset the countdown instead of showing the error.
        sendClearAction?.Invoke();

        OpenSetAction();

        boxOpenTypes = openTypes; //新しい配列を代入
    }

    /// <summary>
    /// 開放開始処理
    /// </summary>
    private void OpenSetAction()
    {
        //通信が失敗していたら
        if (boxOpenLock)
        {
            CommunicationError();
            return;
        }

        //中継地点から開放時間までの流れ(普通の流れとは別)
        OpenCountDown = false;
        // Stopping the countdown and clearing the selection keeps BoxManagerUpdate from touching
        // the slot again.
        OpenCountTime = 0.0f;
        selectNumber = 0;
    }

    /// <summary>
    /// ボックスを開けたら呼び出す
    /// </summary>
    public void BoxOpen(int slotNumber, Action sendClearAction = null, int useDiamond = 0, int shortTime = 0)
    {
        if (boxOpenLock)//通信が失敗していたら
        {
            CommunicationError();
            return;
        }

        // Works on copies. The slot becomes empty (ID 0, type 0) only after rewardBox.OpenBox
        // calls back and the send succeeds; then the copies are committed and the result is shown
        // with the diamond count and skipped seconds.
        int[] boxIDsCheck = BoxIDsCreate();
        boxIDsCheck[slotNumber] = 0;
        int[] openTypes = OpenTypeCreate();
        openTypes[slotNumber] = 0;

        BoxOpenAciton(boxIDsCheck, slotNumber, () =>
        {
            UpdateBoxNonChengeTime(boxIDsCheck, openTypes, () =>
            {
                sendClearAction?.Invoke();

                BoxIDs = boxIDsCheck;
                boxOpenTypes = openTypes; //新しい配列を代入
                rewardBox.GachaResult(RewardBox.BoxOpenType.WinRewardBox, useDiamond, shortTime); //ボックスのロリポップ
            });
        });
    }

    /// <summary>
    /// 箱を開ける時に呼び出す
    /// </summary>
    private void BoxOpenAciton(int[] boxIDsCheck, int slotNumber, Action sendClearAction)
    {
        rewardBox.OpenBox(BoxIDs[slotNumber],
        () =>
        {
            // Redraws the slot from the still-uncommitted arrays before the send starts.
            BoxSlotUIChenge(slotNumber);
            sendClearAction();
        });
    }

    /// <summary>
    /// ボックスのUIを変更
    /// </summary>
    private void BoxSlotUIChenge(int slotNumber)
    {
        // check is true for an empty slot (ID 0) and is passed to the slot's view with the ID and
        // open type.
        var check = false;

        if (BoxIDs[slotNumber] == 0)
        {
            check = true;
        }

        boxSlot[slotNumber].BoxStateUIChenge(BoxIDs[slotNumber], boxOpenTypes[slotNumber], check);
    }

    /// <summary>
    /// ボックスの状態に応じて異なる行動を実行
    /// </summary>
    public void SlotInformationCheck(int slotNumber)
    {
        // Taps are ignored while rewardBox reports that a box is being opened.
        if (rewardBox.BoxOpenNow) //箱が開放中なら
        {
            return;
        }

        if (boxOpenLock)
        {
            CommunicationError();
            return;
        }

        if (BoxIDs[slotNumber] == 0)
        {
            //今は何もしない(ボックスのタップ禁止だから何かする必要がない)
        }
        else
        {
            //ボタン開放状態なら
            if (boxOpenTypes[slotNumber] == 2)
            {
                //ダイアログを開かずそのまま開ける
                BoxOpen(slotNumber);
            }
            else
            {
                boxInformationDialog.ActiveChenge(true); //情報画面のオブジェクトを箱のアクティブ状態分ひっくり返す
                UnLockCheck(slotNumber);
            }
        }
    }

    /// <summary>
    /// 箱情報ダイアログを閉じる
    /// </summary>
    public void SlotInformationClose(bool soon)
    {
        // soon selects the immediate close over ActiveChenge(false).
        if (soon)
        {
            boxInformationDialog.ActiveSoonFalse();
        }
        else
        {
            boxInformationDialog.ActiveChenge(false);
        }
    }

    /// <summary>
    /// ダイアモンドを使って箱を開ける時に実行
    /// </summary>
    public void DiamondOpenBox(int slotNumber)
    {
        if (boxOpenLock)
        {
            CommunicationError();
            return;
        }

        // With too few diamonds, the home manager is told the required amount and nothing is sent.
        int useDiamond = UseDiamondCheck(slotNumber);

        if (SaveData.Diamond < useDiamond)
        {
            homeManager.DiamondFailure(useDiamond);
            Debug.Log("ダイアモンドが足りない");
            return;
        }

        //ここからはダイアモンドを消費できた時の処理

        int shortTime = slotNumber == selectNumber - 1 ? (int)OpenCountTime : MstDatas.BoxMstList[BoxIDs[slotNumber] - 1].ot;

        // shortTime is the remaining seconds for the counting slot, otherwise the master ot value.
        // The callback runs only after the server accepts the emptied slot, so diamonds are
        // deducted and saved only then. For the counting slot it also clears the open type and
        // stops the countdown.
        BoxOpen(slotNumber, () =>
        {
            if (slotNumber == selectNumber - 1)
            {
                boxOpenTypes[slotNumber] = 0;
                BoxSlotUIChenge(slotNumber);
                OpenSetAction();
            }

            SaveData.Diamond -= useDiamond;
            if (useDiamond < 0)
            {
                SaveData.Diamond = 0;
            }
            PlayerPrefs.Save();

            // Records the spend together with the balance after deduction.
            JALNEDOR.GameHistory.InsertDiamondUse("箱時短", 2, useDiamond, SaveData.Diamond);
        }, useDiamond, shortTime);
    }

    /// <summary>
    /// 箱の時短に必要なダイアモンド数を算出するメソッド
    /// </summary>
    private int UseDiamondCheck(int slotNumber)
    {
        // Ceiling division of the seconds to skip by the seconds per diamond. With
        // diamondUseMinutes 10 the rate is 600, so 1500 seconds cost 3 (2 plus a remainder of
        // 300), 1200 cost exactly 2, and 0 costs 0. diamondUseMinutes must not be 0, because the
        // rate is a divisor.
        int useDiamond = 0; //算出ダイアモンド
        int boxTime = 0;

        int diamondUseRate = diamondUseMinutes * 60; //ダイアモンド1個あたりの秒数

        if (slotNumber == selectNumber - 1) //実行中のオープンナンバーが同じだったら
        {
            // For the running box, the fractional remaining seconds are truncated before rounding
            // up.
            boxTime = (int)OpenCountTime;
        }
        else
        { //開放時間そのまま算出
            boxTime = MstDatas.BoxMstList[BoxIDs[slotNumber] - 1].ot;
        }

        useDiamond = boxTime / (diamondUseRate); //使用ダイアモンドの算出
        if (boxTime % (diamondUseRate) != 0) //余りが出る場合は繰り上げ
        {
            useDiamond++;
        }

        return useDiamond;
    }

    /// <summary>
    /// 受け渡し中のプレファブインデックスを記録
    /// </summary>
    private void BoxSlotSendChange(int checkNumber)
    {
        // 0 is written before each send and 1 by CommunicationFailure; BoxManagerInitialize treats
        // 1 as an unsent local change.
        SaveData.BoxDateSendCheck = checkNumber;
    }

    /// <summary>
    /// セーブデータに記録
    /// </summary>
    public static void BoxStateSave()
    {
        // Static, so it can run without an instance. It writes each slot's ID and open type, then
        // the reference time string.
        for (int i = 0; i < BoxIDs.Length; i++)
        {
            SaveData.BoxSlotStateRecord(i, BoxIDs[i]);
        }

        for (int i = 0; i < boxOpenTypes.Length; i++)
        {
            SaveData.BoxSlotOpenTypeRecord(i, boxOpenTypes[i]);
        }

        //一時保存から終了しても時間を保持できるように
        SaveData.BoxOpenTime = BoxOpenTime;
    }

    /// <summary>
    /// セーブデータから読み込み
    /// </summary>
    private void BoxStageLoad()
    {
        //箱IDロード
        selectNumber = 0;
        for (int i = 0; i < BoxIDs.Length; i++)
        {
            BoxIDs[i] = SaveData.BoxSlotStateLoad(i);
        }
        for (int i = 0; i < boxOpenTypes.Length; i++)
        {
            boxOpenTypes[i] = SaveData.BoxSlotOpenTypeLoad(i);

            if (boxOpenTypes[i] == 1)
            {
                selectNumber = i + 1; //選択番号を記録
            }
        }

        BoxOpenTime = SaveData.BoxOpenTime;

        // A missing saved time falls back to now, so a selected box then has 0 elapsed seconds.
        if (string.IsNullOrEmpty(BoxOpenTime))
        {
            //箱の時間を設定
            BoxOpenTime = DateTime.Now.ToString();
        }

        if (selectNumber > 0) //もし選択中の箱が存在したら
        {
            int localLeftSecond = 0;

            //箱選択中
            //箱の時間を設定
            var localTime = DateTime.Now;
            // Offline, elapsed time is measured with the device clock against the saved reference.
            // For example, 600 seconds elapsed with an ot of 1800 leaves 1200; at or below zero
            // the slot is sent as ready (2).
            DateTime boxlocalTime = DateTime.Parse(BoxOpenTime);
            TimeSpan localSecond = localTime - boxlocalTime;
            localLeftSecond = (int)localSecond.TotalSeconds;

            maxOpenCountTime = MstDatas.BoxMstList[BoxIDs[selectNumber - 1] - 1].ot; //上限時間が設定(スロット数値の計算はー１の必要がある)
            OpenCountTime = maxOpenCountTime - localLeftSecond;
            if (OpenCountTime <= 0.0f) //箱の時間をオーバーしてたら
            {
                int[] openTypes = OpenTypeCreate();
                openTypes[selectNumber - 1] = 2;
                UpdateBoxNonChengeTime(BoxIDs, openTypes, () =>
                {
                    //完了処理をかける
                    OpenCountDown = false;
                    OpenCountTime = 0.0f;
                    selectNumber = 0;
                    boxOpenTypes = openTypes;
                });
            }
            else
            {
                OpenCountDown = true; //開放カウントダウンスタート
            }
        }

        // Each slot is redrawn right after loading, before any send completes.
        for (int i = 0; i < boxSlot.Length; i++)
        {
            BoxSlotUIChenge(i);
        }
    }

    /// <summary>
    /// 開放タイプ配列の複製
    /// </summary>
    private int[] OpenTypeCreate()
    {
        // Copies into a new four-element array, so a pending change can be edited without touching
        // the live boxOpenTypes until it is committed.
        int[] openTypes = new int[4];
        for (int i = 0; i < openTypes.Length; i++)
        {
            openTypes[i] = boxOpenTypes[i];
        }

        return openTypes;
    }

    /// <summary>
    /// 箱ID配列の複製
    /// </summary>
    private int[] BoxIDsCreate()
    {
        // Same copying as OpenTypeCreate, for BoxIDs.
        int[] checkBoxIds = new int[4];
        for (int i = 0; i < checkBoxIds.Length; i++)
        {
            checkBoxIds[i] = BoxIDs[i];
        }

        return checkBoxIds;
    }

    /// <summary>
    /// 通信エラー起こっていますよ用の確認端末アクティブ
    /// </summary>
    private void CommunicationError()
    {
        // The dialog is optional; the error is logged either way.
        if(communicationErrorDialog != null)
        {
            communicationErrorDialog.SetActive(true);
        }
        Debug.LogError("通信が失敗しているため箱の操作ができません");
    }

    /// <summary>
    /// フリー箱端末
    /// </summary>
    public void FreeBox()
    {
        rewardBox.FreeBoX();
        homeManager.FreeBoxSend(); //箱受け取り送信でスリープを禁止する
    }

    public void DebugSlotset()
    {
        // Debug helper: puts IDs 9 to 12 into the four slots, keeps the open types and reference
        // time, and commits the IDs only when the send succeeds.
        int[] checkIds = BoxIDsCreate();
        checkIds[0] = 9;
        checkIds[1] = 10;
        checkIds[2] = 11;
        checkIds[3] = 12;

        UpdateBoxNonChengeTime(checkIds, boxOpenTypes, () => BoxIDs = checkIds);
    }

    /// <summary>
    /// Joins the values with commas and ends with an underscore: {3,0,5,0} gives "3,0,5,0_", and an
    /// empty array gives "_". SetBoxSlot splits on these same separators.
    /// </summary>
    public static string SlotIDCheck(int[] checkIds)
    {
        string state = string.Empty;

        for (int i = 0; i < checkIds.Length; i++) //渡された数値で設定
        {
            state += checkIds[i];
            if (i != checkIds.Length - 1)
            {
                state += ",";
            }
        }
        state += "_";
        return state;
    }

    /// <summary>
    /// Same format as SlotIDCheck; appended after it, the two form the "ids_types_" payload.
    /// </summary>
    public static string SlotOpenCheck(int[] checkOpenTypes)
    {
        string state = string.Empty;

        for (int i = 0; i < checkOpenTypes.Length; i++)
        {
            state += checkOpenTypes[i];
            if (i != checkOpenTypes.Length - 1)
            {
                state += ",";
            }
        }
        state += "_";
        return state;
    }
}
