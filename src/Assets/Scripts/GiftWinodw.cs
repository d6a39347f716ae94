/*
 * Lists the player's presents from the server: each reply rebuilds the rows from a hidden template
 * and shows the new mark when any row is still pending, while GetItem credits coins or diamonds.
 */
using System.Collections.Generic;
using JALNEDOR;
using UnityEngine;

/// <summary>
/// プレゼントBOX:サーバーの一覧を表示して受け取る
/// </summary>
public class GiftWinodw : MonoBehaviour {

	//一覧の元(非表示)
	[SerializeField]
	private GiftIndex giftIndexOriginal;
	[SerializeField]
	private Transform content;
	//未受け取りがある時の印
	[SerializeField]
	private GameObject newMark;

	private Present present = new Present();
	private List<GiftIndex> giftIndexList = new List<GiftIndex>();

	public void Initialize() {
		GetList();
	}

	public void GetList() {
		present.GetPresentList(SaveData.GenerateId, (json) => {
			// Rows from the previous reply are destroyed first, so calling GetList again does not
			// stack duplicates; rows already destroyed compare equal to null and are skipped.
			foreach (var gift in giftIndexList) {
				if (gift != null) Destroy(gift.gameObject);
			}
			giftIndexList.Clear();

			bool pending = false;
			if (json.presentList != null) {
				foreach (var dto in json.presentList) {
					GiftIndex gift = Instantiate(giftIndexOriginal, content);
					gift.id = dto.id;
					gift.presentType = dto.present_type;
					gift.elementId = dto.element_id;
					gift.elementVolume = dto.element_volume;
					gift.isPending = dto.is_pending;
					gift.textLabel.text = dto.message;
					gift.insertTimeLabel.text = dto.insert_time;
					gift.getTimeLabel.text = dto.get_time;
					gift.getCountLabel.text = "×" + dto.element_volume;
					gift.gameObject.SetActive(true);
					// Rows with is_pending 0 call Hide, and any other value marks the list as
					// pending.
					if (dto.is_pending == 0) gift.Hide();
					else pending = true;
					giftIndexList.Add(gift);
				}
			}
			// With a null presentList the old rows are still cleared and the mark is hidden.
			newMark.SetActive(pending);
		}, null);
	}

	/// <summary>
	/// プレゼントの中身を付与する(id 1:コイン 2:ダイヤ)
	/// </summary>
	public void GetItem(int type, int id, int volume) {
		// Any other id grants nothing, but PlayerPrefs are saved either way.
		switch (id) {
			case 1:
				SaveData.CoinCount += volume;
				break;
			case 2:
				SaveData.Diamond += volume;
				GameHistory.InsertDiamondGet("プレゼント", type, volume, SaveData.Diamond, 0, string.Empty);
				break;
		}
		PlayerPrefs.Save();
	}
}
