#region ゲージの増加クラス
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージの増加クラス
/// </summary>
public class GaugeAction 
{
	#region ゲージFillAmount比率
	/// <summary>
	/// ゲージFillAmount比率
	/// </summary>
	/// <param name="checkPara">チェックパラメータ</param>
	/// <param name="maxPara">最大パラメータ</param>
	public static void GaugeFilAamout(float checkPara, float maxPara, Image gaugeImage)
	{
		float fillAmout = 0;
		fillAmout = checkPara / maxPara;
		// The fill stays within 0 to 1. For example, 150 / 100 shows a full gauge.
		fillAmout = Mathf.Clamp(fillAmout, 0, 1);
		gaugeImage.fillAmount = fillAmout;
	}
	#endregion

	#region 経験値ゲージテキスト
	/// <summary>
	/// 経験値ゲージテキスト
	/// </summary>
	/// <param name="exp">経験値</param>
	/// <param name="useExp">使わる経験値</param>
	public static void ExpGaugeText(int exp, int useExp, Text expText, bool levelmax = false)
	{
		if (levelmax) 
		{
			// At max level the text is hidden and no longer updated. Nothing here shows it again.
			expText.gameObject.SetActive (false);
			return;
		}
		expText.text = exp.ToString () + " / " + useExp.ToString ();
	}
	#endregion

	#region 装備能力・合成ポイントの差異ゲージ
	/// <summary>
	/// 装備能力・合成ポイントの差異ゲージ
	/// </summary>
	/// <param name="checkPara">これまでのパラメータ</param>
	/// <param name="addPara">増減させるパラメータ</param>
	/// <param name="maxPara">最大値</param>
	/// <param name="checkGauge">土台になるイメージ</param>
	/// <param name="addGauge">上位にいるイメージ</param>
	public static void StatusDifferenceGauge(float checkPara, float addPara, float maxPara, Image checkGauge, Image addGauge)
	{
		float fillAmout = 0;
		fillAmout = checkPara / maxPara;
		fillAmout = Mathf.Clamp(fillAmout, 0, 1);
		checkGauge.fillAmount = fillAmout;
		// The top gauge shows the combined value. For example, 40 plus 20 over 100 gives a base of
		// 0.4 and a top of 0.6. A negative addPara makes the top gauge shorter than the base.
		fillAmout = (checkPara + addPara) / maxPara;
		fillAmout = Mathf.Clamp(fillAmout, 0, 1);
		addGauge.fillAmount = fillAmout;
	}
	#endregion

}
#endregion
