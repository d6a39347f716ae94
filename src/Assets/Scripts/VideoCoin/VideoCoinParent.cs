/*
 * Drives the video-reward coin button: it shows either an active button with the saved remaining
 * count, or an off state with an hh:mm:ss countdown. VideoCoinSet seeds the remaining time, the
 * mode flags and the maximum count from ServerSave. CountDownUpdate is meant to run once per
 * frame, since it subtracts Time.unscaledDeltaTime. When time reaches zero, it asks HomeManager to
 * reset if the countdown was a daily change, and otherwise re-enables the button. CoinGetAction
 * grants the coins, lowers the saved count and switches to the off state.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoCoinParent : MonoBehaviour
{
    [SerializeField] private HomeManager homeManager;
    [SerializeField] private DialogOpenClose adCoinDialog;
    [SerializeField] private Text adCoinNumText;
    [SerializeField] private CurrencyGetPerformance currencyPerformance;
    [SerializeField] private GameObject rewardCoinButton;
    [SerializeField] private GameObject rewardCoinOff;
    [SerializeField] private Text rewardCountOnText;
    [SerializeField] private Text rewardCountOffText;
    [SerializeField] private Text timeCountText;
    [SerializeField] private float openTime;
    [SerializeField] private bool countDown;
    private bool dailyChengeCountDown;

    /// <summary>
    /// The default of 10 is replaced by ServerSave.VideoCoinMaxCount in VideoCoinSet. It is used
    /// only as the denominator of the "count/max" texts.
    /// </summary>
    private int maxCheckCount = 10;

    public const int VideoGetCoinNum = 100;

    public void VideoCoinSet(float countDownTime,bool countDown,bool dailyChengeCountDown)
    {
        openTime = countDownTime;
        this.countDown = countDown;
        this.dailyChengeCountDown = dailyChengeCountDown;
        maxCheckCount = ServerSave.VideoCoinMaxCount;

        int checkCount = SaveData.VideoCoinCheckCount;

        if (countDown)
        {
            CheckOffActive(checkCount);
            TimeCheck((int)countDownTime);
        }
        else
        {
            CheckOnActive(checkCount);
        }
    }

    public void CountDownUpdate()
    {
        if(countDown == false)
        {
            return;
        }

        // Unscaled time keeps the countdown running at real speed even when Time.timeScale is
        // changed.
        openTime -= Time.unscaledDeltaTime;

        TimeCheck((int)openTime);

        if(openTime <= 0)
        {
            // Clearing the flag makes later calls return early, so the zero-time branch runs once
            // per countdown.
            countDown = false;

            if (dailyChengeCountDown)
            {
                homeManager.VideoCoinResetActoin();
            }
            else
            {
                CheckOnActive(SaveData.VideoCoinCheckCount);
            }
        }
    }

    public void CoinGetAction()
    {
        SaveData.CoinCount += VideoGetCoinNum;

        currencyPerformance.CurrencyGetPerformanceStart(true);

        int checkCount = SaveData.VideoCoinCheckCount;
        // The saved count drops by one per reward and never goes below zero: 1 becomes 0, and 0
        // stays 0.
        checkCount--;
        if(checkCount < 0)
        {
            checkCount = 0;
        }
        SaveData.VideoCoinCheckCount = checkCount;

        // Shows the off state without touching countDown or openTime. The button stays off until a
        // running countdown ends or VideoCoinSet is called again.
        CheckOffActive(checkCount);
    }

    private void TimeCheck(int openTime)
    {
        int h = 0, m = 0;
        // Adding one rounds up the whole seconds, so 3599 shows "01:00:00" and 0 shows "00:00:01".
        int s = openTime + 1;

        if (s >= 60 * 60)
        {
            h = s / (60 * 60);
            s -= h * 60 * 60;
        }
        if (s >= 60)
        {
            m = s / 60;
            s -= m * 60;
        }

        timeCountText.text = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
    }

    private void CheckOnActive(int checkCount)
    {
        rewardCoinButton.SetActive(true);
        rewardCoinOff.SetActive(false);

        rewardCountOnText.text = checkCount.ToString() + "/" + maxCheckCount.ToString();
    }

    private void CheckOffActive(int checkCount)
    {
        rewardCoinButton.SetActive(false);
        rewardCoinOff.SetActive(true);

        rewardCountOffText.text = checkCount.ToString() + "/" + maxCheckCount.ToString();
    }

    public void AdCoinDialogOpen()
    {
        // Reads the count from SaveData at open time, so it reflects any rewards taken since the
        // last VideoCoinSet.
        adCoinNumText.text = SaveData.VideoCoinCheckCount.ToString() + "/" + maxCheckCount.ToString();
        adCoinDialog.Open();
    }
}
