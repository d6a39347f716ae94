/*
 * Settles a battle's coin bet and adjusts the per-stage and total rate values. On a win, it also
 * draws a reward box into the first empty slot and sends the slot state to the server. BattleBet
 * takes the stake up front; after the battle, one of the win, lose or draw methods runs, and each
 * calls StageRateCheck then AllRateCheck. The upload shows a loading indicator and races the
 * server callbacks against a 35-second coroutine. Both the failure callback and the timeout lead
 * to CommunicationFailure, which saves the slots locally and marks the data as unsent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JALNEDOR;

/// <summary>
/// バトル終了後のご褒美
/// </summary>
public class BattleReward : MonoBehaviour
{
    /// <summary>
    /// シーン上で唯一のinstace
    /// </summary>
    private static BattleReward Instance = null;
    
    /// <summary>
    /// CFBoxの通信
    /// </summary>
    private static Box _box = new Box();
    public static Box Box => _box;

    /// <summary>
    /// 賭けるコイン数
    /// </summary>
    public static int BetCoin = 100;

    /// <summary>
    /// 通信のタイムアウト処理
    /// </summary>
    private IEnumerator timeOutAction;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// コインを賭ける
    /// </summary>
    public static void BattleBet()
    {
        int coin = SaveData.CoinCount;
        // Coins are clamped at 0, so a player with fewer than BetCoin can still play; the win and
        // draw payouts are based on BetCoin, not on what was actually taken.
        coin -= BetCoin;
        if (coin < 0) coin = 0;
        SaveData.CoinCount = coin;
    }

    /// <summary>
    /// 勝った時のご褒美
    /// </summary>
    /// <param name="getBoxId"></param>
    public void GetWinBattleReward(out int getBoxId)
    {
        // A win pays twice the stake, the bet back plus the same again. A draw returns just the
        // stake, and a loss returns nothing.
        SaveData.CoinCount += BetCoin * 2;
        int[] boxIDs = BoxManager.BoxIDs;
        int boxInput = -1;
        for (int i = 0; i < boxIDs.Length; i++)
        {
            // An ID of 0 marks an empty slot; the first one found receives the box.
            if (boxIDs[i] == 0)
            {
                boxInput = i;
                break;
            }
        }
        // The rates are updated before the slot check, so a win still counts when every slot is
        // full.
        StageRateCheck(0);
        AllRateCheck();
        if (boxInput < 0)
        {
            Debug.Log("所持数制限");
            // With every slot full, getBoxId is 0 and nothing is saved or sent.
            getBoxId = 0;
            return;
        }
        StageMst stageMst = MstDatas.StageMsts[SaveData.StageSelect];
        var ret = BoxSelectCheck(stageMst);
        getBoxId = ret;
        boxIDs[boxInput] = ret;
        BoxManager.BoxIDs = boxIDs;
        // The upload runs after the new ID is written into BoxManager.BoxIDs, because the payload
        // is read from there.
        UpdateBoxNonChengeTime();
        BoxManager.BoxStateSave();
    }

    /// <summary>
    /// 負けた時のご褒美
    /// </summary>
    public void LoseBattleReward()
    {
        StageRateCheck(1);
        AllRateCheck();
    }

    /// <summary>
    /// 引き分けた時のご褒美
    /// </summary>
    public void DrawBattleReward()
    {
        SaveData.CoinCount += BetCoin;
        StageRateCheck(2);
        AllRateCheck();
    }

    /// <summary>
    /// BOXの状態を送信する
    /// </summary>
    public void UpdateBoxNonChengeTime()
    {
        // The payload is the slot ID string followed by the open-state string, both built by
        // BoxManager.
        string boxData = string.Empty;
        boxData += BoxManager.SlotIDCheck(BoxManager.BoxIDs);
        boxData += BoxManager.SlotOpenCheck(BoxManager.boxOpenTypes);

        /// BOXのデータ送信完了
        SaveData.BoxDateSendCheck = 0;

        // The unsent flag was cleared just above; CommunicationFailure sets it back to 1 if the
        // send fails or times out.
        MainManager.Loading(true);

        timeOutAction = null;
        // The coroutine reference is kept so that either callback can stop the timeout.
        timeOutAction = TimeOutAction(CommunicationFailure);
        StartCoroutine(timeOutAction);

        Box.UpdateRewardBoxNonOpen(boxData, BoxManager.BoxOpenTime,
            (BoxJson json) =>
            {
                MainManager.Loading(false);
                StopCoroutine(timeOutAction);

                for (int i = 0; i < BoxManager.BoxIDs.Length; i++)
                {
                    // Each slot's ID is recorded locally once the server accepts the update.
                    SaveData.BoxSlotStateRecord(i, BoxManager.BoxIDs[i]);
                }
            },
            () =>
            {
                MainManager.Loading(false);
                CommunicationFailure();
                
                StopCoroutine(timeOutAction);
            });
    }

    /// <summary>
    /// 通信失敗したとき
    /// </summary>
    private void CommunicationFailure()
    {
        for (int i = 0; i < BoxManager.BoxIDs.Length; i++)
        { SaveData.BoxSlotStateRecord(i, BoxManager.BoxIDs[i]); }

        // A value of 1 marks the box data as not yet delivered; the slots are still saved locally
        // above.
        SaveData.BoxDateSendCheck = 1;
        MainManager.Loading(false);
        Debug.LogError("通信に失敗しました。");
    }

    /// <summary>
    /// タイムアウト処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator TimeOutAction(System.Action action)
    {
        yield return new WaitForSeconds(35);
        action?.Invoke();
    }

    /// <summary>
    /// この場所のクリア累計の数値調整
    /// </summary>
    /// <param name="resultNumber"></param>
    private static void StageRateCheck(int resultNumber)
    {
        StageMst stageMst = MstDatas.StageMsts[SaveData.StageSelect];

        int getNumber = stageMst.getRate;
        // resultNumber 0 is a win (+getRate), 1 is a loss (-loseRate) and 2 is a draw (getRate /
        // 4, integer division). For example, with getRate 10 a draw adds 2. The new value is
        // clamped to 0..getRateMax.
        if (resultNumber == 1) { getNumber = -stageMst.loseRate; }
        else if (resultNumber == 2) { getNumber /= 4; }

        int number = Mathf.Clamp(SaveData.StageGetRateLoad(stageMst.id) + getNumber, 0, stageMst.getRateMax);
        SaveData.StageGetRateRecord(stageMst.id, number);
    }

    /// <summary>
    /// 全体のクリア累計に追加
    /// </summary>
    private static void AllRateCheck()
    {
        int number = 0;
        for (int i = 0; i < MstDatas.StageMsts.Length; i++)
        {
            number += SaveData.StageGetRateLoad(MstDatas.StageMsts[i].id);
        }

        // The total is recomputed from every stage rather than incremented, so it equals the sum
        // of the per-stage values.
        SaveData.AllRate = number;
    }

    /// <summary>
    /// 抽選確率
    /// </summary>
    /// <param name="stageMst"></param>
    /// <returns></returns>
    private static int BoxSelectCheck(StageMst stageMst)
    { 
        int result = 0;
        // In single-player there is no draw: the first master entry with bt and r both 0 supplies
        // the ID, or 0 if none matches.
        if (GameController.isOnePersonPlay)
        {
            var boxMstList = MstDatas.BoxMstList;
            for (int i = 0; i < boxMstList.Count; i++)
            {
                if (boxMstList[i].bt == 0 && boxMstList[i].r == 0)
                {
                    result = boxMstList[i].i;
                    break;
                }
            }
            return result;
        }
        
        int number = 100;

        // IDs and percents are parallel comma-separated lists. Entries that fail to parse are
        // dropped, so the two lists stay aligned by index only when both parse fully.
        var boxIDString = stageMst.boxIDs.Split(',');
        List<int> boxIdList = new List<int>();
        for (int i = 0; i < boxIDString.Length; i++)
        {
            int num = 0;
            if (int.TryParse(boxIDString[i], out num))
            {
                boxIdList.Add(num);
            }
        }

        var boxPercentString = stageMst.boxPercents.Split(',');
        List<int> boxPercentList = new List<int>();
        for (int i = 0; i < boxPercentString.Length; i++)
        {
            int num = 0;
            if (int.TryParse(boxPercentString[i], out num))
            {
                boxPercentList.Add(num);
            }
        }

        int timeOutCount = 0;
        bool timeOut = false;
        // Starting from 100, each round picks an entry uniformly at random and subtracts its
        // percent. The entry whose subtraction reaches 0 or below is the result. Example with
        // percents 60,30,10: drawing the first entry twice leaves 40, then -20, so the first ID is
        // chosen.
        while (number > 0)
        {
            var drawingNumer = Random.Range(0, boxPercentList.Count);
            number -= boxPercentList[drawingNumer];

            if (number <= 0)
            {
                result = drawingNumer < boxPercentList.Count ? boxIdList[drawingNumer] : boxIdList[0];
                break;
            }

            timeOutCount++;
            // After 201 rounds that don't reach 0 (for example, when every percent is 0), the draw
            // gives up, logs an error and returns 0.
            if (timeOutCount > 200)
            {
                timeOut = true;
                break;
            }
        }

        if (timeOut)
        {
            Debug.LogError("箱抽選のタイムアウト");
            return 0;
        }

        return result;
    }
}
