/*
 * Sets up an exit confirmation dialog that can show an extra, server-configured link button. On
 * each enable it splits ServerSave's Japanese titles, English titles and URLs on '●'. When all
 * three lists have the same nonzero length, it picks one shared random index; otherwise the link
 * button is hidden. The two side buttons switch between a wide layout and a narrower, spread-out
 * layout that leaves room for the link. GameEscape sends table data before quitting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExitDialog : MonoBehaviour {

	public static string ServerButtonTitleString = string.Empty;
	public static string ServerButtonTitleStringEN = string.Empty;
	public static string ServerButtonUrlString = string.Empty;
	public static int ServerUrlButtonUse;

	private const float SideNormalPosition = 100.0f;
	private const float SideUsePosition = 125.0f;
	private const float SideNormalSize = 170.0f;
	private const float SideUseSize = 135.0f;

	[SerializeField]
	private Text buttonText;
	[SerializeField]
	private GameObject urlButton;
	[SerializeField]
	private Image leftButton;
	[SerializeField]
	private Image rightButton;

	private void OnEnable() {
		bool errowFlg = false;

		// The URL first holds the whole unsplit server string and is replaced by a single entry
		// only when the lists agree.
		ServerUrlButtonUse = ServerSave.ServerUrlButtonUse2;
		ServerButtonUrlString = ServerSave.ServerButtonUrlString2;

		char section = '●';

		string[] borderText = new string[0];
		string[] borderTextEN = new string[0];
		string[] borderUrl = new string[0];

		if (!string.IsNullOrEmpty(ServerSave.ServerButtonTitleString2)) {
			borderText = ServerSave.ServerButtonTitleString2.Split(section);
		}
		if (!string.IsNullOrEmpty(ServerSave.ServerButtonTitleStringEN2)) {
			borderTextEN = ServerSave.ServerButtonTitleStringEN2.Split(section);
		}
		if (!string.IsNullOrEmpty(ServerSave.ServerButtonUrlString2)) {
			borderUrl = ServerSave.ServerButtonUrlString2.Split(section);
		}

		// Example: "A●B", "a●b" and "u1●u2" each split into 2 items, giving index 0 or 1; a URL
		// list of one item makes the counts differ and sets the flag.
		if (borderText.Length != borderTextEN.Length || borderText.Length != borderUrl.Length || borderText.Length == 0) {
			errowFlg = true;
		}
		else {
			// The integer Random.Range excludes its upper bound, so the index is 0 to Length-1.
			int randomNum = UnityEngine.Random.Range(0, borderText.Length);
			// Literal backslash-n sequences from the server become real line breaks.
			ServerButtonTitleString = borderText[randomNum].Replace("\\n", "\n");
			ServerButtonTitleStringEN = borderTextEN[randomNum].Replace("\\n", "\n");
			// For URLs, literal and real CR-LF pairs are removed before any remaining literal
			// backslash-n is converted.
			ServerButtonUrlString = borderUrl[randomNum].Replace("\\r\\n", string.Empty).Replace("\r\n", string.Empty).Replace("\\n", "\n");
		}
		
		// An empty selected title also hides the link button.
		if (string.IsNullOrEmpty(ServerButtonTitleString)) {
			errowFlg = true;
		}

		// The text is assigned even when the flag is set, using whatever the static fields
		// currently hold.
		if (Language.NowLanguage == Language.LANGUAGE.Japanese) {
			buttonText.text = ServerButtonTitleString;
		}
		else {
			buttonText.text = ServerButtonTitleStringEN;
		}

		// Only a server value of exactly 1 with valid data shows the link; the side buttons then
		// sit at ±125 and are 135 wide instead of ±100 and 170.
		if (ServerUrlButtonUse == 1 && !errowFlg) {
			urlButton.gameObject.SetActive(true);
			leftButton.transform.localPosition = new Vector3(-SideUsePosition, leftButton.transform.localPosition.y, 0.0f);
			rightButton.transform.localPosition = new Vector3(SideUsePosition, rightButton.transform.localPosition.y, 0.0f);
			leftButton.rectTransform.sizeDelta = new Vector2(SideUseSize, leftButton.rectTransform.sizeDelta.y);
			rightButton.rectTransform.sizeDelta = new Vector2(SideUseSize, rightButton.rectTransform.sizeDelta.y);
		}
		else {
			urlButton.gameObject.SetActive(false);
			leftButton.transform.localPosition = new Vector3(-SideNormalPosition, leftButton.transform.localPosition.y, 0.0f);
			rightButton.transform.localPosition = new Vector3(SideNormalPosition, rightButton.transform.localPosition.y, 0.0f);
			leftButton.rectTransform.sizeDelta = new Vector2(SideNormalSize, leftButton.rectTransform.sizeDelta.y);
			rightButton.rectTransform.sizeDelta = new Vector2(SideNormalSize, rightButton.rectTransform.sizeDelta.y);
		}
	}
	public void UrlButtonOpen() {
		if (!string.IsNullOrEmpty(ServerButtonUrlString)) {			
			Application.OpenURL(ServerButtonUrlString);
		}
	}
	public void GameEscape() {
		StartCoroutine(EscaoeAction());	
	}
	private IEnumerator EscaoeAction() {
		MainManager.Instance.SendTblData(true);
		// Waits one frame after starting the send before quitting.
		yield return null;
		Application.Quit();
	}
}
