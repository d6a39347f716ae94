/*
 * Chooses which save-linking dialog to show and how to label the save button, both based on
 * whether UsedTakeover already holds a UID. With no UID, the register dialog and the first button
 * string are used; with a UID, the change dialog and the second string. The label is refreshed
 * each time the object is enabled, so a language change made while it was hidden shows on the next
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveDataDialogManager : MonoBehaviour
{
    [SerializeField] private GameObject saveDialog = null;
    [SerializeField] private GameObject saveChangeDialog = null;
    [SerializeField] private Text saveButtonText = null;

    /// <summary>
    /// Index 0 is the label used when there is no UID and index 1 the label used when one exists;
    /// the English array keeps the same order.
    /// </summary>
    private string[] saveButtonStrList = { "登録", "変更" };
    private string[] saveButtonStrListEn = { "Registration", "Change" };
    private string[] saveButtonStrListCn = { "注册", "更改" };

    private void OnEnable()
    {
        //言語を切り替えられるようにする
        ChangeText();
    }

    /// <summary>
    /// 状態によって連携データを選ぶ
    /// </summary>
    public void SelectDialog()
    {
        // Both dialogs are hidden first, so exactly one is active after the branch below.
        saveDialog.SetActive(false);
        saveChangeDialog.SetActive(false);

        //UIDがないと登録ダイアログを出し、あると変更ダイアログを出します
        if (string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
        {
            saveDialog.SetActive(true);
        }
        else
        {
            saveChangeDialog.SetActive(true);
        }
    }

    public void BackLockChenge(bool backLock)
    {
    }
    public void ChangeText()
    {
        if (string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
        {
            // Japanese picks from the Japanese array; every other language falls back to English.
            switch (Language.NowLanguage)
            {
                case Language.Type.Japanese:
                    saveButtonText.text = saveButtonStrList[0];
                    break;

                default:
                    saveButtonText.text = saveButtonStrListEn[0];
                    break;
            }
        }
        else
        {
            switch (Language.NowLanguage)
            {
                case Language.Type.Japanese:
                    saveButtonText.text = saveButtonStrList[1];
                    break;

                default:
                    saveButtonText.text = saveButtonStrListEn[1];
                    break;
            }
        }
    }
}
