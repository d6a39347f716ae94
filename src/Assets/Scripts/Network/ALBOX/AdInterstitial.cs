/*
 * Shows a full-screen ad through an AdLauncher and runs an optional callback when the ad is closed
 * or skipped. The ad event overrides only set flags, and Update acts on them in the next frame. A
 * loading overlay is shown while an ad starts and is hidden on close or after a 10 second unscaled
 * timeout.
 */
using UnityEngine;
using System.Collections;
using JALNEDOR.Ad;

public class AdInterstitial : AdEventBase
{
    /// <summary>
    /// Set in Start, so it stays null until this component has started.
    /// </summary>
    public static AdInterstitial Instance = null;

    [SerializeField]
    AdLauncher adLauncher;

    bool adReady;

    bool adLoaded;
    bool adFailed;

    bool adClosed;

    System.Action adClosedAction;

    bool loadStarted;

    float loadEndTimer = 10f;

    void Start()
    {
        Instance = this;
        Load();
    }

    void Update()
    {
        if (adLoaded)
        {
            adLoaded = false;
        }

        if (adFailed)
        {
            adFailed = false;
        }

        if (adClosed)
        {
            adClosed = false;
            EndActionCheck();
            MainManager.Loading(false);
        }

        if(loadStarted)
        {
            loadEndTimer -= Time.unscaledDeltaTime;
            if(loadEndTimer < 0)
            {
                MainManager.Loading(false);
                loadStarted = false;

                Debug.Log("<color=green>終了</color>");
            }
        }
    }

    public void Load()
    {
        adLauncher.LoadAd();
    }

    public void Show()
    {
        Show(null);
    }

    public void Show(System.Action closedAction = null)
    {
        // Resets the time scale, so the one-second WaitForSeconds in ShowRoutine can finish even
        // if timeScale was 0.
        Time.timeScale = 1;
        adClosedAction = closedAction;

        if (adReady)
        {
            // When the stored interstitial play count exceeds the online play count, no ad is
            // shown and the callback runs at once, just as it does when no ad has loaded.
            if(ServerSave.AdInterstitialPlayCount > SaveData.OnlinePlayIdCount)
            {
                EndActionCheck();
                return;
            }
            else
            {
                //二連発しないように。
                adReady = false;
                StartCoroutine(ShowRoutine());
            }
        }
        else {
            EndActionCheck();
        }
    }
    
    
    IEnumerator ShowRoutine()
    {
        loadStarted = true;
        loadEndTimer = 10;
        MainManager.Loading(true);

        //! SendPlayCountを送り終わって欲しいから
        yield return new WaitForSeconds(1f);

        adLauncher.ShowAd();
    }

    void EndActionCheck()
    {
        // Cleared after running, so each Show's callback fires at most once.
        if(adClosedAction != null)
        {
            adClosedAction();
            adClosedAction = null;
        }
    }

    public override void OnAdLoaded(params object[] args)
    {
        adReady = true;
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

    }
}
