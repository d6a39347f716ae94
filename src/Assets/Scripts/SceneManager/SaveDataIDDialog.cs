/*
 * Drives the dialog that changes the linking ID. On enable it fills in the current ID and clears
 * the password, and Chack filters the input locally. TextChack then asks the server about the new
 * ID and afterwards about the password. Only when both answers allow it is the button cover
 * removed, so UpdateNameButton can be pressed. Server calls are awaited one at a time through the
 * shared connect flag, which each callback clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// IDを変更するダイアログの挙動
/// </summary>
public class SaveDataIDDialog : MonoBehaviour
{
    private bool connect = false;
    [SerializeField] private Text nowIDText = null;
    [SerializeField] private InputField[] inputField = null;
    [SerializeField] private GameObject errerMessage = null;
    [SerializeField] private GameObject buttonCover = null;
    [SerializeField] private GameObject loadObj = null;
    [SerializeField] private RectTransform loadObjRect = null;
    [SerializeField] private GameObject completeDialog = null;
    [SerializeField] private GameObject failureDialog = null;
    [SerializeField] private Text errorMessege = null;
    [SerializeField] private RectTransform errorMessegeRect = null;

    private int nowtextStrNum = 0;

    [SerializeField] private InputLimit[] inputLimit = null;

    /// <summary>
    /// １文字のサイズ 
    /// </summary>
    [SerializeField] private float oneSize = 27;

    /// <summary>
    /// Index 0 is the ID-taken message and index 1 the password-mismatch message; nowtextStrNum
    /// picks one.
    /// </summary>
    private string[] textStr = { "×既にそのIDは使用されています", "×パスワードが一致していません" };
    private string[] textStrEn = { "This ID is already in use.", "Passwords do not match." };
    private string[] textStrCn = { "此ID已被使用。", "密码不匹配。" };

    /// <summary>
    /// Slot 0 holds the CheckName result, where true means the ID is taken; slot 1 holds the
    /// CheckPassword result, where true means the password matched.
    /// </summary>
    private bool[] inputOk = new bool[2];

    private void OnEnable()
    {
        // Field 0 is filled only when a name exists; otherwise it keeps its earlier text.
        if (UsedTakeover.Instance.Name != string.Empty)
        {
            inputField[0].text = UsedTakeover.Instance.Name;
            nowIDText.text = UsedTakeover.Instance.Name;
        }
        inputField[1].text = string.Empty;
        errerMessage.SetActive(false);
        buttonCover.SetActive(true);
    }

    /// <summary>
    /// 入力して変更ボタンを押したら
    /// </summary>
    public void Chack()
    {
        // Every attempt starts with the error hidden and the button covered, so a rejected input
        // leaves the button unusable.
        errerMessage.SetActive(false);
        buttonCover.SetActive(true);

        // 入力フォームに何も記入されてなければreturn
        if (inputField[0].text == string.Empty || inputField[1].text == string.Empty)
        {
            return;
        }
        
        // 変更前と後が同じだったら何もしない
        if (inputField[0].text == UsedTakeover.Instance.Name)
        {
            return;
        }
        
        // Both fields must hold 4 to 8 characters; a failure here, like the two checks above,
        // shows no message.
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
        errerMessage.SetActive(false);
        buttonCover.SetActive(true);

        connect = true;
        UsedTakeover.Instance.CheckName(inputField[0].text, TextChackSuccess, TextChackFailure);
        // Waits one frame at a time until a callback clears connect; the password check starts
        // only after the name check has answered.
        while (connect)
        {
            yield return new WaitForSeconds(0);
        }
        
        connect = true;
        UsedTakeover.Instance.CheckPassword(inputField[1].text, PasswordCheckSuccess, TextChackFailure);
        while (connect)
        {
            yield return new WaitForSeconds(0);
        }


        //どちらもOKだったら進む.
        if (inputOk[0] == false && inputOk[1] == true)
        {
            // Reached only when the ID is free and the password matched; lifting the cover enables
            // the update button.
            buttonCover.SetActive(false);
        }
        else
        {
            //どちらかがNGだたったら
            if (inputOk[0] == true)
            {
                // A taken ID is reported in preference to a password mismatch.
                nowtextStrNum = 0;
                LanguageChange();
            }
            else if (inputOk[1] == false)
            {
                nowtextStrNum = 1;
                LanguageChange();
            }

            ResizeText();
            errerMessage.SetActive(true);
            buttonCover.SetActive(true);
        }
        loadObj.SetActive(false);
    }

    private void TextChackSuccess(bool result)
    {
        connect = false;
        inputOk[0] = result;
    }
    private void PasswordCheckSuccess(bool result)
    {
        connect = false;
        inputOk[1] = result;
    }
    /// <summary>
    /// A failed request writes no result, so inputOk keeps whatever it held before for that check.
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
    /// 更新
    /// </summary>
    public void UpdateNameButton()
    {
        // Sends the password from field 1 and the new ID from field 0; a missing takeover or empty
        // data in the reply counts as failure.
        UsedTakeover.Instance.UpdateName(inputField[1].text, inputField[0].text, (json) =>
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
    /// 文字列に被せたゲームオブジェクトの大きさを調整する
    /// </summary>
    private void ResizeText()
    {
        // Width is characters × oneSize, so the 23-character English mismatch message gives 23 ×
        // 27 = 621. The loading object is then placed at 310.5 plus its own width.
        int nowTextLength = errorMessege.text.Length;
        errorMessegeRect.sizeDelta = new Vector2(nowTextLength * oneSize, errorMessegeRect.sizeDelta.y);
        loadObjRect.localPosition = new Vector3(errorMessegeRect.sizeDelta.x / 2 + loadObjRect.sizeDelta.x, loadObjRect.localPosition.y, loadObjRect.localPosition.z);
    }

    /// <summary>
    /// テキストの切り替え
    /// </summary>
    public void LanguageChange()
    {
        // Japanese uses the Japanese strings; any other language gets English.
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
