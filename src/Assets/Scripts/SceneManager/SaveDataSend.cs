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
            ok &= input.GetOK;
        }
        buttonCover.SetActive(!ok);
    }

    /// <summary>
    /// 送信ボタン
    /// </summary>
    public void Send()
    {
        buttonCover.SetActive(true);
        var saveData = UsedUserSaveData.Instance.userSaveData;
        saveData.Save();
        UsedTakeover.Instance.Register(inputChack[0].inputField.text, inputChack[1].inputField.text, saveData.ToJSON(), (json) =>
        {
            bool ok = json.takeover != null && !string.IsNullOrEmpty(json.takeover.uid);
            completeDialog.SetActive(ok);
            failureDialog.SetActive(!ok);
            gameObject.SetActive(!ok);
        }, () =>
        {
            failureDialog.SetActive(true);
            buttonCover.SetActive(false);
        });
    }
}
