/*
 * Unlocks at most one new stage per Initialize, when the player's total rate reaches the next
 * stage's openRate. It then fills each stage node with its lock state and stage data.
 * StageSelectChenge steps the saved stage selection with wrap-around.
 */
using UnityEngine;

public class StageManager: MonoBehaviour
{

    //关卡进度
    private int maxStage;//通关最大卡

    [SerializeField]
    private StageSelectNode[] stageSelectNodes;//节点数组

    [SerializeField]
    private Sprite[] stageSprite;//节点图片数组的sprite
    public void Initialize()
    {
        //进度
        maxStage = SaveData.StageMax;

        //关卡mstData设置
        StageMst[] stageMsts = MstDatas.StageMsts;
        #region 数据检查
        //下一关open小于当前占比
        if (maxStage < stageMsts.Length - 1 && (stageMsts[maxStage + 1].openRate <= SaveData.AllRate))
        {
            // Only one stage opens per call; if the rate covers several, the rest open on later
            // calls. Reaching stage 1 also sets DailySaleOpenCheck, the point at which ShopManager
            // stops locking the daily shop.
            maxStage++;
            SaveData.StageMax = maxStage;  

            if (maxStage == 1 && SaveData.DailySaleOpenCheck == 0)
            {
                SaveData.DailySaleOpenCheck = 1;
            }
        }
        #endregion

        #region 内容初始化

        // Node i reads stageMsts[i] and stageSprite[i], so both arrays must be at least as long as
        // the node array.
        for (int i = 0; i < stageSelectNodes.Length; i++)
        {
           //关卡关闭
            bool lockCheck = false;

            
            if (i > maxStage)
            {
                lockCheck = true;
            }

            // StageLock must come before InformationWrite, which reads the lock flag it sets.
            stageSelectNodes[i].StageLock(lockCheck, stageMsts[i].openRate);

            // Shown winnings are twice the bet, and the lose rate is shown negated, so 10 becomes
            // "-10".
            string getCoinSt = (stageMsts[i].betCoin * 2).ToString();
            string winRateSt = stageMsts[i].getRate.ToString();      
            string loseRateSt = (-stageMsts[i].loseRate).ToString();


            stageSelectNodes[i].InformationWrite(stageSprite[i],
                                                 SaveData.StageGetRateLoad(stageMsts[i].id),//获得点
                                                 stageMsts[i].getRateMax,//要求点
                                                 getCoinSt,//获得钱
                                                 winRateSt,//获得奖励
                                                 loseRateSt,//损失奖励
                                                 stageMsts[i].betCoin.ToString());
        }
        #endregion
    }

    public void StageSelectChenge(bool stageNumberUp)
    {
        int selectStage = SaveData.StageSelect;

        if (stageNumberUp)
        {
            //关卡编号
            selectStage++;
        }
        else
        {
            selectStage--;
        }

        // Wraps around: with 5 stages, stepping up from 4 gives 0 and stepping down from 0 gives
        // 4.
        if (selectStage < 0)
        {

            selectStage = MstDatas.StageMsts.Length -1;
        }
        else if (selectStage >= MstDatas.StageMsts.Length)
        {
            selectStage = 0;
        }

        SaveData.StageSelect = selectStage;
    }
}
