/*
 * Provides a coroutine that fetches the server's general settings list and copies each entry into
 * static configuration according to its id. Id 1 configures the store-update dialog, 2 and 4 the
 * rating dialogs, and 3 the second rating dialog. Id 5 sets the exit-dialog link, 6 the
 * interstitial count, 7 the video coin and free box timers, and 8 the server version and
 * maintenance data. Callers yield on GeneralGet, which ends only after the request finishes and
 * MarketUpdateFlg is cleared. FaildCheck records whether the request succeeded.
 */
using System;
using System.Collections;
using JALNEDOR;
using UnityEngine;
using UnityEngine.UI;

public class GeneralController : MonoBehaviour {

	[SerializeField]
	private MarketInduction marketInduction;

	private bool faildCheck;

	public bool FaildCheck { get => faildCheck; set => faildCheck = value; }

	public IEnumerator GeneralGet(Action loadStartAction = null) {
		// Set before the request so the final wait holds. On success it is cleared only through
		// DataSet for an id 1 entry or by the update dialog's No button; on failure the callback
		// clears it.
		MarketInduction.MarketUpdateFlg = true;
		bool loadClear = false;
		JALNEDOR.General general = new JALNEDOR.General();
		general.GetGeneralList(
			(json) => {
				loadClear = true;
				this.FaildCheck = true;

				// The parsed server time is only logged.
				DateTime serverDateTime = DateTime.Parse(json.serverDateTime);
				if (serverDateTime != default(DateTime)) {
					Debug.Log("ログイン: " + serverDateTime.ToString("yyyy/MM/dd HH:mm:ss"));
				}

				if (json.generalList == null || json.generalList.Count == 0) return;
				
				for (int i = 0; i < json.generalList.Count; i++) {
					GeneralDto target = json.generalList[i];
					// Unknown ids are ignored; note that in id 5 string2 is the URL and string3
					// the English title.
					switch (target.id) {
						case 1:
							marketInduction.DataSet(target.string1, target.string2, target.string3, target.int1, target.int2);
							break;
						case 2:
							ServerSave.RateDialogUse = target.int1;
							ServerSave.RateDialogShowCount = target.int2;
							RateDialog.TitleStringJP = target.string1;
							RateDialog.MessageStringJP = target.string2;
							RateDialog.RateButtonStringJP = target.string3;
							RateDialog.TitleStringUS = target.string4;
							RateDialog.MessageStringUS = target.string5;
							RateDialog.RateButtonStringUS = target.common;
							break;
						case 3:
							SecondRateDialog.secondRateMeesageString = target.string1;
							SecondRateDialog.secondRateButtonYString = target.string2;
							SecondRateDialog.secondRateButtonNoString = target.string3;
							SecondRateDialog.secondRateMeesageStringEN = target.string4;
							SecondRateDialog.secondRateButtonYStringEN = target.string5;
							SecondRateDialog.secondRateButtonNoStringEN = target.common;
							break;
						case 4:
							ServerSave.TitleRateDialogUse = target.int1;
							ServerSave.TitleRateDialogShowCount = target.int2;
							RateDialog.TitleTitleStringJP = target.string1;
							RateDialog.TitleMessageStringJP = target.string2;
							RateDialog.TitleRateButtonStringJP = target.string3;
							RateDialog.TitleTitleStringUS = target.string4;
							RateDialog.TitleMessageStringUS = target.string5;
							RateDialog.TitleRateButtonStringUS = target.common;
							break;
						case 5:
							ServerSave.ServerUrlButtonUse2 = target.int1;
							ServerSave.ServerButtonTitleString2 = target.string1;
							ServerSave.ServerButtonTitleStringEN2 = target.string3;
							ServerSave.ServerButtonUrlString2 = target.string2;
							break;
						case 6:
							ServerSave.AdInterstitialPlayCount = target.int1;
							break;
						case 7:
							ServerSave.VideoCoinMaxCount = target.int1;
							ServerSave.VideoCoinRecoverySecond = target.int2;
							ServerSave.FreeBoxRecoverySecond = target.int3;
							break;
						case 8:
							SaveData.OnlineServerVersion = target.int1;
							SaveData.OnlineMaintenance = target.int2;
							MaintenanceManager.MessageString = target.string1;
							MaintenanceManager.MessageStringEN = target.string2;
							break;
					}
				}
			},
			() => {
				MarketInduction.MarketUpdateFlg = false;
				loadClear = true;
				Debug.Log("General取得の失敗");
				FaildCheck = false;
			}
		);
		// The optional callback runs one frame after the request starts, before waiting for its
		// result.
		if (loadStartAction != null) {
			yield return null;
			loadStartAction();
		}
		// Either callback sets loadClear, so this loop ends on success or failure.
		while (!loadClear) {
			yield return null;
		}
		while(MarketInduction.MarketUpdateFlg) {
			yield return null;
		}
	}
}
