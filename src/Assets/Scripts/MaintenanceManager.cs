/*
 * Shows the server's maintenance message on enable, in Japanese or English, and leaves the label
 * hidden when no Japanese message is set.
 */
using JALNEDOR;
using UnityEngine;
using UnityEngine.UI;

public class MaintenanceManager : MonoBehaviour {

	[SerializeField]
	private Text serverText;

	public static string MessageString = null;
	public static string MessageStringEN;

	private void OnEnable() {
		if (!string.IsNullOrEmpty(MessageString)) {
			serverText.text = MessageString;
			if (Language.NowLanguage == Language.LANGUAGE.Japanese) {
				serverText.text = MessageString;
			}
			else if (Language.NowLanguage == Language.LANGUAGE.English) {
				serverText.text = MessageStringEN;
			}
			serverText.gameObject.SetActive(true);
		}
	}
}
