/*
 * Shows a localized review-request dialog after enough qualifying calls. RateCheck counts only
 * type 0 calls, and only while the server enables the dialog and the player has not yet reviewed.
 * It opens the panel when the count reaches the server threshold. Yes marks the review as done for
 * good and opens the store page, while No only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 良い場面でレビューをお願いするダイアログ
/// </summary>
public class SecondRateDialog : MonoBehaviour {

	public static string secondRateMeesageString = "ボウリングを楽しんでいただけていますか？\nよろしければレビューで応援してください！";
	public static string secondRateButtonYString = "レビューする";
	public static string secondRateButtonNoString = "あとで";
	public static string secondRateMeesageStringEN = "Are you enjoying the game?\nPlease support us with a review!";
	public static string secondRateButtonYStringEN = "Review";
	public static string secondRateButtonNoStringEN = "Later";

	[SerializeField]
	private GameObject rateDialog;
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private Text yesButtonText;
	[SerializeField]
	private Text noButtonText;

	/// <summary>
	/// 0:良い場面(ホーム・勝利) 1:それ以外、表示回数に達したらダイアログを出してtrue
	/// </summary>
	public bool RateCheck(int type) {
		// Type 1, and any value other than 0, never advances the counter.
		if (ServerSave.RateDialogUse == 0 || SaveData.SecondAppRateFlg != 0 || type != 0) return false;

		SaveData.SecondAppRateCount++;
		// With a threshold of 3, the third qualifying call shows the dialog and resets the count
		// to 0, so after No it returns three qualifying calls later.
		if (SaveData.SecondAppRateCount < ServerSave.RateDialogShowCount) return false;
		SaveData.SecondAppRateCount = 0;

		// Any language other than Japanese gets the English texts.
		bool japanese = Language.NowLanguage == Language.LanguageType.Japanese;
		messageText.text = japanese ? secondRateMeesageString : secondRateMeesageStringEN;
		yesButtonText.text = japanese ? secondRateButtonYString : secondRateButtonYStringEN;
		noButtonText.text = japanese ? secondRateButtonNoString : secondRateButtonNoStringEN;
		rateDialog.SetActive(true);
		return true;
	}

	//レビューする:ストアを開き、以後は出さない
	public void Yes() {
		SaveData.SecondAppRateFlg = 1;
		rateDialog.SetActive(false);
		Application.OpenURL(SaveData.MarketURL);
	}

	public void No() {
		rateDialog.SetActive(false);
	}
}
