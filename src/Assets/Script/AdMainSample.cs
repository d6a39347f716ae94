/*
 * Drives a sample ad screen: buttons call Load and Show on the AdLauncher, and this object is
 * passed in as the event receiver. Each action and IAdEvent callback adds a line naming the
 * current ad view's type to a pending buffer, and Update moves that buffer to the top of the
 * on-screen log once per frame. While a load is pending, a per-frame action spins the image until
 * a loaded or failed callback clears it.
 */
using UnityEngine;
using JALNEDOR.Ad;
using UnityEngine.UI;

/// <summary>
/// 広告表示サンプル
/// </summary>
public class AdMainSample : AdEventBase
{

	[SerializeField]
	protected AdLauncher _adLauncher;
	[SerializeField]
	protected Image _image;
	[SerializeField]
	protected Text _log;
    /// <summary>
    /// Per-frame action run by Update; null means nothing runs.
    /// </summary>
    protected System.Action _update;
	/// <summary>
	/// Lines waiting for Update. New lines are prepended, so after LoadAd and then OnAdLoaded in
	/// one frame, the OnAdLoaded line comes first.
	/// </summary>
	protected string _temp = string.Empty;

	private void Update()
	{
		if (_update != null)
		{
			_update.Invoke();
		}
		if (!string.IsNullOrEmpty(_temp))
		{
			// Prepending keeps the newest entries at the top of the log.
			_log.text = _temp + "\n" + _log.text;
			_temp = string.Empty;
		}
	}

	/// <summary>
	/// ローディング中に行う処理
	/// </summary>
	private void Loading()
	{
		// Runs every frame while loading, so the image turns 2 degrees per frame about its z axis.
		_image.transform.Rotate(0f, 0f, 2f);
	}

	/// <summary>
	/// 広告読み込み
	/// </summary>
	public void Load()
	{
		_update = Loading;
		_adLauncher.LoadAd(this);
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : LoadAd\n" + _temp;
	}

	/// <summary>
	/// 広告表示
	/// </summary>
	public void Show()
	{
		_adLauncher.ShowAd();
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : ShowAd\n" + _temp;
	}

	/// <summary>
	/// 指定したオブジェクトのActive状態を反転
	/// </summary>
	/// <param name="g"></param>
	public void SwitchActive(GameObject g)
	{
		if (g != null)
		{
			g.SetActive(!g.activeSelf);
		}
	}

	#region IAdInterface

	public override void OnAdLoaded(params object[] args)
	{
		Debug.Log("########## OnAdLoaded");
		// Stops the loading spin; the failure callback does the same.
		_update = null;
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLoaded\n" + _temp;
	}

	public override void OnAdFailedToLoad(params object[] args)
	{
		Debug.Log("########## OnAdFailedToLoad");
		_update = null;
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdFailedToLoad\n" + _temp;
	}

	public override void OnAdOpening(params object[] args)
	{
		Debug.Log("########## OnAdOpening");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdOpening\n" + _temp;
	}

	public override void OnAdClosed(params object[] args)
	{
		Debug.Log("########## OnAdClosed");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdClosed\n" + _temp;
	}

	public override void OnAdLeavingApplication(params object[] args)
	{
		Debug.Log("########## OnAdLeavingApplication");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLeavingApplication\n" + _temp;
	}

	public override void OnAdRewarded(params object[] args)
	{
		Debug.Log("########## OnAdRewarded");
		_temp = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdRewarded\n" + _temp;
	}

	#endregion

}
