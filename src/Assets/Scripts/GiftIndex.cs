/*
 * Represents one row in a gift list. Every frame the icon is chosen from a sprite list by the
 * 1-based elementId. A click grants the item through the gift window, asks the server to mark the
 * present as received, and greys out the row. When the server confirms, the row is destroyed and
 * the window reloads its list.
 */
using System.Collections.Generic;

using JALNEDOR;
using UnityEngine;
using UnityEngine.UI;

public class GiftIndex : MonoBehaviour {

	public UnityEngine.UI.Text textLabel;
	public UnityEngine.UI.Text insertTimeLabel;
	public UnityEngine.UI.Text getTimeLabel;
	public UnityEngine.UI.Text getCountLabel;

	public UnityEngine.UI.Image icon;
	public UnityEngine.UI.Image background;

	public GameObject getButton;
	private JALNEDOR.Present present = new Present();
	public int id;
	public int presentType;
	public int elementId;
	public int elementVolume;
	public int isPending;

	public bool getFlag;

	[SerializeField]
	private System.Collections.Generic.List<UnityEngine.Sprite> presentSpriteList;
	[SerializeField]
	private GiftWinodw giftWindow;

	private static System.Action hc;

	void Start() {
		IconCheck();
	}

	void Update() {
		IconCheck();
	}

	public void OnClick() {
		GetGift();
		Hide();
	}

	private void GetGift() {
		// The item is granted locally before the server call, and the failure callback only logs.
		giftWindow.GetItem(presentType, elementId, elementVolume);
		string generateId = MainManager.User.GenerateId;
		present.GetPresent(generateId, new int[] { id }, GetEnd, () => { Debug.Log("失敗"); });
		this.gameObject.SetActive(false);
	}

	public void Hide() {
		icon.color = new Color(0.5f, 0.5f, 0.5f, 1);
		background.color = new Color(0.5f, 0.5f, 0.5f, 1);
		Destroy(getButton.gameObject);
		getFlag = true;
	}

	private void IconCheck() {
		// elementId 1 maps to the first sprite; 0 or a value past the list leaves the icon
		// unchanged.
		if (elementId - 1 >= 0 && elementId - 1 < presentSpriteList.Count) {
			icon.sprite = presentSpriteList[elementId - 1];
		}
	}

	private void GetEnd(JALNEDOR.Json.JsonBase json) {
		Destroy(this.gameObject);
		giftWindow.GetList();
	}
}
