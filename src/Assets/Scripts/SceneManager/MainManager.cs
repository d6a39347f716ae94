/*
 * A single manager kept across scene loads: it counts play time, runs the communication overlay
 * with a timeout, and sends the player's totals to the server. Loading does nothing until the
 * first instance has run Awake.
 */
using UnityEngine;
using JALNEDOR;

/// <summary>
/// 常駐マネージャー (Mainシーンで生成、シーンをまたいで残る)
/// </summary>
public class MainManager : MonoBehaviour
{
    public static MainManager Instance { get; private set; }

    /// <summary>通信用ユーザー (IDは端末に保存)</summary>
    public static User User { get; } = new User();

    /// <summary>起動してからのプレイ時間(秒) 送信時にSaveData.PlayTimeへ加算</summary>
    public static float PlayTime = 0;

    /// <summary>通信中に操作を止めるオーバーレイ</summary>
    [SerializeField]
    private GameObject loadingObject = null;

    private float loadingTimeLimit = 0;

    public int DataBaseCheckNumber { get; set; }
    public int DataBaseVersion { get; set; }

    private void Awake()
    {
        // A later copy, such as one from reloading Main, destroys itself before counting a login
        // or touching any settings.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        SaveData.LoginCount++;
        Language.SetLanguage();
        QualityManager.QualityChange();
        if (loadingObject != null)
        {
            loadingObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Unscaled time keeps counting while Time.timeScale is 0.
        PlayTime += Time.unscaledDeltaTime;

        if (loadingObject != null && loadingObject.activeSelf)
        {
            // The overlay hides itself once the timeout set by Loading runs out, even if nothing
            // calls Loading(false).
            loadingTimeLimit -= Time.unscaledDeltaTime;
            if (loadingTimeLimit <= 0)
            {
                loadingObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 通信中表示 (timeout秒たったら自動で消す)
    /// </summary>
    public static void Loading(bool show, float timeout = 20f)
    {
        if (Instance == null || Instance.loadingObject == null)
        {
            return;
        }
        // Each call restarts the countdown, so showing the overlay again gives a fresh 20 seconds
        // by default.
        Instance.loadingTimeLimit = timeout;
        Instance.loadingObject.SetActive(show);
    }

    /// <summary>
    /// ユーザー情報をサーバーへ送る (isEnd: アプリ終了時)
    /// </summary>
    public void SendTblData(bool isEnd)
    {
        // Session time is moved into the saved total and zeroed, so repeated sends do not add it
        // twice.
        SaveData.PlayTime += PlayTime;
        PlayTime = 0;

        // Equipment IDs are joined in this fixed order, head to ball, e.g. "1_1_1_2_3_1_5".
        string equipment = string.Join("_", new int[] {
            SaveData.CharacterHeadID, SaveData.CharacterFaceID, SaveData.CharacterBodyID,
            SaveData.GloveID, SaveData.AccessoryID, SaveData.ShoesID, SaveData.BallID });

        // The saved play time is truncated to whole seconds when sent.
        new UserTbl().UpdateUserInfo(SaveData.UserName, equipment, SaveData.OnlinePlayIdCount, (int)SaveData.PlayTime,
            SaveData.LoginCount, SaveData.OpenBoxCount, SaveData.CoinCount, SaveData.Diamond,
            isEnd ? "end" : "play", SaveData.TutorialPlayNumber);
    }
}
