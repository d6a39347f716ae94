/*
 * Plays a rewarded ad on request and runs the caller's start, reward and close callbacks.
 * RewardStart stores the callbacks and starts a load. The ad event overrides only set flags, and
 * Update turns them into actions in the next frame, showing the ad once it has loaded and a show
 * was requested. A loading overlay covers the wait and is hidden on failure, close, reward or
 * after a 15 second timeout.
 */
using UnityEngine;
using System.Collections;
using JALNEDOR.Ad;

public class AdReward : AdEventBase
{
    public static AdReward Instance = null;

    bool isDebug = false;

    [SerializeField]
    AdLauncher adLauncher;

    bool showStart;

    bool adLoaded;
    bool adFailed;

    bool adClosed;
    bool adRewarded;

    System.Action adRewardAction;
    System.Action adStartAction;
    System.Action adCloseAction;

    bool loadStarted;

    float loadEndTimer = 15f;

    void Start()
    {
        Instance = this;
        StartCoroutine(FirstLoad());
    }

    void Update()
    {
        // adLoaded is consumed only when a show was requested, so an ad that finished loading
        // earlier is shown on the first frame after RewardStart.
        if (adLoaded)
        {
            if (showStart)
            {
                adLoaded = false;
                showStart = false;
                Show();
                if (isDebug)
                {
                    Debug.Log("<color=yellow>ロード完了</color>");
                }
            }
        }

        if (adFailed)
        {
            // A failed load only hides the overlay; the stored callbacks stay, and showStart stays
            // set.
            adFailed = false;
            MainManager.Loading(false);
            if (isDebug)
            {
                Debug.Log("<color=red>ロード失敗</color>");
            }
        }

        if (adClosed)
        {
            // Closing also starts loading the next ad ahead of the next request, then runs the
            // close callback.
            adClosed = false;
            MainManager.Loading(false);
            adLauncher.LoadAd();
            CloseActionCheck();
            if (isDebug)
            {
                Debug.Log("<color=red>広告閉じた</color>");
            }
        }

        // Handled after the close flag, so if both flags arrive in the same frame the close
        // callback runs before the reward callback.
        if (adRewarded)
        {
            adRewarded = false;
            RewardActionCheck();
            MainManager.Loading(false);
            if (isDebug)
            {
                Debug.Log("<color=green>終了</color>");
            }
        }

        if (loadStarted)
        {
            // Unlike the interstitial timeout, this uses scaled time, so it does not count down
            // while timeScale is 0.
            loadEndTimer -= Time.deltaTime;
            if (loadEndTimer < 0)
            {
                MainManager.Loading(false);
                loadStarted = false;
                if (isDebug)
                {
                    Debug.Log("<color=green>終了</color>");
                }
            }
        }
    }

    IEnumerator FirstLoad()
    {
        // Waits one scaled second before the first load.
        yield return new WaitForSeconds(1f);
        adLauncher.LoadAd();
    }

    public void RewardStart(System.Action rewardAction, System.Action startAction = null, System.Action closeAction = null)
    {
        showStart = true;
        adRewardAction = rewardAction;
        adCloseAction = closeAction;
        adStartAction = startAction;

        Load();
    }

    void Load()
    {
        loadStarted = true;
        loadEndTimer = 15f;
        MainManager.Loading(true);

        //リワード使用後に動画がロードされる数秒間連続タップが起きてないため
        //安全対策としてLoadAd内で判定を取る
        if (adLauncher.CurrenrtAdView.AdStatus != AdStatus.Loading && adLauncher.CurrenrtAdView.AdStatus != AdStatus.Loaded)
        {
            adLauncher.LoadAd();
        }
        if (isDebug)
        {
            Debug.Log("<color=blue>ロード開始</color>");
        }
    }

    void Show()
    {
        // The start callback runs before ShowAd is called.
        StartActionCheck();
        adLauncher.ShowAd();
    }

    void RewardActionCheck()
    {
        if (adRewardAction != null)
        {
            adRewardAction();
            adRewardAction = null;
        }
    }

    void StartActionCheck()
    {
        if (adStartAction != null)
        {
            adStartAction();
            adStartAction = null;
        }
    }

    void CloseActionCheck()
    {
        if (adCloseAction != null)
        {
            adCloseAction();
            adCloseAction = null;
        }
    }

    public override void OnAdLoaded(params object[] args)
    {
        adLoaded = true;
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
        adFailed = true;
    }

    public override void OnAdOpening(params object[] args)
    {

    }

    public override void OnAdClosed(params object[] args)
    {
        adClosed = true;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {

    }

    public override void OnAdRewarded(params object[] args)
    {
        adRewarded = true;
    }
}
