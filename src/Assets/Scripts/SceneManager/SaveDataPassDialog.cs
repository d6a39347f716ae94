/*
 * Drives the password change dialog. Both fields are cleared on enable, Chack filters the input
 * locally, and TextChack verifies the first field with CheckPassword. The button cover is lifted
 * only when that check matches and the second field passed its length check. UpdatePassButton then
 * sends both fields to UpdatePassword, and TextChack waits on the connect flag that either
 * callback clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パスワードを変更するダイアログの挙動
/// </summary>
public class SaveDataPassDialog : MonoBehaviour
{
    private bool connect = false;
    [SerializeField] private Text nowIDText = null;
    [SerializeField] private InputField[] inputField = null;
    [SerializeField] private GameObject loadObj = null;
    [SerializeField] private GameObject buttonCover = null;
    [SerializeField] private GameObject errerMessage = null;
    [SerializeField] private GameObject completeDialog = null;
    [SerializeField] private GameObject failureDialog = null;

    /// <summary>
    /// Last CheckPassword result; true means the first field matched.
    /// </summary>
    private bool inputOk = false;

    [SerializeField] private InputLimit[] inputLimit = null;
    [SerializeField] private Text errorMessege = null;
    [SerializeField] private RectTransform errorMessegeRect = null;

    private int nowtextStrNum = 0;

    /// <summary>
    /// １文字のサイズ 
    /// </summary>
    [SerializeField] private float oneSize = 27;

    private string[] textStr = { "×パスワードが一致していません" };
    private string[] textStrEn = { "Passwords do not match." };
    private string[] textStrCn = { "密码不匹配。" };


    private void OnEnable()
    {
        // Shows the current ID only when a name is stored.
        if (UsedTakeover.Instance.Name != string.Empty)
        {
            nowIDText.text = UsedTakeover.Instance.Name;
        }
        inputField[0].text = string.Empty;
        inputField[1].text = string.Empty;

        errerMessage.SetActive(false);
        buttonCover.SetActive(true);
    }

    /// <summary>
    /// 入力して変更ボタンを押したら
    /// </summary>
    public void Chack()
    {
        // Each press hides the error and covers the button, so the button stays covered until
        // TextChack succeeds.
        errerMessage.SetActive(false);
        buttonCover.SetActive(true);

        // 入力フォームに何も記入されてなければreturn
        if (inputField[0].text == string.Empty || inputField[1].text == string.Empty)
        {
            return;
        }

        // Both fields need 4 to 8 characters, and the result of inputLimit[1] is read again in
        // TextChack.
        inputLimit[0].Check();
        inputLimit[1].Check();
        if (inputLimit[0].GetOK == false || inputLimit[1].GetOK == false)
        {
            return;
        }

        StartCoroutine(TextChack());
    }

    /// <summary>
    /// 文字判定
    /// </summary>
    private IEnumerator TextChack()
    {
        loadObj.SetActive(true);
        
        connect = true;
        UsedTakeover.Instance.CheckPassword(inputField[0].text, TextChackSuccess, TextChackFailure);
        while (connect)
        {
            yield return new WaitForSeconds(0);
        }

        if (inputOk == true && inputLimit[1].GetOK == true)
        {
            buttonCover.SetActive(false);
        }
        else
        {
            // The mismatch text at index 0 is the only message this dialog has.
            nowtextStrNum = 0;
            LanguageChange();
            errerMessage.SetActive(true);
            buttonCover.SetActive(true);
        }
        loadObj.SetActive(false);
    }

    private void TextChackSuccess(bool result)
    {
        connect = false;
        inputOk = result;
    }
    /// <summary>
    /// A failed request leaves inputOk as it was.
    /// </summary>
    private void TextChackFailure()
    {
        connect = false;
    }

    /// <summary>
    /// エラーの時.
    /// </summary>
    public void ErrerMessageOff()
    {
        errerMessage.SetActive(false);
    }

    /// <summary>
    /// パスワード変更ボタン
    /// </summary>
    public void UpdatePassButton()
    {
        // A missing takeover or empty data in the reply counts as failure; success shows the
        // completion dialog and closes this one.
        UsedTakeover.Instance.UpdatePassword(inputField[0].text, inputField[1].text, (json) =>
        {
            if (json.takeover == null || json.takeover.data == string.Empty)
            {
                failureDialog.SetActive(true);
                return;
            }
            completeDialog.SetActive(true);
            failureDialog.SetActive(false);
            gameObject.SetActive(false);
        }, () => failureDialog.SetActive(true));
    }

    /// <summary>
    /// テキストの切り替え
    /// </summary>
    public void LanguageChange()
    {
        // Japanese uses the Japanese string; any other language gets English.
        switch (Language.NowLanguage)
        {
            case Language.Type.Japanese:
                errorMessege.text = textStr[nowtextStrNum];
                break;

            default:
                errorMessege.text = textStrEn[nowtextStrNum];
                break;
        }
    }
}
