/*
 * Runs the free treasure box countdown and switches between the ready and waiting objects.
 * FreeBoxSet starts or clears the timer, and CountDownUpdate must be called repeatedly to tick it
 * and refresh the hh:mm:ss text. The timer lives in static fields, so every instance shares one
 * countdown.
 */
#region 無料宝箱クラス
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 無料宝箱クラス
/// </summary>
public class FreeBoxParent : MonoBehaviour 
{
	[SerializeField]
	private GameObject freeBoxOn;
	[SerializeField]
	private GameObject freeBoxOff;

	[SerializeField]
	private Text timeCountText;

	public static float CountDownTime = 0;
	public static bool CountDown;

	#region フリーボックスカウント時間のセット
	/// <summary>
	/// フリーボックスカウント時間のセット
	/// </summary>
	/// <param name="countDownTime">Count down time.</param>
	/// <param name="countDown">If set to <c>true</c> count down.</param>
	public void FreeBoxSet(float countDownTime, bool countDown)
	{
		CountDownTime = countDownTime;
		CountDown = countDown;
		// The box shows as open only when no countdown is running.
		Activecheck (!countDown);
	}
	#endregion

	#region カウント終了チェック
	/// <summary>
	/// カウント終了チェック
	/// </summary>
	public void CountDownUpdate()
	{
		if (CountDown) 
		{
			// Unscaled time keeps the timer running while Time.timeScale is 0.
			CountDownTime -= Time.unscaledDeltaTime;
			TimeCheck ((int)CountDownTime);
			if (CountDownTime <= 0) 
			{
				CountDown = false;
				CountDownTime = 0;
				Activecheck (true);
			}
		}
	}
	#endregion

	#region 機能オン・オフ化
	/// <summary>
	/// ロックオン化
	/// </summary>
	/// <param name="openCheck">If set to <c>true</c> open check.</param>
	void Activecheck(bool openCheck)
	{
		freeBoxOn.SetActive (openCheck);
		freeBoxOff.SetActive (!openCheck);
	}
	#endregion

	#region 時間のチェック
	/// <summary>
	/// 時間のチェック
	/// </summary>
	void TimeCheck(int checkTime)
	{
		int tempHour = 0;
		int tempMinute = 0;
		// Adding 1 rounds the truncated seconds up, e.g. 59.4 → 59 → 60 → "00:01:00".
		int tempSecond = checkTime + 1;
		if (tempSecond >= 3600) 
		{
			tempHour = tempSecond / 3600;
			tempSecond -= tempHour * 3600;
		}
		if (tempSecond >= 60) 
		{
			tempMinute = tempSecond / 60;
			tempSecond -= tempMinute * 60;
		}
		string timeText = string.Empty;
		timeText = tempHour.ToString ("00") + ":" + tempMinute.ToString ("00") + ":" + tempSecond.ToString ("00");
		timeCountText.text = timeText;
	}
	#endregion
}
#endregion
