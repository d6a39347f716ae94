/*
 * Shows a server-provided incentive dialog at most once per run, guarded by the static Shown flag.
 * Initialize requests the default incentive, and the callback shows the dialog if Judge approves,
 * filling its texts from IncentiveDto. Yes opens the link, calls Last, hides the dialog and grants
 * the reward.
 */
using UnityEngine;
using JALNEDOR;
using UnityEngine.UI;

public class IncentiveManager : JALNEDOR.IncentiveController {
	

	[SerializeField]
	private GameObject incentiveDialog;
	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private Text yesButtonText;
	[SerializeField]
	private Text noButtonText;

	public static bool Shown = false;

	public void Initialize() {
		if (Shown) return;

		Incentive.SetDefaultIncentive(DefaultSet);

	}

	private void DefaultSet(JALNEDOR.IncentiveJson ij) {
		if (Shown) return;
		// Set before Judge, so a rejected incentive is not requested again during this run.
		Shown = true;
		if (Judge()) ShowDilog(this);
	}

	private void ShowDilog(IncentiveController ic) {
		IncentiveDto nowIncentive = ic.IncentiveDto;
		titleText.text = nowIncentive.title;
		messageText.text = nowIncentive.message;
		yesButtonText.text = nowIncentive.textOk;
		noButtonText.text = nowIncentive.textNg;
		incentiveDialog.gameObject.SetActive(true);
	}

	public void Yes() {
		OpenUrl();
		Last();
		incentiveDialog.gameObject.SetActive(false);
		GiftItem();
	}

	public void No() {
		incentiveDialog.gameObject.SetActive(false);
	}

	private void GiftItem() {
		if (IncentiveDto == null) return;
		string debugString = string.Empty;
		// Only type 1 grants anything, adding incentiveVolume coins; other types just log an empty
		// name.
		switch (IncentiveDto.incentiveType) {
			case 1:
				SaveData.CoinCount += IncentiveDto.incentiveVolume;
				debugString = "コイン";
				break;
		}
		Debug.Log("付与:" + debugString + " +" + IncentiveDto.incentiveVolume);
	}
}
