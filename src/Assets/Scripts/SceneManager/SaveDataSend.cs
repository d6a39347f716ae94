/*
 * Handles data transfer: a cover blocks the send button until every input reports OK, Send uploads
 * the current save under the entered ID and password, and Load pulls saved data back and restarts
 * from the Load scene.
 */
using UnityEngine;

/// <summary>
/// 引き継ぎ登録:IDとパスワードが使えるなら送信できる
/// </summary>
public class SaveDataSend : MonoBehaviour
{
    // 0:ID 1:パスワード
    [SerializeField] private SaveDataInputChack[] inputChack = null;
    [SerializeField] private GameObject buttonCover = null;
    [SerializeField] private GameObject completeDialog = null;
    [SerializeField] private GameObject failureDialog = null;

    private void OnEnable()
    {
        buttonCover.SetActive(true);
    }

    /// <summary>
    /// 入力が全てOKなら送信ボタンを押せるようにする
    /// </summary>
    public void InputChack()
    {
        bool ok = true;
        foreach (var input in inputChack)
        {
            // An empty input list leaves ok true and uncovers the button.
            ok &= input.GetOK;
        }
        buttonCover.SetActive(!ok);
    }

    /// <summary>
    /// 送信ボタン
    /// </summary>
    public void Send()
    {
        // Covering the button first blocks a second send while the request is running.
        buttonCover.SetActive(true);
        var saveData = UsedUserSaveData.Instance.userSaveData;
        // Saving first makes ToJSON carry the current state.
        saveData.Save();
        UsedTakeover.Instance.Register(inputChack[0].inputField.text, inputChack[1].inputField.text, saveData.ToJSON(), (json) =>
        {
            // Success needs a returned uid; then the complete dialog shows and this panel closes,
            // and otherwise the failure dialog shows.
            bool ok = json.takeover != null && !string.IsNullOrEmpty(json.takeover.uid);
            completeDialog.SetActive(ok);
            failureDialog.SetActive(!ok);
            gameObject.SetActive(!ok);
        }, () =>
        {
            failureDialog.SetActive(true);
            // On an error the cover is lifted so the player can retry.
            buttonCover.SetActive(false);
        });
    }

    /// <summary>
    /// 読み込みボタン(別の端末):入力したIDとパスワードでサーバーのデータを引き継ぎ、読み込み画面からやり直す
    /// </summary>
    public void Load()
    {
        UsedTakeover.Instance.LoadData((json) =>
        {
            // Missing or empty data is treated as failure, and nothing is loaded.
            bool ok = json.takeover != null && !string.IsNullOrEmpty(json.takeover.data);
            failureDialog.SetActive(!ok);
            if (!ok) return;
            UsedUserSaveData.Instance.userSaveData.Load(json.takeover.data);
            SceneChange.FadeInOut(SceneName.Load);
        }, () => failureDialog.SetActive(true), inputChack[0].inputField.text, inputChack[1].inputField.text);
    }
}
