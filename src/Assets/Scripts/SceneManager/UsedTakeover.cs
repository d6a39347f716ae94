/*
 * Wraps the takeover server calls in one lazily created instance. Every call goes through Send,
 * which puts the stored uid and the generate id ahead of the caller's fields. Whenever a reply
 * carries a takeover with a uid, that uid and name are saved to PlayerPrefs. For uid-checked
 * calls, a reply without one sets the static State to UidMismatch and deletes them. Parsed replies
 * always reach success, and network or parse failures reach failure.
 */
using System;
using System.Linq;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;

/// <summary>
/// データ引き継ぎ(IDとパスワード)のサーバー通信、uidとIDは端末に保存
/// </summary>
public class UsedTakeover
{
    public enum UidState
    {
        None,
        UidMismatch,    // 端末のuidがサーバーで無効(別端末へ引き継がれた)
    }
    /// <summary>
    /// Only Send sets this, to UidMismatch, and nothing in this class sets it back.
    /// </summary>
    public static UidState State = UidState.None;

    private static UsedTakeover instance;
    public static UsedTakeover Instance => instance ?? (instance = new UsedTakeover());

    private const string UidKey = "TakeoverUid";
    private const string NameKey = "TakeoverName";

    /// <summary>
    /// A missing key gives an empty string, and that empty uid is still sent.
    /// </summary>
    public string Uid => PlayerPrefs.GetString(UidKey);
    public string Name => PlayerPrefs.GetString(NameKey);

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteKey(UidKey);
        PlayerPrefs.DeleteKey(NameKey);
    }

    /// <summary>新規登録、takeover.uidが発行される(IDが使用済みならtakeoverはnull)</summary>
    public void Register(string name, string password, string data, Action<TakeoverCustomJson> success, Action failure)
    {
        Send("Register", false, success, failure, "name", name, "password", password, "data", data);
    }

    /// <summary>サーバーの引き継ぎデータを取得、uidが無効ならUidMismatch(別の端末からはIDとパスワードで取得し、uidが発行される)</summary>
    public void LoadData(Action<TakeoverCustomJson> success, Action failure, string name = null, string password = null)
    {
        // Leaving name out makes this a uid check: a reply with no uid then marks the device as
        // mismatched.
        Send("LoadData", name == null, success, failure, "name", name, "password", password);
    }

    public void UpdateData(string data, Action<TakeoverCustomJson> success, Action failure)
    {
        Send("UpdateData", true, success, failure, "data", data);
    }

    /// <summary>IDの変更(パスワード違い・使用済みIDならtakeoverはnull)</summary>
    public void UpdateName(string password, string name, Action<TakeoverCustomJson> success, Action failure)
    {
        Send("UpdateName", false, success, failure, "password", password, "name", name);
    }

    public void UpdatePassword(string password, string newPassword, Action<TakeoverCustomJson> success, Action failure)
    {
        Send("UpdatePassword", false, success, failure, "password", password, "new_password", newPassword);
    }

    /// <summary>IDが既に使われていればtrue</summary>
    public void CheckName(string name, Action<bool> success, Action failure)
    {
        // A nonzero result means the name is already taken.
        Send("CheckName", false, (json) => success?.Invoke(json.result != 0), failure, "name", name);
    }

    /// <summary>パスワードが登録中のものと一致すればtrue</summary>
    public void CheckPassword(string password, Action<bool> success, Action failure)
    {
        Send("CheckPassword", false, (json) => success?.Invoke(json.result != 0), failure, "password", password);
    }

    private void Send(string action, bool uidCheck, Action<TakeoverCustomJson> success, Action failure, params object[] nameValuePairs)
    {
        // For example, LoadData() with no arguments sends uid, generate_id, then name and password
        // as empty fields, because JsonController writes null values as empty strings.
        object[] pairs = new object[] { "uid", Uid, "generate_id", SaveData.GenerateId }.Concat(nameValuePairs).ToArray();
        new JsonController<TakeoverCustomJson>(Url.Takeover(action), (json) =>
        {
            var takeover = json.takeover;
            // Any reply that brings a uid replaces the stored one, so the most recent registration
            // or takeover wins.
            if (takeover != null && !string.IsNullOrEmpty(takeover.uid))
            {
                PlayerPrefs.SetString(UidKey, takeover.uid);
                PlayerPrefs.SetString(NameKey, takeover.name);
            }
            else if (uidCheck)
            {
                // Only LoadData without a name and UpdateData get here. For other calls, a null
                // takeover is left for the caller to read.
                State = UidState.UidMismatch;
                DeleteAll();
            }
            // Runs in both branches, after local state has been updated.
            success?.Invoke(json);
        }, failure, pairs);
    }
}

[Serializable]
public class TakeoverDto
{
    public string uid;
    public string name;
    public string data;
}

[Serializable]
public class TakeoverCustomJson : JsonBase
{
    public TakeoverDto takeover;
    public int result;
}
