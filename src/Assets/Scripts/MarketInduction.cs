/*
 * Drives a store update prompt from server data supplied by GeneralController. DataSet stores the
 * values and calls DialogCheck. The dialog opens only when the server enables it, ShowFlg is
 * false, and the server version compares higher than the installed one. Otherwise MarketUpdateFlg
 * is cleared so waiting loaders continue. A nonzero force value hides the close button.
 */
using JALNEDOR;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MarketInduction : MonoBehaviour {

	[SerializeField]
	private GameObject dialogObject;
	[SerializeField]
	private GameObject closeButton;
	[SerializeField]
	private Text titleSubText;
	[SerializeField]
	private Text yesButtonText;

	private static string ServerAppMessage = "更新があります";
	private static string ServerAppMessageEN = "There is update data on Google Play.";
	private static string ServerAppVer = "1.0.0";
	private static int ServerAppShow;
	private static int ServerAppForce;
	private static int ServerAppVerLower;

	public static bool ShowFlg;
	public static bool MarketUpdateFlg;
	public static int AppVersion = 1;
	public static bool ShowStart;

	public void DataSet(string serverAppVer, string serverAppMessage, string serverAppMessageEN, int serverAppShow, int serverAppForce) {
		ServerAppVer = serverAppVer;
		ServerAppMessage = serverAppMessage;
		ServerAppMessageEN = serverAppMessageEN;
		ServerAppShow = serverAppShow;
		ServerAppForce = serverAppForce;
		DialogCheck();
	}
	public void YesButton() {
		Application.OpenURL("market://details?id=com.example.bowlingstrike");
	}
	public void NoButton() {
		this.gameObject.SetActive(false);
		// Clearing the flag releases the final wait in GeneralGet.
		MarketUpdateFlg = false;
	}
	private void DialogCheck() {

		titleSubText.text = ServerAppMessage;
		if (Language.NowLanguage != Language.LANGUAGE.Japanese) {
			titleSubText.text = ServerAppMessageEN;
		}

		// Only a comparison result of exactly 1 counts as a newer server version.
		if (!ShowFlg && ServerAppShow == 1 && ApplicationExtensions.CompareVersion(ServerAppVer, Application.version) == 1) {
			this.dialogObject.gameObject.SetActive(true);
			titleSubText.text = ServerAppMessage;
			if (Language.NowLanguage != Language.LANGUAGE.Japanese) {
				titleSubText.text = ServerAppMessageEN;
			}
			Debug.Log("【アプリ情報】 更新あり");
		}
		else {
			MarketUpdateFlg = false;
			Debug.Log("【アプリ情報】 最新版");
		}

		if (ServerAppForce == 0) {
			closeButton.gameObject.SetActive(true);
		}
		else {
			closeButton.gameObject.SetActive(false);
		}
	}
}
