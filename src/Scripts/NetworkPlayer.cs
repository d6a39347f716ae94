/*
 * Keeps per-player match values in sync and carries game events between players over UNet. Each
 * static setter goes through Send, which acts only once OnStartLocalPlayer has registered this
 * player. Send stores the value locally, then issues CmdSend, which stores it on the server's copy
 * and broadcasts RpcReceive. RpcReceive stores the value on every client's copy of that player and
 * hands gameplay events on the other players' copies to GameController. Start keeps every player
 * object across scenes and registers it with NetworkManagerCustom.
 */
using UnityEngine.Networking;

/// <summary>
/// ネットワーク プレイヤー
/// 接続ごとに1つ、自分の値を相手側へ送る
/// </summary>
public class NetworkPlayer : NetworkBehaviour
{
    #region enum

    /// <summary>
    /// 送信タイプ
    /// </summary>
    public enum SendType
    {
        GenerateId,
        Ready,
        Retry,
        UserName,
        OtherData,
        NowTurn,
        EnemyRank,
        EnemyForceResult,
        BowlingInitData,
        BattleId,
        IncreaseTime,
        Greeting,
        Resign,
        TapOperation,
        BallShoot,
        PinStatus,
        PointConfirm,
        BallChange,
    }

    #endregion

    #region 変数

    /// <summary>
    /// 自分のプレイヤー
    /// </summary>
    private static NetworkPlayer localPlayer;

    /// <summary>
    /// These hold the latest value sent by this player: SetValue writes them at once on the sender,
    /// on the server in CmdSend and on every client in RpcReceive; -1 marks an int not yet
    /// received.
    /// </summary>
    [SyncVar] public bool isReady;
    [SyncVar] public bool isRetry;
    [SyncVar] public string generateId = string.Empty;
    [SyncVar] public string userName = string.Empty;
    [SyncVar] public string otherData = string.Empty;
    [SyncVar] public string bowlingInitData = string.Empty;
    [SyncVar] public int battleId = -1;
    [SyncVar] public int enemyRank = -1;
    [SyncVar] public int enemyForceResult = -1;  // -1 = 未設定
    [SyncVar] public int nowTurn;

    #endregion

    #region Unity メソッド

    private void Start()
    {
        // シーンを跨いで対戦を続ける
        DontDestroyOnLoad(gameObject);
        // Runs on every copy, local or remote, so the manager's list holds all players.
        NetworkManagerCustom.AddNetworkPlayerList(this);
    }

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
        localPlayer = this;
        // The first message a local player sends is its generated id.
        Send(SendType.GenerateId, 0, SaveData.GenerateId);
    }

    #endregion

    #region static setter

    /// <summary>
    /// Booleans travel in the number field as 1 or 0, text values go with number 0, and int values
    /// go with null text.
    /// </summary>
    public static void SetReady(bool value) { Send(SendType.Ready, value ? 1 : 0, null); }
    public static void SetRetry(bool value) { Send(SendType.Retry, value ? 1 : 0, null); }
    public static void SetUserName(string value) { Send(SendType.UserName, 0, value); }
    public static void SetOtherData(string value) { Send(SendType.OtherData, 0, value); }
    public static void SetNowTurn(int value) { Send(SendType.NowTurn, value, null); }
    public static void SetEnemyRank(int value) { Send(SendType.EnemyRank, value, null); }
    public static void SetEnemyForceResult(int value) { Send(SendType.EnemyForceResult, value, null); }
    public static void SetBowlingInitData(string value) { Send(SendType.BowlingInitData, 0, value); }
    public static void SetBattleId(int value) { Send(SendType.BattleId, value, null); }
    public static void SetIncreaseTime(int value) { Send(SendType.IncreaseTime, value, null); }
    public static void SetGreeting(int value) { Send(SendType.Greeting, value, null); }
    /// <summary>
    /// Resign carries only the event type; the receiver ignores number and text.
    /// </summary>
    public static void Resign() { Send(SendType.Resign, 1, null); }
    public static void SetTapOperation(string value) { Send(SendType.TapOperation, 0, value); }
    public static void SetBallShoot(string value) { Send(SendType.BallShoot, 0, value); }
    public static void SetPinStatus(string value) { Send(SendType.PinStatus, 0, value); }
    public static void SetPointConfirm(string value) { Send(SendType.PointConfirm, 0, value); }
    public static void SetBallChange(string value) { Send(SendType.BallChange, 0, value); }

    /// <summary>
    /// 自分の値を設定して相手側へ送る
    /// </summary>
    private static void Send(SendType type, int number, string text)
    {
        // Calls made before OnStartLocalPlayer, or after the local player object is destroyed, are
        // dropped without a message.
        if (localPlayer == null)
        {
            return;
        }
        // Setting the value locally first lets this client read it at once, without waiting for
        // the server round trip.
        localPlayer.SetValue(type, number, text);
        localPlayer.CmdSend(type, number, text);
    }

    #endregion

    #region 通信

    [Command]
    private void CmdSend(SendType type, int number, string text)
    {
        // Runs on the server's copy of this player; the RPC then repeats the update on every
        // client, so the sender stores the value a second time.
        SetValue(type, number, text);
        RpcReceive(type, number, text);
    }

    [ClientRpc]
    private void RpcReceive(SendType type, int number, string text)
    {
        SetValue(type, number, text);
        // 相手のプレイヤーから届いたものだけゲームへ渡す
        if (isLocalPlayer || GameController.Instance == null)
        {
            return;
        }

        GameController gc = GameController.Instance;
        // Types not listed here are state only and are read from the fields instead.
        switch (type)
        {
            case SendType.IncreaseTime: gc.enemyIncreaseTime = number; break;
            case SendType.Greeting: gc.SetEnemyGreetingNumber(number); break;
            case SendType.Resign: gc.SetNetworkResign(true); break;
            case SendType.TapOperation: gc.TapOperationReceive(text); break;
            case SendType.BallShoot: gc.BallShootReceive(text); break;
            case SendType.PinStatus: gc.PinStatusReceive(text); break;
            case SendType.PointConfirm: gc.PointConfirmReceive(text); break;
            case SendType.BallChange: gc.BallChangeReceive(text); break;
        }
    }

    /// <summary>
    /// 値の保持
    /// </summary>
    private void SetValue(SendType type, int number, string text)
    {
        // The eight event types (IncreaseTime, Greeting, Resign and the five play messages) fall
        // through without storing anything.
        switch (type)
        {
            case SendType.GenerateId: generateId = text; break;
            // Any number other than 1 counts as false.
            case SendType.Ready: isReady = number == 1; break;
            case SendType.Retry: isRetry = number == 1; break;
            case SendType.UserName: userName = text; break;
            case SendType.OtherData: otherData = text; break;
            case SendType.NowTurn: nowTurn = number; break;
            case SendType.EnemyRank: enemyRank = number; break;
            case SendType.EnemyForceResult: enemyForceResult = number; break;
            case SendType.BowlingInitData: bowlingInitData = text; break;
            case SendType.BattleId: battleId = number; break;
        }
    }

    #endregion
}
