/*
 * Shows one stage card. StageLock sets the lock overlay and the rate needed to open the stage.
 * InformationWrite then either blanks the locked card or fills the gauge and the reward texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectNode : MonoBehaviour
{
    //关卡锁
    [SerializeField]
    private Image lockImage;

    [SerializeField]
    private Text stageOpenText;

    [SerializeField]
    private Image stageImage;

    //设置进度条
    [SerializeField]
    private Image rateGauge;

    //获取进度信息
    [SerializeField]
    private Text getRateMaxText;

    //获得金币Text
    [SerializeField]
    private Text rewardCoinText;

    //获得奖励
    [SerializeField]
    private Text rewardWinRateText;

    //失去奖励
    [SerializeField]
    private Text rewardLoseRateText;

    [SerializeField]
    private Text useCoinText;

    [SerializeField]
    private Button onLinePlayButton;

    //关卡是否锁定
    private bool isLock;

    //属性通过方法来设置（初始化时触发）
    public void StageLock(bool lockCheck, int openRate)
    {
        // Only the locked case changes the play button and the open-rate text.
        lockImage.gameObject.SetActive(lockCheck);

        if (lockCheck)
        {
            onLinePlayButton.gameObject.SetActive(false);

            stageOpenText.text = openRate.ToString();
        }

        // Stored for InformationWrite, which must run after this method.
        isLock = lockCheck;
    }

    public void InformationWrite(Sprite stageSprite, int nowRate, int maxRate, string getCoinSt, string winRate, string loseRate, string useCoin)
    {
        this.stageImage.sprite = stageSprite;

        // A locked card shows an empty gauge and hides every rate, reward and cost text.
        if (isLock)
        {
            rateGauge.fillAmount = 0;
            getRateMaxText.gameObject.SetActive(false);
            rewardCoinText.gameObject.SetActive(false);
            rewardWinRateText.gameObject.SetActive(false);
            rewardLoseRateText.gameObject.SetActive(false);
            useCoinText.gameObject.SetActive(false);
        }
        else
        {
            GaugeAction.GaugeFilAamout(nowRate, maxRate, rateGauge);
            // Shown as current over required, for example "30/100".
            getRateMaxText.text = nowRate.ToString() + "/" + maxRate.ToString();

            rewardCoinText.text = getCoinSt;
            rewardWinRateText.text = winRate;
            rewardLoseRateText.text = loseRate;

            useCoinText.text = useCoin;
        }

    }
}
