/*
 * Shows a network popup in one of two modes. Initialize picks the disconnect text or the retry
 * text and remembers the mode. RetryButton calls the game controller's network retry only in retry
 * mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class EnemyPopUp : MonoBehaviour
{
	//ゲームコントローラー
	[SerializeField]
	GameController gameController;

	//ポップアップの文章(切断)
	[SerializeField]
	Text popUpDisconnectText;

	//ポップアップの文章(リトライ)
	[SerializeField]
	Text popUpRetryText;

	//切断できるかどうか
	bool disconnect;

	public void Initialize(bool disconnect)
	{
		//ポップアップの表示を切替する
		this.disconnect = disconnect;
		if (disconnect) {
			popUpDisconnectText.gameObject.SetActive (true);
			popUpRetryText.gameObject.SetActive (false);
		} else {
			popUpDisconnectText.gameObject.SetActive (false);
			popUpRetryText.gameObject.SetActive (true);
		}

		//ポップアップを初期化する
		this.gameObject.SetActive (false);
		// Switching the object off and then on again makes Unity run OnDisable and OnEnable on it
		// and its children, even when the popup was already showing.
		this.gameObject.SetActive (true);
	}

	//GameControllerのリトライ関数を実行する
	public void RetryButton()
	{
		if (!disconnect) {
			gameController.NetworkRetry ();
		}
	}
}
