/*
 * Validates the length of one input field. Check sets the flag true only for 4 to 8 characters
 * inclusive, and GetOK reports the result of the last Check, so Check must run before GetOK is
 * read.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ID、パスワードの入力文字をチェック
/// </summary>
public class InputLimit : MonoBehaviour
{
    //入力フィールドと文字数の最小と最大
    private const int MinNum = 4;
    private const int MaxNum = 8;
    private bool ok = false;
    [SerializeField] public InputField inputField;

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

    public void Check()
    {
        // Reset first, so an earlier pass cannot survive a failing check.
        ok = false;
        if (inputField.text == string.Empty)
        {
            return;
        }

        // 文字数が範囲外だったら
        if (inputField.text.Length < MinNum || inputField.text.Length > MaxNum)
        {
            return;
        }
        ok = true;
    }
}
