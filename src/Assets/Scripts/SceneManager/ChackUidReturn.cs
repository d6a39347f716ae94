/*
 * Re-sends save data to the server when a UID exists, and clears linking data when a UID mismatch
 * is flagged without one. CheckUID runs on Start and can also be called statically. With a UID it
 * loads remote data first and uploads only after that. If the load left the state at UidMismatch,
 * the state is reset to None and nothing is sent.
 */
using JALNEDOR;
using UnityEngine;

public class ChackUidReturn : MonoBehaviour
{
    private static System.Action<TakeoverCustomJson> agr;

    private void Start()
    {
        CheckUID();
    }
    public static void CheckUID()
    {
        //uidがあるとき
        if (!string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
        {
            UsedTakeover.Instance.LoadData((json) =>
            {
                //uidの不一致で戻りますの状態だったら連携不可にする
                if (UsedTakeover.State == UsedTakeover.UidState.UidMismatch)
                {
                    UsedTakeover.State = UsedTakeover.UidState.None;
                    return;
                }
                SendData();
            }
            , null);
        }
        //uidがないとき
        else if (UsedTakeover.State == UsedTakeover.UidState.UidMismatch)
        {
            UsedTakeover.State = UsedTakeover.UidState.None;
            Debug.Log("ChackUidREturnで戻る");
            UsedTakeover.DeleteAll();
        }
    }
    /// <summary>
    /// データをサーバーに送る
    /// </summary>
    public static void SendData()
    {
        if (!string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
        {
            // The local save is written before the upload, and the upload also needs a non-empty
            // Name.
            UsedUserSaveData.Instance.userSaveData.Save();
            if (!string.IsNullOrEmpty(UsedTakeover.Instance.Uid) && !string.IsNullOrEmpty(UsedTakeover.Instance.Name))
            {
                UsedTakeover.Instance.UpdateData(UsedUserSaveData.Instance.userSaveData.ToJSON(), null, null);
            }
        }
    }
}
