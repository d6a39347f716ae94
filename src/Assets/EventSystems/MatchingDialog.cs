using UnityEngine;

public class MatchingDialog : MonoBehaviour
{
	//検索中強制終了タイマー
	float activeTimer;

	// Use this for initialization
	void OnEnable ()
	{
		// The countdown restarts every time the dialog is shown.
		activeTimer = ServerSave.OnlineMatchingForceEscapeTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//強制終了ファンクション未使用の場合は行わない
		if (ServerSave.OnlineMatchingForceEscapeUse != 1) {
			return;
		}

		//時間経過で強制切断
		activeTimer -= Time.unscaledDeltaTime;
		if (activeTimer < 0) {
			//このUIをSetActiveで消して、強制切断
			gameObject.SetActive (false);
			NetworkManagerCustom.Instance.ForceDisconnect ();
		}
	}
}
