/*
 * Runs online matchmaking and the two-player session on Unity's legacy networking and matchmaker.
 * A search pages through listed rooms, filters them and joins the first fitting one; if none fits,
 * it creates its own room, encoding its id, first-move mark, rate, matching type, play counts and
 * stage in the room name. Joining or creating starts the MatchSuccess coroutine, which waits for
 * both players and their ids, then switches to the game scene; the joiner's CheckJoin timer turns
 * it into a host if joining stalls. Static helpers read the opponent's synced state from
 * networkPlayerList, and disconnect callbacks turn a lost connection into a win or loss once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ネットワーク マネージャー カスタム
/// </summary>
public class NetworkManagerCustom : NetworkManager
{
    #region enum

    /// <summary>
    /// コネクトタイプ
    /// </summary>
    public enum ConnectType
    {
        /// <summary>
        /// None is also what InitNetPlay resets to whenever the host or client stops, so IsOffline
        /// becomes true after any disconnect.
        /// </summary>
        None,            // オフライン.
        WaitMatching,    // 待っている(マッチング).
        Matching,        // マッチング済.
    }

    #endregion

    /// <summary>
    /// Feeds MatchingType, so debug builds advertise and accept matching type 1 instead of 0, and
    /// gates the rate logs in IsRateDiff.
    /// </summary>
    public bool IsDebug
    {
        get
        {
            return GameController.IsDebug;
        }
    }

    /// <summary>
    /// Gates the extra room-list and match-attribute logs; it starts false.
    /// </summary>
    private bool isLogConsole = false;

    #region 静的メンバ

    /// <summary>
    /// Set randomly by CreateMatch and MatchingBot, and by a joiner from the absence of AddLetter
    /// in the room name, so the two sides of one room always hold opposite values.
    /// </summary>
    private static bool isSente = true;

    /// <summary>
    /// Only the first instance to run Start is stored; the static IsMatching, IsWaiting, IsOffline
    /// and the Get helpers all dereference it.
    /// </summary>
    public static NetworkManagerCustom Instance;

    /// <summary>
    /// 先手 または 後手
    /// </summary>
    public static bool IsSente
    {
        get { return isSente; }
        set { isSente = value; }
    }

    /// <summary>
    /// 最後に作成したソロゲームの部屋名称
    /// オフライン時に廃止
    /// </summary>
    public static string FinalRoomName = string.Empty;

    /// <summary>
    /// ホストの生成ID
    /// </summary>
    public static string HostGenerateId = string.Empty;

    /// <summary>
    /// フレンド戦モード
    /// </summary>
    public static bool FriendMode;
    /// <summary>
    /// A friend-room host skips every listed room in OnMatchList and so always ends up creating its
    /// own; a friend-room client may join rooms the duplicate filter would drop, and retries its
    /// search.
    /// </summary>
    public static bool FriendRoomHost;
    public static bool FriendRoomClient;

    /// <summary>
    /// フレンドパスワード
    /// </summary>
    public static int FriendPassword;
    /// <summary>
    /// Counts friend-client re-searches; reset by FindInternetMatch and FindInternetMatchWait, and
    /// after it reaches 5 the search gives up.
    /// </summary>
    private int friendMatchingCount = 0;

    /// <summary>
    /// マッチング待機ローディングオブジェクト
    /// </summary>
    [SerializeField]
    public GameObject loadingObject;

    /// <summary>
    /// Shows per-rate-band room counts in the waiting search mode; DirectInternetMatch hides it for
    /// a normal search.
    /// </summary>
    [SerializeField]
    private Text matchinWaitNumberText;

    /// <summary>
    /// マッチングタイプ
    /// </summary>
    private int MatchingType
    {
        get
        {
            // A nonzero friend password doubles as the matching type, so with FriendPassword 4321
            // a room is only joined when its third name field parses to 4321; otherwise debug
            // builds use 1 and others 0.
            if (FriendMode && FriendPassword != 0)
            {
                return FriendPassword;
            }
            if (IsDebug)
            {
                return 1;
            }
            return 0;
        }
    }

    /// <summary>
    /// 対人率
    /// 1 = 対人戦
    /// 0 = ローカル戦(オフライン)
    /// </summary>
	public static int OnlineRate
    {
        // Passed as the Elo score in every ListMatches, CreateMatch and JoinMatch call.
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// マッチング状態かどうか
    /// </summary>
	public static bool IsMatching
    {
        // The state becomes Matching only at the end of MatchSuccess, after both players and their
        // ids are in place.
        get { return Instance.connectType == ConnectType.Matching; }
    }

    /// <summary>
    /// 待機
    /// </summary>
    public static bool IsWaiting
    {
        get { return Instance.connectType == ConnectType.WaitMatching; }
    }

    /// <summary>
    /// True both before any search and after InitNetPlay has run on a host or client stop.
    /// </summary>
    public static bool IsOffline
    {
        get { return Instance.connectType == ConnectType.None; }
    }

    #endregion

    #region 変数

    /// <summary>
    /// 文字列分割のマックス
    /// </summary>
    private const int MaxSplitLength = 6;

    /// <summary>
    /// ネット情報
    /// </summary>
    [SerializeField]
    private List<NetworkPlayer> networkPlayerList = new List<NetworkPlayer>();

    /// <summary>
    /// 部屋作成中かどうか
    /// </summary>
    private bool isHost = false;

    /// <summary>
    /// 客が入室を完了したかどうか
    /// </summary>
    private Coroutine matchSuccess = null;

    /// <summary>
    /// 入室判定
    /// </summary>
    private Coroutine checkJoin = null;

    /// <summary>
    /// &amp; → 先行マーク
    /// </summary>
    private const char AddLetter = '&';

    /// <summary>
    /// * → 部屋名の区切り文字
    /// </summary>
    private const char RoomNameSeparator = '*';

    /// <summary>
    /// 相手レート
    /// </summary>
    private int enemyRate;

    /// <summary>
    /// ページ数
    /// </summary>
    private const int OnePageRoomMax = 10;

    /// <summary>
    /// ページ番号
    /// </summary>
    private int pageNo = 0;

    /// <summary>
    /// 前回の部屋名
    /// </summary>
    public static string PrevRoomName = string.Empty;

    /// <summary>
    /// マッチングエラー回避
    /// </summary>
    private bool matchingSuccessErrorAvoid = false;

    /// <summary>
    /// 接続形態
    /// </summary>
    private ConnectType connectType;

    #endregion


    #region オンライン ユーザー 固定データ

    /// <summary>
    /// オンラインユーザーデータ
    /// </summary>
    public static OnlineDto OnlineUserData;

    /// <summary>
    /// オンライン対戦相手のデータ
    /// </summary>
    public static OnlineDto OnlineEnemyData;

    /// <summary>
    /// オンライン対戦相手の取得状態
    /// </summary>
    public static bool OnlineEnemyDataGetSuccess = false;

    /// <summary>
    /// 相手の総対戦カウント
    /// </summary>
    public static int EnemyPlayCount = 0;

    /// <summary>
    /// 相手の対戦有効カウント
    /// </summary>
    public static int PlayIdCount = 0;

    /// <summary>
    /// 相手のステージ番号
    /// </summary>
    public static int EnemyStageNumber;

    #endregion


    #region ネットワーク高度処理

    /// <summary>
    /// フレーム動作停止中かどうか
    /// </summary>
    public bool networkPauseFlg = false;

    /// <summary>
    /// 再マッチングカウント
    /// </summary>
    int directMatchingCount = 0;

    /// <summary>
    /// マッチング成功タイムアウト停止
    /// </summary>
    bool timeOutCancel = false;

    /// <summary>
    /// 切断前チェック
    /// </summary>
    bool beforeDisconnectCheck = false;

    /// <summary>
    /// ネット通信めでないの情報
    /// </summary>
    NetworkReachability myNetworkReachability;

    /// <summary>
    /// マッチング成功後のウェイト時間
    /// </summary>
    public static float WaitingTime;

    /// <summary>
    /// 結果
    /// </summary>
    bool result = false;

    /// <summary>
    /// ルーム重複回避リスト
    /// </summary>
    List<string> allRoomNameList = new List<string>();

    /// <summary>
    /// ルーム重複回避リスト (マッチング成功後の強制解除で使用)
    /// </summary>
    List<string> ignoreRoomNameList = new List<string>();

    /// <summary>
    /// マッチング成功失敗に入っている部屋名
    /// </summary>
    string ignoreRoomName = string.Empty;

    /// <summary>
    /// 切断が双方失敗する場合があるので、片側で収める
    /// </summary>
    int revWaintingDiscconectCount = 0;

    /// <summary>
    /// クライアントの入室がタイムアウトする場合があるので、ホスト側で管理
    /// </summary>
    int revClientJoinCount = 0;

    /// <summary>
    /// クライアント反応チェックのフレーム数
    /// </summary>
    int revWaitFrame = 200;

    /// <summary>
    /// マッチング待ち人数の利用の有無
    /// </summary>
    bool isMatchingWaitUse = false;

    /// <summary>
    /// マッチングした人の待ち人数
    /// </summary>
	string matchingWaitNumberString = string.Empty;

    /// <summary>
    /// Refilled with six rate bands by MatchingWaitNumberReset; OnMatchList feeds each fitting
    /// room's rate to every band and MatchingWaitNumberUI prints them.
    /// </summary>
    List<MatchingNumberPoint> matchingWaitNumberPointList = new List<MatchingNumberPoint>();

    /// <summary>
    /// Starts a normal search: it clears the per-session retry state (ignored rooms, retry
    /// counters, timeout cancel) and then runs one search round.
    /// </summary>
    public void FindInternetMatch()
    {
        isMatchingWaitUse = false;

        ignoreRoomNameList = new List<string>();
        directMatchingCount = 0;
        friendMatchingCount = 0;
        timeOutCancel = false;
        DirectInternetMatch();
    }

    /// <summary>
    /// One search round, also used for every retry; it may run many times within one session, so it
    /// resets only per-round state and counts rounds in directMatchingCount, which the stale-room
    /// handling in OnMatchList stops using after 5.
    /// </summary>
    public void DirectInternetMatch()
    {
        if (isMatchingWaitUse)
        {
            // マッチング待ちUIのリセット
            MatchingWaitNumberReset();
        }
        else
        {
            // マッチング待ちUIの停止
            matchinWaitNumberText.gameObject.SetActive(false);
        }

        // 部屋重複リスト初期化
        allRoomNameList = new List<string>();
        // The first round brings this to 1, so the stale-room handling covers rounds 1 to 5.
        directMatchingCount++;
        timeOutCancel = false;
        // Paging restarts at 0; ListMatches sends the current page and then advances it.
        pageNo = 0;
        // ロード画面
        SetNetworkLoadingDialog(true);
        // Creates the matchmaker only if none exists, so ListMatches below always has one to call.
        CreateMatchMaker();
        ListMatches();
    }

    /// <summary>
    /// マッチングメーカーを作成
    /// </summary>
    private void CreateMatchMaker()
    {
        // After a host Disconnect stops the matchmaker this is null again, so the next search also
        // resets the state to WaitMatching.
        if (matchMaker == null)
        {
            // キューも含めて
            connectType = ConnectType.WaitMatching;
            StartMatchMaker();
        }
    }

    /// <summary>
    /// マッチング
    /// </summary>
    private void ListMatches()
    {
        // Requests up to 10 rooms with no name filter, leaving out private rooms; the last value
        // is the request domain, so only rooms made under the same OnlineLocalVersion are seen.
        matchMaker.ListMatches(pageNo, OnePageRoomMax, string.Empty, true, OnlineRate,
            SaveData.OnlineLocalVersion, OnMatchList);
        // After page 0 is requested pageNo is 1, so a full page in OnMatchList makes the next call
        // fetch page 1.
        pageNo++;
    }

    /// <summary>
    /// 接続失敗
    /// </summary>
    private void ConnectFailure()
    {
        // The loading dialog is hidden, and the join timer stopped, on every failure path.
        SetNetworkLoadingDialog(false);
        StopCoroutineNull(ref checkJoin);
        Debug.Log("ConnectFailure : もう一度マッチング? " + matchingSuccessErrorAvoid);
        // The flag is true only while a join is in progress (set before JoinMatch in OnMatchList,
        // cleared once MatchSuccess starts hosting or finishes); in that window the room being
        // joined is ignored from now on and a new round starts, otherwise the failure just ends
        // the search.
        if (matchingSuccessErrorAvoid)
        {
            matchingSuccessErrorAvoid = false;
            ignoreRoomNameList.Add(ignoreRoomName);
            DirectInternetMatch();
            return;
        }
    }

    /// <summary>
    /// マッチングリストを受け取る
    /// </summary>
    public override void OnMatchList(bool success, string extendedInfo,
        List<MatchInfoSnapshot> matchList)
    {
        // On success the list is scanned twice: the first pass records every room name with
        // AddLetter removed, the second applies the filters below and joins the first room that
        // passes.
        base.OnMatchList(success, extendedInfo, matchList);

        if (success == true)
        {
            bool repeatMyId = false;
            // リストサイズ
            if (0 < matchList.Count)
            {
                MatchInfoSnapshot matchInfoSnapshot = null;

                string logString = string.Empty;
                // 重複回避の配列を作成
                for (int i = 0, length = matchList.Count; i < length; i++)
                {
                    matchInfoSnapshot = matchList[i];
                    if (matchInfoSnapshot == null)
                    {
                        continue;
                    }

                    // 部屋重複回避リストに追加
                    allRoomNameList.Add(matchInfoSnapshot.name.Replace(AddLetter.ToString(), string.Empty));
                    // ログ確認用の文字列
                    if (isLogConsole)
                    {
                        logString += matchInfoSnapshot.name + "\n";
                    }
                }

                // 部屋名一覧のログ
                if (isLogConsole)
                {
                    Debug.Log(string.Concat("部屋数:", matchList.Count, "\n", logString));
                }

                for (int i = 0, length = matchList.Count; i < length; i++)
                {
                    matchInfoSnapshot = matchList[i];
                    if (matchInfoSnapshot == null)
                    {
                        continue;
                    }

                    // 自分のIDが入っていたら重複しているので除外
                    if (matchInfoSnapshot.name.Contains(SaveData.GenerateId))
                    {
                        Debug.Log("自分が重複:");
                        // Within the first five rounds of a session the room is joined, its name
                        // kept as ignoreRoomName, the success coroutine and client are stopped at
                        // once and a new round begins.
                        if (ServerSave.MatchingNewSystem == 1 && directMatchingCount <= 5)
                        {
                            Debug.Log("すぐ破棄して再マッチング:");
                            matchingSuccessErrorAvoid = true;// エラーを封じることで再マッチさせない
                            ignoreRoomName = matchInfoSnapshot.name;
                            // マッチング成功させる(強制)
                            matchMaker.JoinMatch(matchInfoSnapshot.networkId, string.Empty,
                                string.Empty, string.Empty, OnlineRate,
                                SaveData.OnlineLocalVersion, OnMatchJoined);
                            StopCoroutineNull(ref matchSuccess);
                            // 接続停止
                            StopClient();
                            // 再マッチング
                            DirectInternetMatch();
                            return;
                        }
                        // Past five rounds, or with the new system off, the own room is only noted
                        // here and still goes through the remaining filters.
                        repeatMyId = true;
                    }

                    // バグ部屋除外
                    if (ServerSave.MatchingNewSystem == 1 && directMatchingCount <= 5 && ignoreRoomNameList.Count > 0)
                    {
                        bool isIgnore = false;
                        for (int j = 0; j < ignoreRoomNameList.Count; j++)
                        {
                            if (ignoreRoomNameList[j] == matchInfoSnapshot.name)
                            {
                                Debug.Log("バグ部屋除外:");
                                isIgnore = true;
                                break;
                            }
                        }
                        if (isIgnore)
                        {
                            continue;
                        }
                    }

                    // 前回の部屋強制除外
                    if (PrevRoomName == matchInfoSnapshot.name)
                    {
                        Debug.Log("前回の部屋除外:" + matchInfoSnapshot.name.Replace(AddLetter.ToString(), string.Empty));
                        continue;
                    }

                    // 重複部屋除外
                    int singleCount = 0;
                    for (int j = 0; j < allRoomNameList.Count; j++)
                    {
                        if (allRoomNameList[j] == matchInfoSnapshot.name.Replace(AddLetter.ToString(), string.Empty))
                        {
                            singleCount++;
                        }
                    }
                    // A name seen twice or more in this round's list, for example once with and
                    // once without AddLetter, is skipped unless this player is a friend-room
                    // client.
                    if (singleCount >= 2 && !FriendRoomClient)
                    {
                        Debug.Log("重複除外:" + matchInfoSnapshot.name.Replace(AddLetter.ToString(), string.Empty));
                        continue;
                    }

                    // フレンドクライアントの場合、ホストルームは弾く
                    if (FriendMode && FriendRoomHost)
                    {
                        continue;
                    }

                    // プレイヤー人数が半端でな場合のみ
                    if (matchInfoSnapshot.currentSize == 1 && !matchInfoSnapshot.name.Contains(SaveData.GenerateId))
                    {
                        // The host adds AddLetter when it takes the first move, so a room name
                        // with it makes the joiner the second mover and one without makes the
                        // joiner the first.
                        isSente = !matchInfoSnapshot.name.Contains(AddLetter.ToString());

                        if (isLogConsole)
                        {
                            Debug.Log(string.Concat("マッチングしたユーザー:",
                                matchInfoSnapshot.name.Replace(AddLetter.ToString(), string.Empty),
                                " MAX:", matchList.Count));
                        }

                        // The name is expected as id*rate*type*total plays*valid plays*stage, for
                        // example "abc&*1200*0*35*30*2", which splits into six fields; any other
                        // count skips the room.
                        int matchType = 0;
                        var splitData = matchInfoSnapshot.name.Split(RoomNameSeparator);
                        if (splitData != null)
                        {
                            if (splitData.Length != MaxSplitLength)
                            {
                                continue;
                            }

                            if (splitData.Length >= 1)
                            {
                                // The first field keeps the host's first-move mark, as in
                                // CreateMatch, so here it would be "abc&".
                                HostGenerateId = splitData[0];
                            }
                            if (splitData.Length >= 3)
                            {
                                // matchType
                                int.TryParse(splitData[2], out matchType);
                                // マッチングタイプが一致するか
                                if (matchType != MatchingType)
                                {
                                    continue;
                                }
                            }

                            if (splitData.Length >= 6)
                            {
                                // stageNumber
                                int.TryParse(splitData[5], out EnemyStageNumber);
                            }
                            // 与えられたステージ番号と対戦できるか
                            if (EnemyStageNumber != SaveData.StageSelect)
                            {
                                continue;
                            }

                            if (splitData.Length >= 2)
                            {
                                // The rate is read only after the type and stage checks pass, so
                                // the waiting bands count fitting rooms only.
                                int.TryParse(splitData[1], out enemyRate);
                            }
                            // マッチングUI
                            if (isMatchingWaitUse)
                            {
                                MatchingWaitNumberSet(enemyRate);
                            }

                            if (splitData.Length >= 4)
                            {
                                // EnemyPlayCount and PlayIdCount are static fields filled straight
                                // from the room name; CreateMatch fills them with the player's own
                                // values instead.
                                int.TryParse(splitData[3], out EnemyPlayCount);
                            }

                            if (splitData.Length >= 5)
                            {
                                // PlayIdCount
                                int.TryParse(splitData[4], out PlayIdCount);
                            }
                        }

                        // 繋がっている間次に確認する場所がないのでオンラインのみ
                        if (isMatchingWaitUse)
                        {
                            continue;
                        }

                        FinalRoomName = matchInfoSnapshot.name;
                        // The connection type at match time is kept so that the disconnect
                        // handlers can treat any later change as a loss.
                        myNetworkReachability = Application.internetReachability;
                        // Marks a join in progress so that a failure before the match completes
                        // excludes this room and searches again.
                        matchingSuccessErrorAvoid = true;
                        // 経過時間
                        StopStartCoroutineNull(ref checkJoin, CheckJoin());
                        // 接続
                        Debug.Log("OnMatchList : 部屋に入る MT= " + matchType + " " + matchInfoSnapshot.name);
                        ignoreRoomName = matchInfoSnapshot.name;
                        matchMaker.JoinMatch(matchInfoSnapshot.networkId, string.Empty,
                            string.Empty, string.Empty, OnlineRate,
                            SaveData.OnlineLocalVersion, OnMatchJoined);
                        return;
                    }
                }
            }

            // マッチング待ちUIの表示
            if (isMatchingWaitUse)
            {
                // The waiting search always stops after one page and only shows the counts.
                MatchingWaitNumberUI();
                return;
            }

            // A full page of 10 rooms suggests more exist, so the next page is requested; pageNo
            // already points at it.
            if (OnePageRoomMax <= matchList.Count)
            {
                Debug.Log("OnMatchList : 次のページへ");
                ListMatches();
                return;
            }

            // フレンド機能
            if (FriendMode && FriendRoomClient)
            {
                // A friend client retries up to five times (count 0 to 4) with a full forced
                // disconnect before each round, then gives up.
                if (friendMatchingCount < 5)
                {
                    friendMatchingCount++;

                    ForceDisconnect();
                    DirectInternetMatch();
                    Debug.Log("OnMatchList : フレンド部屋 再検索");
                }
                else
                {
                    FriendClientFailure();
                    Disconnect();
                    SetNetworkLoadingDialog(false);
                    Debug.Log("OnMatchList : フレンド部屋無し");
                }
            }
            else if (!repeatMyId)
            {
                Debug.Log("OnMatchList : 該当部屋がないのでクリエイト");
                Disconnect();
                CreateMatch();
            }
            else
            {
                Debug.Log("OnMatchList : 自分の重複により切断後にクリエイト");
                Disconnect();
                CreateMatch();
            }
        }
        else
        {
            // A failed listing request goes to ConnectFailure, which searches again only if a join
            // was in progress.
            ConnectFailure();
        }
    }

    /// <summary>
    /// 部屋作成
    /// </summary>
    private void CreateMatch()
    {
        // CreateMatch builds this player's room and becomes its host.
        Debug.Log("CreateMatch : 部屋作成 ");
        // The join timer is stopped here; otherwise a timer that called CreateMatch, or one left
        // from an earlier join, could fire again later.
        StopCoroutineNull(ref checkJoin);
        string roomName = SaveData.GenerateId;  // 先頭に配置
        // The host picks its side at random; with first move the id gets AddLetter, which the
        // joiner reads as taking the second move.
        isSente = Random.Range(0, 2) == 0;
        if (isSente)
        {
            roomName += AddLetter.ToString();
        }
        // HostGenerateId keeps the first-move mark, as the joiner's copy does.
        HostGenerateId = roomName;
        int allRate = SaveData.AllRate;
        roomName += RoomNameSeparator.ToString() + allRate.ToString();
        roomName += RoomNameSeparator.ToString() + MatchingType.ToString();  // マッチングタイプ
        // Example: id "abc" with first move, rate 1200, type 0, 35 total plays, 30 valid plays and
        // stage 2 gives "abc&*1200*0*35*30*2", the six-field form OnMatchList expects.
        EnemyPlayCount = SaveData.OnlineCountAll;  // 総対戦数
        roomName += RoomNameSeparator.ToString() + EnemyPlayCount.ToString();  // 総対戦数
        PlayIdCount = SaveData.OnlinePlayIdCount;  // 有効対戦数
        roomName += RoomNameSeparator.ToString() + PlayIdCount.ToString();  // 有効対戦数
        roomName += RoomNameSeparator.ToString() + SaveData.StageSelect.ToString(); // ステージ数

        FinalRoomName = roomName;
        myNetworkReachability = Application.internetReachability;
        // Needed because a host Disconnect stops the matchmaker, leaving none for
        // CreateInternetMatch.
        CreateMatchMaker();
        CreateInternetMatch(roomName);
    }

    public void CreateInternetMatch(string matchName)
    {
        // The room is advertised with no password under the same Elo value and request domain that
        // searches use, so other players of the same version can list it.
        matchMaker.CreateMatch(matchName, matchSize, true, string.Empty, string.Empty,
            string.Empty, OnlineRate, SaveData.OnlineLocalVersion, OnMatchCreate);
    }

    public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        base.OnMatchCreate(success, extendedInfo, matchInfo);

        // Host側の操作
        if (success)
        {
            // isHost decides how MatchSuccess waits, how disconnects are scored and whether
            // Disconnect stops the host or only the client.
            isHost = true;
            StopStartCoroutineNull(ref matchSuccess, MatchSuccess());
        }
        else
        {
            ConnectFailure();
        }
    }

    /// <summary>
    /// A failed join starts a new round at once without excluding the room.
    /// </summary>
    public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("OnMatchJoined: 接続成功");
            // The base call runs only on success, so a failed join does not start a client.
            base.OnMatchJoined(success, extendedInfo, matchInfo);

            // client側の操作
            isHost = false;
            // The joiner runs the same MatchSuccess but skips the host-only wait for the second
            // player.
            StopStartCoroutineNull(ref matchSuccess, MatchSuccess());
        }
        else
        {
            Debug.Log("OnMatchJoined: 該当の部屋がバグっているのでもう一回マッチング");
            // リトライ
            DirectInternetMatch();
        }
    }

    /// <summary>
    /// 接続がタイムアウト
    /// </summary>
    /// <returns>The join.</returns>
    IEnumerator CheckJoin()
    {
        // Waits MatchingTimeOutTime seconds measured in scaled time.
        yield return new WaitForSeconds(ServerSave.MatchingTimeOutTime);

        // MatchSuccess sets timeOutCancel when the match completes, and ForceDisconnect sets it
        // too, so a timer that outlives them just hides the dialog and clears the flag.
        if (timeOutCancel)
        {
            SetNetworkLoadingDialog(false);
            timeOutCancel = false;
            yield break;
        }

        // On timeout the joiner gives up on the room: the success coroutine is stopped first so it
        // does not go on with half a connection, then the client, and the player hosts a room of
        // its own.
        print("CheckJoin: タイムアウト");
        // 接続中のマッチング崩壊を防ぐためにコルーチンをストップ
        StopCoroutineNull(ref matchSuccess);
        // 未接続
        StopClient();
        // 作成手続きを再開
        CreateMatch();
    }

    /// <summary>
    /// マッチング成功
    /// </summary>
    /// <returns>The success.</returns>
    IEnumerator MatchSuccess()
    {
        // result is reset so that the next disconnect during this match is scored once by
        // DisconnectResult.
        result = false;
        WaitingTime = 0;
        yield return null;

        // ホストの場合は2人目が入るまで待つ
        if (isHost)
        {
            // オンラインゲーム
            GameController.OnlineMode = true;
            // マッチング成功中のエラー回避
            matchingSuccessErrorAvoid = false;
            revWaintingDiscconectCount = 0;
            // ボット強制ゲーム開始のカウントを入れる
            float botLimit = 15;
            // The host waits for the second player; every frame adds to WaitingTime and takes from
            // the 15-second bot limit.
            while (numPlayers < matchSize)
            {
                // botカウント
                WaitingTime += Time.deltaTime;
                botLimit -= Time.deltaTime;
                if (botLimit < 0)
                {
                    // After 15 seconds without an opponent a bot game starts; MatchingBot calls
                    // ForceDisconnect, which stops this very coroutine through matchSuccess.
                    MatchingBot();
                }
                yield return null;
            }

            // ホスト側でのみ行うチェック
            beforeDisconnectCheck = true;

            if (GameController.Instance != null)
            {
                GameController.Instance.SetNetworkReady(true);
            }
            yield return new WaitForSeconds(0.1f);
        }

        // Each wait below resets the counter, so a client gets up to 200 frames at each stage
        // before RevClientJoinCheck gives up on the room.
        revClientJoinCount = 0;
        while (!ClientScene.ready)
        {
            if (RevClientJoinCheck())
            {
                print("RevClientJoinCheck: ClientScene.ready");
                yield break;
            }
            yield return null;
        } // 本来は不要

        // NetworkPlayerがそろうまで
        revClientJoinCount = 0;
        // Counts entries in networkPlayerList that are not null, which AddNetworkPlayerList fills
        // as player objects are added.
        while (GetNetworkPlayerNum() < 2)
        {
            if (RevClientJoinCheck())
            {
                print("RevClientJoinCheck: GetNetworkPlayerNum");
                yield break;
            }
            yield return null;
        }

        // Serverのコネクションが揃うまで
        revClientJoinCount = 0;
        // Waits until every server connection that is not null reports ready.
        while (!GetReadyConnection())
        {
            if (RevClientJoinCheck())
            {
                print("RevClientJoinCheck: GetReadyConnection");
                yield break;
            }
            yield return null;
        }

        // Past this point the join is treated as done, so the timeout that would make this player
        // host is stopped.
        StopCoroutineNull(ref checkJoin);
        NetworkPlayer.SetBattleId(-1);

        // generateIdが揃うまで
        revClientJoinCount = 0;
        // Waits until every player object that is not null has a generateId, so that the opponent
        // can be found by id.
        while (!GetExistGenerateId())
        {
            if (RevClientJoinCheck())
            {
                print("RevClientJoinCheck: GetExistGenerateId");
                yield break;
            }
            yield return null;
        }

        // ユーザー固定データのインスタンス生成とデータ作成
        OnlineDto onlineDto = new OnlineDto();
        onlineDto.UserInit();
        OnlineUserData = onlineDto;
        OnlineEnemyDataGetSuccess = false;
        OnlineEnemyData = null;
        OnlineEnemyData = new OnlineDto();

        // 対戦相手のIDが揃ったのでデータを取得
        NetworkPlayer.SetBattleId(1);
        OnlineEnemyDataGetSuccess = true;
        Debug.Log("対戦相手のデータの取得に成功");

        // battleIdがGetしているかを2番目のユーザーでチェック
        if (ServerSave.OnlineMatchingRevUse == 0)
        {
            revClientJoinCount = 0;
            while (GetBattleId() == -1)
            {
                if (RevClientJoinCheck())
                {
                    print("RevClientJoinCheck: RevClientJoinCheck");
                    yield break;
                }
                yield return null;
            }
        }

        // マッチング
        connectType = ConnectType.Matching;

        // Hiding the dialog is delayed by two real seconds in SetNetworkLoadingDialog.
        SetNetworkLoadingDialog(false);
        // マッチング成功中のエラー回避
        matchingSuccessErrorAvoid = false;
        // マッチング成功してから部屋を見えなくする対応
        RevMatchAttributes();
        // 時間を停止
        timeOutCancel = true;
        // オンラインゲーム
        GameController.OnlineMode = true;
        // シーンを切り替える
        SceneChange.FadeInOut(SceneName.Game);
    }

    /// <summary>
    /// 切断前チェック Off
    /// </summary>
    public void BeforeDisconnectOff()
    {
        // Ends the host's player-count watch in Update.
        beforeDisconnectCheck = false;
    }

    #region static method

    /// <summary>
    /// ネットワークプレイヤーリスト追加
    /// </summary>
    /// <param name="np">Np.</param>
    public static void AddNetworkPlayerList(NetworkPlayer np)
    {
        // Does nothing before Start has set Instance.
        if (Instance == null)
        {
            return;
        }

        Instance.networkPlayerList.Add(np);
        NetworkPlayer nowNetworkPlayer = null;
        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer == null)
            {
                Instance.networkPlayerList.RemoveAt(i);
            }
        }
    }

    #endregion

    #endregion

    #region オーバーライド

    /// <summary>
    /// 通信を切断
    /// </summary>
    public void Disconnect()
    {
        // Nothing is stopped when neither a server nor a client is running.
        if (NetworkServer.active || NetworkClient.active)
        {
            if (isHost)
            {
                // The host also stops the matchmaker, which sets matchMaker back to null for
                // CreateMatchMaker.
                StopHost();
                StopMatchMaker();
            }
            else
            {
                StopClient();
            }
        }
    }

    /// <summary>
    /// ホスト停止
    /// </summary>
    public override void OnStopHost()
    {
        base.OnStopHost();
        // Both stop callbacks reset the connection type, the host flag and the success coroutine
        // through InitNetPlay.
        InitNetPlay();
    }

    /// <summary>
    /// クライアント停止
    /// </summary>
    public override void OnStopClient()
    {
        base.OnStopClient();
        InitNetPlay();
    }

    /// <summary>
    /// ネットワーク切断時
    /// </summary>
    public override void OnClientDisconnect(NetworkConnection conn)
    {
        // 切断側を調べる
        bool win = !isHost;

        // インターネットに繋がっていない
        if (Application.internetReachability == NetworkReachability.NotReachable || myNetworkReachability != Application.internetReachability)
        {
            win = false;
        }

        // While the app is paused during a network game, or within 0.5 seconds of resuming, any
        // disconnect counts as a loss.
        if (networkPauseFlg)
        {
            // トリップメソッドが動けない状態の場合はLoseになる
            win = false;
        }

        base.OnClientDisconnect(conn);
        DisconnectResult(win);
        // クライアントの切断処理なら多分ネットワークエラー
        ConnectFailure();
    }

    /// <summary>
    /// ネットワーク切断時
    /// </summary>
    public override void OnServerDisconnect(NetworkConnection conn)
    {
        // 切断側を調べる
        bool win = isHost;

        // インターネットに繋がっていない
        if (Application.internetReachability == NetworkReachability.NotReachable || myNetworkReachability != Application.internetReachability)
        {
            win = false;
        }

        if (networkPauseFlg)
        {
            // トリップメソッドが動けない状態の場合はLoseになる
            win = false;
        }

        base.OnServerDisconnect(conn);
        // Ectectの切断処理
        DisconnectResult(win);
    }

    /// <summary>
    /// クライアントが切断した場合に実行
    /// </summary>
    public void DisconnectResult(bool win = true)
    {
        // メッセージの重複対策
        if (result)
        {
            return;
        }
        result = true;

        // The result is reported before disconnecting, while isHost and isSente still hold this
        // match's values.
        NetworkDisconnect(win);

        // ゲーム終了後に消さなくてはいけないと思うが他にも消してはいけないものがある可能性があるので残す
        Disconnect();
    }

    #endregion

    #region 処理

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // A second manager keeps running but does not replace the stored instance.
        if (Instance != null)
        {
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // 部屋作成側の判定(裏で途切れていないか)
        if (beforeDisconnectCheck)
        {
            // Any count other than 2, for example 1 after the client drops, makes the host
            // disconnect and return home.
            if (numPlayers != 2)
            {
                beforeDisconnectCheck = false;
                Debug.Log("<color=yellow>!!! beforeDisconnectCheck</color>");
                Disconnect();
                SceneChange.FadeInOut(SceneName.Home);
            }
        }
    }

    /// <summary>
    /// ネットの初期化
    /// </summary>
    private void InitNetPlay()
    {
        connectType = ConnectType.None;
        isHost = false;
        // 初期化
        StopCoroutineNull(ref matchSuccess);
    }

    /// <summary>
    /// コルーチンを安全に止めて再始動
    /// </summary>
    private void StopStartCoroutineNull(ref Coroutine c, IEnumerator ie)
    {
        // Stops any coroutine already held in the field first, so each field runs at most one at a
        // time.
        StopCoroutineNull(ref c);
        c = StartCoroutine(ie);
    }

    /// <summary>
    /// コルーチンを安全に止めてNull指定
    /// </summary>
    private void StopCoroutineNull(ref Coroutine c)
    {
        if (c != null)
        {
            StopCoroutine(c);
        }
        // Clearing the field lets later checks treat the coroutine as not running.
        c = null;
    }

    #endregion

    #region Unity メソッド

    /// <summary>
    /// Applications the pause.
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // A pause during a started network game only raises the flag; the disconnect handlers
            // then score a drop as a loss.
            if (GameController.Instance != null && GameController.Instance.NetworkGameStarted)
            {
                networkPauseFlg = true;
            }
            else
            {
                if (isLogConsole)
                {
                    Debug.Log("開始前に切断: OnApplicationPause");
                }
                // ゲーム開始前のポーズ対策
                DisconnectResult(false);
                // ローディング画像消去
                SetNetworkLoadingDialog(false);
            }
        }
        else
        {
            // 復帰時のフレーム遅延を防ぐフラグ扱い
            StartCoroutine(PauseResumeRoutine());
        }
    }

    /// <summary>
    /// Pauses the resume routine.
    /// </summary>
    /// <returns>The resume routine.</returns>
    IEnumerator PauseResumeRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        networkPauseFlg = false;
    }

    #endregion

    /// <summary>
    /// マッチング強制解除
    /// </summary>
    public void ForceDisconnect()
    {
        // Stopping the join timer and the success coroutine first keeps either of them from
        // reconnecting or creating a room after the disconnect.
        timeOutCancel = true;
        StopCoroutineNull(ref checkJoin);
        StopCoroutineNull(ref matchSuccess);
        StopClient();
        // After StopClient a client is no longer active, so this call matters mainly for a host.
        Disconnect();
    }

    #region Host用

    /// <summary>
    /// 参加が完了しているプレイヤーの数
    /// </summary>
    /// <returns>The network player number.</returns>
    int GetNetworkPlayerNum()
    {
        NetworkPlayer nowNetworkPlayer = null;
        int playerCount = 0;

        // 古い参照を消す対応
        for (int i = networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = networkPlayerList[i];
            if (nowNetworkPlayer != null)
            {
                playerCount++;
            }
        }
        return playerCount;
    }

    /// <summary>
    /// 準備が完了しているか
    /// </summary>
    /// <returns><c>true</c> if this instance get ready; otherwise, <c>false</c>.</returns>
    public static bool GetReady()
    {
        // Returns true when every player object that is not null is ready, which includes an empty
        // list.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null)
            {
                if (!nowNetworkPlayer.isReady)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 準備が完了しているかをGetしている
    /// </summary>
    /// <returns><c>true</c> if this instance get ready; otherwise, <c>false</c>.</returns>
    public static bool GetReadyConnection()
    {
        // Returns true when every server connection that is not null is ready, which includes
        // having none.
        NetworkConnection nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = NetworkServer.connections.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = NetworkServer.connections[i];
            if (nowNetworkPlayer != null)
            {
                if (!nowNetworkPlayer.isReady)
                {
                    return false;
                }
            }
        }
        return true;
    }

    #endregion

    #region networkPlayer get static + true or false

    /// <summary>
    /// True only when every player object that is not null wants a retry; an empty list gives true.
    /// </summary>
    public static bool GetRetry()
    {
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null)
            {
                if (!nowNetworkPlayer.isRetry)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Gets the enemy retry.
    /// </summary>
    /// <returns><c>true</c> if this instance get enemy retry; otherwise, <c>false</c>.</returns>
    public static bool GetEnemyRetry()
    {
        // True as soon as any player with an id other than this player's wants a retry.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null &&
                !string.IsNullOrEmpty(nowNetworkPlayer.generateId) &&
                nowNetworkPlayer.generateId != SaveData.GenerateId)
            {
                if (nowNetworkPlayer != null)
                {
                    if (nowNetworkPlayer.isRetry)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// idを取得できているか
    /// </summary>
    /// <returns><c>true</c> if this instance get exist generatie identifier; otherwise, <c>false</c>.</returns>
    public static bool GetExistGenerateId()
    {
        // An empty list gives true, so callers should first make sure players exist, as
        // MatchSuccess does.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null)
            {
                if (string.IsNullOrEmpty(nowNetworkPlayer.generateId))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Gets the enemy generate identifier.
    /// </summary>
    /// <returns>The enemy generate identifier.</returns>
    public static string GetEnemyGenerateId()
    {
        // The first opponent found from the end of the list wins; an empty string means none has
        // synced an id.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null &&
                !string.IsNullOrEmpty(nowNetworkPlayer.generateId) &&
                nowNetworkPlayer.generateId != SaveData.GenerateId)
            {
                return nowNetworkPlayer.generateId;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// battleIdが取れているかをチェックして取る
    /// </summary>
    /// <value>The battle identifier.</value>
    public static int GetBattleId()
    {
        // This player's own object is searched as well, so the last-indexed player with an id and
        // a battle id of 0 or more decides the result, and -1 means none has one yet.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null && !string.IsNullOrEmpty(nowNetworkPlayer.generateId))
            {
                if (nowNetworkPlayer != null)
                {
                    if (nowNetworkPlayer.battleId > -1)
                    {
                        return nowNetworkPlayer.battleId;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets the enemy rank.
    /// </summary>
    /// <returns>The enemy rank.</returns>
    public static int GetEnemyRank()
    {
        // The opponent's rank, or -1 when no opponent with an id has reported one of 0 or more.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null &&
                !string.IsNullOrEmpty(nowNetworkPlayer.generateId) &&
                nowNetworkPlayer.enemyRank > -1 && nowNetworkPlayer.generateId != SaveData.GenerateId)
            {
                return nowNetworkPlayer.enemyRank;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets the name of the enemy user.
    /// </summary>
    /// <returns>The enemy user name.</returns>
    public static string GetEnemyUserName()
    {
        // Returns the name only once the opponent has synced both an id and a name.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null &&
                !string.IsNullOrEmpty(nowNetworkPlayer.generateId) &&
                !string.IsNullOrEmpty(nowNetworkPlayer.userName) &&
                nowNetworkPlayer.generateId != SaveData.GenerateId)
            {
                return nowNetworkPlayer.userName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the other data.
    /// </summary>
    /// <returns>The other data.</returns>
    public static string GetOtherData()
    {
        // Returns the opponent's extra data once it and the opponent's id have synced.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null &&
                !string.IsNullOrEmpty(nowNetworkPlayer.generateId) &&
                !string.IsNullOrEmpty(nowNetworkPlayer.otherData) &&
                nowNetworkPlayer.generateId != SaveData.GenerateId)
            {
                return nowNetworkPlayer.otherData;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the enemy force result.
    /// </summary>
    /// <returns>The enemy force result.</returns>
    public static int GetEnemyForceResult()
    {
        // The opponent's forced result, or -1 while none of 0 or more is known.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null &&
                !string.IsNullOrEmpty(nowNetworkPlayer.generateId) &&
                nowNetworkPlayer.enemyForceResult > -1 && nowNetworkPlayer.generateId != SaveData.GenerateId)
            {
                return nowNetworkPlayer.enemyForceResult;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets all generate identifier.
    /// MongoDb用にマッチングした2人の情報をチェックロジックで記録
    /// </summary>
    /// <returns>The all generate identifier.</returns>
    public static string GetAllGenerateId()
    {
        string allGenerateId = string.Empty;

        // Only an exact list of two gives a result, joined in list order, for example "abc!xyz".
        if (Instance.networkPlayerList.Count == 2)
        {
            allGenerateId = Instance.networkPlayerList[0].generateId + "!" + Instance.networkPlayerList[1].generateId;
        }

        return allGenerateId;
    }

    /// <summary>
    /// nowTurnが取れているかをチェックして取る
    /// </summary>
    public static bool GetBallReady(int localNowTurn)
    {
        // True when every player whose id is not this player's reports localNowTurn; a player
        // without an id also counts as an opponent here.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null)
            {
                if (nowNetworkPlayer.generateId != SaveData.GenerateId)
                {
                    // 未来のプレイヤーの知らせが到達したとき内包されているローカルの未来に送り動作する
                    if (localNowTurn != nowNetworkPlayer.nowTurn)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Gets the sum turn.
    /// </summary>
    /// <returns>The sum turn.</returns>
    public static int GetSumTurn()
    {
        // Adds the turn of every player whose id is not this player's; with one opponent at turn 3
        // the result is 3.
        NetworkPlayer nowNetworkPlayer = null;
        int nowTurn = 0;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null)
            {
                if (nowNetworkPlayer.generateId != SaveData.GenerateId)
                {
                    nowTurn += nowNetworkPlayer.nowTurn;
                }
            }
        }
        return nowTurn;
    }

    /// <summary>
    /// ボーリング初期化データ
    /// </summary>
    /// <returns>The initialize data.</returns>
    public static string GetBowlingInitData()
    {
        // Empty until the opponent has synced both an id and its bowling setup data.
        NetworkPlayer nowNetworkPlayer = null;

        // 古い参照を消す対応
        for (int i = Instance.networkPlayerList.Count - 1; i >= 0; i--)
        {
            nowNetworkPlayer = Instance.networkPlayerList[i];
            if (nowNetworkPlayer != null &&
                !string.IsNullOrEmpty(nowNetworkPlayer.generateId) &&
                !string.IsNullOrEmpty(nowNetworkPlayer.bowlingInitData) &&
                nowNetworkPlayer.generateId != SaveData.GenerateId)
            {
                return nowNetworkPlayer.bowlingInitData;
            }
        }
        return string.Empty;
    }

    #endregion

    #region バグり対策

    /// <summary>
    /// マッチング中の
    /// </summary>
    private void RevMatchAttributes()
    {
        // Only the host owns the room's listing, so a client returns at once.
        if (!isHost)
        {
            return;
        }

        if (ServerSave.OnlineMatchingRevUse == 1)
        {
            if (matchInfo != null)
            {
                // Marks the room as not advertised so later searches stop listing it; the callback
                // only logs.
                matchMaker.SetMatchAttributes(matchInfo.networkId, false, matchInfo.domain,
                    (success, extendedInfo) =>
                    {
                        if (isLogConsole)
                        {
                            Debug.Log("【SetMatchAttributes】 success:" + success + ", extendedInfo:" + extendedInfo);
                        }
                    });
            }
        }
    }

    private void RevWaintingDiscconectCheck()
    {
    }


    /// <summary>
    /// クライアントの入室チェック
    /// </summary>
    /// <returns>The join check.</returns>
    private bool RevClientJoinCheck()
    {
        // 初期化しているか
        if (ServerSave.OnlineMatchingRevUse == 1)
        {
            // Only a client counts frames, and only with the revised handling on; at 200 frames
            // the room is ignored from then on, everything is stopped and a new round begins.
            if (!isHost)
            {
                revClientJoinCount++;
                if (revClientJoinCount > revWaitFrame)
                {
                    Debug.Log("応答がないので再マッチ");
                    ignoreRoomNameList.Add(ignoreRoomName);
                    ForceDisconnect();
                    DirectInternetMatch();
                    Debug.Log("応答がないので再マッチ - 2");
                    // Returning true tells the waiting loop in MatchSuccess to end the coroutine
                    // at once.
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    #region マッチング 高度処理

    /// <summary>
    /// フレンドモード解除
    /// </summary>
    public static void FriendReset()
    {
        // Clears all four friend fields, so MatchingType falls back to 1 or 0.
        FriendMode = false;
        FriendPassword = 0;
        FriendRoomHost = false;
        FriendRoomClient = false;
    }

    /// <summary>
    /// レート差による判定
    /// </summary>
    /// <returns><c>true</c> if is rate diff the specified rate1 rate2; otherwise, <c>false</c>.</returns>
    /// <param name="rate1">Rate1.</param>
    /// <param name="rate2">Rate2.</param>
    bool IsRateDiff(int rate1, int rate2)
    {
        bool result = false;

        int matchingArea = ServerSave.OnlineMatchingRateSelectDiff;
        // Example: rates 1200 and 1350 with an allowed difference of 200 give 150, which is within
        // range, so the result is true.
        int diffValue = Mathf.Abs(rate1 - rate2);

        if (diffValue <= matchingArea)
        {
            result = true;
            if (IsDebug)
            {
                Debug.Log("<color=#7cfc00> レート可  自分 " + rate1 + "  :  相手 " + rate2 + "  =  差 " + diffValue + "</color>");
            }
        }
        else
        {
            if (IsDebug)
            {
                Debug.Log("<color=#ffa500> レート不可  自分 " + rate1 + "  :  相手 " + rate2 + "  =  差 " + diffValue + "</color>");
            }
        }

        return result;
    }

    // マッチング待ちリストのリセット
    private void MatchingWaitNumberReset()
    {
        matchingWaitNumberPointList = new List<MatchingNumberPoint>();
        // Six bands from 0 to 3000, each starting at zero; a rate above 3000 falls in none of
        // them.
        matchingWaitNumberPointList.Add(new MatchingNumberPoint(0, 500, 0));     // コモン
        matchingWaitNumberPointList.Add(new MatchingNumberPoint(501, 1000, 0));   // アンコモン
        matchingWaitNumberPointList.Add(new MatchingNumberPoint(1001, 1500, 0));  // レア
        matchingWaitNumberPointList.Add(new MatchingNumberPoint(1501, 2000, 0));  // スーパーレア
        matchingWaitNumberPointList.Add(new MatchingNumberPoint(2001, 2500, 0));  // ウルトラレア
        matchingWaitNumberPointList.Add(new MatchingNumberPoint(2501, 3000, 0));  // レジェンド
        matchingWaitNumberString = string.Empty;
        matchinWaitNumberText.gameObject.SetActive(false);
    }

    /// <summary>
    /// マッチング待ちリストの数値カウント
    /// </summary>
    private void MatchingWaitNumberSet(int rate)
    {
        for (int i = 0; i < matchingWaitNumberPointList.Count; i++)
        {
            // Every band gets the rate and AddNumJudge decides whether to count it.
            matchingWaitNumberPointList[i].AddNumJudge(rate);
        }
    }

    /// <summary>
    /// マッチング待ちUIの表記
    /// </summary>
    private void MatchingWaitNumberUI()
    {
        for (int i = 0; i < matchingWaitNumberPointList.Count; i++)
        {
            int point1 = matchingWaitNumberPointList[i].Num1;
            int point2 = matchingWaitNumberPointList[i].Num2;
            int num = matchingWaitNumberPointList[i].Point;

            // Each band becomes a line such as "501～1000 : 3人"; the text is built up in
            // matchingWaitNumberString, which only MatchingWaitNumberReset clears.
            string wait = point1 + "～" + point2 + " : " + num + "人";
            if (!string.IsNullOrEmpty(matchingWaitNumberString))
            {
                matchingWaitNumberString += "\n";
            }
            matchingWaitNumberString += wait;
        }

        matchinWaitNumberText.text = matchingWaitNumberString;
        matchinWaitNumberText.gameObject.SetActive(true);
    }

    /// <summary>
    /// 待機のマッチングの場合。
    /// </summary>
    public void FindInternetMatchWait()
    {
        // Same as FindInternetMatch except that rooms are counted into rate bands rather than
        // joined.
        isMatchingWaitUse = true;

        ignoreRoomNameList = new List<string>();
        directMatchingCount = 0;
        friendMatchingCount = 0;
        timeOutCancel = false;
        DirectInternetMatch();
    }

    /// <summary>
    /// フレンドクライアントで失敗したとき
    /// </summary>
    private void FriendClientFailure()
    {
        Debug.LogError("フレンド機能なし");
    }

    #endregion

    #region 切断処理

    private void NetworkDisconnect(bool win)
    {
        // Nothing is reported when no game controller exists, for example before the game scene
        // loads.
        if(GameController.Instance != null){
            GameController.Instance.NetworkDisconnect(win);
            // 直接 勝敗に関わる
            // 相手が切断した場合は勝ち
            if (isSente)
            {
                GameController.Instance.SetNetworkDisconnect(win ? 1 : 0);
            }
            else
            {
                GameController.Instance.SetNetworkDisconnect(win ? 0 : 1);
            }
        }
    }

    #endregion

    /// <summary>
    /// ネットワークローディングダイアログ
    /// </summary>
    private void SetNetworkLoadingDialog(bool active)
    {
        if (HomeManager.Instance != null)
        {
            // Showing is immediate, while hiding is delayed two seconds by the routine below.
            if (active)
            {
                HomeManager.Instance.SetNetworkLoadingDialog(active);
            }
            else
            {
                StartCoroutine(SetNetworkLoadingDialogRoutine());
            }
        }
        else
        {
            if (Application.loadedLevelName == "Home")
            {
                Debug.LogError("Loading Dialog is NULL: 1 + " + active + " " + Application.loadedLevelName);
            }
        }
    }

    private IEnumerator SetNetworkLoadingDialogRoutine()
    {
        // Real time is used, so a changed time scale does not stretch the delay.
        yield return new WaitForSecondsRealtime(2);
        HomeManager.Instance.SetNetworkLoadingDialog(false);
    }

    #region ボットゲーム

    private void MatchingBot()
    {
        // Offline mode is set and the search stopped before the bot game starts, and the side is
        // then chosen at random.
        GameController.OnlineMode = false;
        ForceDisconnect();
        HomeManager.Instance.BotGameButton();
        isSente = Random.Range(0, 2) == 0 ? true : false;
        Debug.Log("BotGame Start");
    }

    #endregion
}
