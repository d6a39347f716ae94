/*
 * Checks one ID or password field when editing ends and shows its status in a label whose width
 * follows the text. EndChack rejects empty and short input locally, then TextChack asks the server
 * whether a name is taken; password fields skip the server and are accepted at once.
 * saveDataSend.InputChack is called right after ok is cleared and again after the answer, so it
 * sees both states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ID、パスワードの入力文字をチェック
/// </summary>
public class SaveDataInputChack : MonoBehaviour
{
    public enum InputType
    {
        Name = 0,
        Pass = 1,
    }

    [SerializeField] private SaveDataSend saveDataSend = null;
    //入力フィールドと文字数の最小と最大
    private const int MinNum = 4;
    private const int MaxNum = 8;
    private bool ok = false;
    private bool connect = false;
    [SerializeField] private InputType inputType = InputType.Name;
    [SerializeField] public InputField inputField = null;
    [SerializeField] private Text text = null;
    [SerializeField] private RectTransform textRect = null;
    private float textRectStartPos;
    private int textStartLength = 0;
    [SerializeField] private GameObject loadImage = null;
    [SerializeField] private RectTransform imageRect = null;

    private int nowtextStrNum = 0;
    /// <summary>
    /// １文字のサイズ 
    /// </summary>
    [SerializeField] private float oneSize = 30;

    /// <summary>
    /// Index 0 means empty, 1 too short, 2 taken and 3 available; nowtextStrNum selects one.
    /// </summary>
    private string[] textStr = { "×未入力", "×文字数が足りません", "×既に使用されています", "◯使用可能" };
    private string[] textStrEn = { "Not yet entered", "Not enough characters", "It is already in use", "Available" };
    private string[] textStrCn = { "尚未输入", "字符不足", "它已经在使用", "可得到" };
    /// <summary>
    /// このクラスのOKをGET
    /// </summary>
    public bool GetOK
    {
        get
        {
            return ok;
        }
    }

    private void Start()
    {
        // The label starts at the not-entered message, with the loading image hidden.
        ok = false;
        textRectStartPos = textRect.localPosition.x;
        textStartLength = text.text.Length;
        nowtextStrNum = 0;
        LanguageChange();
        ResizeText();
        imageRect.gameObject.SetActive(false);
    }

    public void EndChack()
    {
        ok = false;
        saveDataSend.InputChack();
        if (inputField.text == string.Empty)
        {
            nowtextStrNum = 0;
            LanguageChange();
            ResizeText();
            // 入力フォームに何も記入されてなければreturn
            return;
        }

        // 文字数が足りなかったら
        if (inputField.text.Length < MinNum)
        {
            // Only the 4-character minimum is checked here; any longer input goes on to TextChack.
            nowtextStrNum = 1;
            LanguageChange();
            ResizeText();
            return;
        }
        StartCoroutine(TextChack());

    }

    private IEnumerator TextChack()
    {
        connect = true;
        // While waiting, the loading image is shown and the field is disabled, so its text cannot
        // change during the check.
        loadImage.SetActive(connect);
        inputField.enabled = !connect;

        switch (inputType)
        {
            case InputType.Name:
                UsedTakeover.Instance.CheckName(inputField.text, TextChackSuccess, TextChackFailure);
                break;

            case InputType.Pass:
                // Pass input is reported as not in use right away, which marks it available and
                // clears connect before the loop, so no frame is waited.
                TextChackSuccess(false);
                break;
        }

        while (connect)
        {
            yield return new WaitForSeconds(0);
        }
        loadImage.SetActive(connect);
        inputField.enabled = !connect;

        saveDataSend.InputChack();
        yield return new WaitForSeconds(0);
    }
    private void TextChackSuccess(bool result)
    {

        // For CheckName, true means the name is taken; only false sets ok.
        if (result)
        {
            nowtextStrNum = 2;
            LanguageChange();
            ResizeText();
        }
        else
        {
            nowtextStrNum = 3;
            LanguageChange();
            ResizeText();
            ok = true;
        }

        connect = false;
    }
    /// <summary>
    /// A failed request leaves ok false and the label unchanged.
    /// </summary>
    private void TextChackFailure()
    {
        connect = false;
    }

    /// <summary>
    /// 文字列に被せたゲームオブジェクトの大きさを調整する
    /// </summary>
    private void ResizeText()
    {
        // Width is characters × oneSize, so "Available" gives 9 × 30 = 270. The label is centred
        // at half its width times its x scale (here 135), and the loading image is placed at 135
        // plus its scaled width.
        int nowTextLength = text.text.Length;
        textRect.sizeDelta = new Vector2(nowTextLength * oneSize, textRect.sizeDelta.y);
        textRect.localPosition = new Vector3(textRect.sizeDelta.x / 2 * textRect.localScale.x, textRect.localPosition.y, textRect.localPosition.z);
        imageRect.localPosition = new Vector3(textRect.sizeDelta.x / 2 + imageRect.sizeDelta.x * imageRect.localScale.x, imageRect.localPosition.y, imageRect.localPosition.z);
    }

    /// <summary>
    /// テキストの切り替え
    /// </summary>
    public void LanguageChange()
    {
        switch (Language.NowLanguage)
        {
            case Language.Type.Japanese:
                text.text = textStr[nowtextStrNum];
                break;

            default:
                text.text = textStrEn[nowtextStrNum];
                break;
        }
    }
}
