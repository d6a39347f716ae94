/*
 * Opens a reward box through a server request, turns the returned reward string into RewardInfo
 * entries, applies them to the saved player data and hands the results to the opening performance.
 * OpenBox stores the box master entry in boxMst and sends the request through the shared static
 * Box. On success, ReturnStCheck rebuilds rewardInfos before the caller's continuation is invoked.
 * GachaResult reads boxMst and rewardInfos, so FreeBoX runs it inside that continuation. It
 * credits every reward, records the open in GameHistory and calls ResultEffectSet, which sorts a
 * copy of the rewards for BoxOpenPerformance.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// リワードボックスのスクリプト
/// </summary>
public class RewardBox : MonoBehaviour
{
    /// <summary>
    /// The enum value indexes boxTypeNames and, plus one, becomes the type_id sent to GameHistory.
    /// For example, PurchaseBox picks boxTypeNames[1] and sends type_id 2.
    /// </summary>
    public enum BoxOpenType
    {
        /// <summary>/// 0勝利時報酬box ( WIN_RARE )/// </summary>  
        WinRewardBox = 0,
        /// <summary>/// 1課金box ( PURCHASE )/// </summary>
        PurchaseBox = 1,
        /// <summary>/// 2時間報酬box ( TIME_RARE )/// </summary>
        TimeRewardBox = 2,
    }

    // Unity上設定項目

    /// <summary>
    /// 報酬箱演出スクリプト
    /// </summary>
    [SerializeField]
    private BoxOpenPerformance boxOpenPerformance = null;

    /// <summary>通信エラーダイアログ</summary>
    [SerializeField]
    GameObject communicationErrorDialog;

    // プログラム内
    /// <summary>
    /// 箱マスターデータ
    /// </summary>
    JALNEDOR.BoxMstDto boxMst;

    /// <summary>
    /// 宝箱からのリワード獲得数を管理するリスト
    /// </summary>
    private List<RewardInfo> rewardInfos = new List<RewardInfo>();

    /// <summary>
    /// 購買分析プロパティ
    /// </summary>
    private string typeName = "時間配布宝箱";

    /// <summary>
    /// 購買分析タイプ
    /// </summary>
    private string[] boxTypeNames =
    {
        "勝利時宝箱",//0
        "課金宝箱",//1
        "時間配布宝箱",//2
    };

    /// <summary>
    /// Static, so every RewardBox instance sends its box requests through this one object.
    /// </summary>
    static JALNEDOR.Box _box = new JALNEDOR.Box();
    public static JALNEDOR.Box Box { get { return _box; } }

    /// <summary>
    /// デバッグ用テキスト
    /// </summary>
    [SerializeField] [Header("デバッグ用")] Text gachaResultText = null;

    /// <summary>
    /// True from the start of OpenBox until one of its callbacks finishes; while it is true,
    /// further OpenBox calls return at once.
    /// </summary>
    bool boxOpenNow;
    public bool BoxOpenNow { get { return boxOpenNow; } }
    /// <summary>
    /// 箱プログレスバーを開ける
    /// </summary>
    /// <param name="boxId"></param>
    /// <param name="CommunicationClear"></param>
    public void OpenBox( int boxId, Action   CommunicationClear  )
    {       
        //通信中なら何もしない
        if ( boxOpenNow )
        {
            return;
        }
        else
        {
            // Set before the request is built, so a second call during the wait stops at the check
            // above.
            boxOpenNow = true;
        }
        // The entry stays in boxMst after the request returns, so GachaResult and ResultEffectSet
        // can read it.
        boxMst = MstDatas.BoxMstList[ boxId - 1 ];
        string reward = string.Empty;
        // Each callback below calls Loading(false, 30f) to pair with this call.
        MainManager.Loading(true,30f);
        Box.GetItemOpenBox( boxId, Application.version , 
            ( json )=>{
                reward=json.reward;
                // A reward of "error", null or empty counts as failure. rewardInfos is left as it
                // was and the continuation is not run.
                if ( reward == "error" || string.IsNullOrEmpty( reward ) )
                {
                    Debug.Log( "失敗" );
                    boxOpenNow = false;
                    MainManager.Loading(false,30f);
                    return;
                }
                else
                {
                    // Parsing comes before the continuation so that GachaResult, run from it, sees
                    // the new rewards. boxOpenNow is still true during the continuation, so an
                    // OpenBox call made from inside it is ignored.
                    ReturnStCheck( reward );
                    MainManager.Loading(false,30f);
                    CommunicationClear.Invoke(); 
                    boxOpenNow=false;
                }
         } ,
         ()=>{
              // The error dialog is optional; with none assigned, a failure only clears the flag
              // and the loading state.
              if ( communicationErrorDialog != null )
              {
                  communicationErrorDialog.SetActive( true );
              }
              boxOpenNow = false;
              MainManager.Loading(false,30f);
         } );
    }

    /// <summary>
    /// 箱報酬通信終わったら解放する
    /// </summary>
    /// <param name="contentsSt"></param>
    private void ReturnStCheck( string contentsSt )
    {
        // A fresh list each time keeps rewards from an earlier box out of this result.
        rewardInfos = new List<RewardInfo>();
        
        // Three underscore-separated groups hold reward numbers, ids and counts, each a comma list
        // matched by position. For example, "0,3_0,12_150,2" gives a coin reward of 150 and a
        // reward number 3 with id 12 and count 2.
        var strArray = contentsSt.Split('_');

        //0番目にリワードナンバー 1番目にリワードID 2番目に獲得数
        var rewardNumberSt = strArray[0].Split(',');
        for ( int i = 0; i < rewardNumberSt.Length; i++ )
        {
            // One all-zero entry per reward number lets the id and count loops write by index.
            // Items that are empty or not numeric keep 0, and entries whose count stays 0 are
            // skipped later by ResultEffectSet.
            rewardInfos.Add( new RewardInfo( 0, 0, 0, 0, 0, 0 ) );
        }
        for ( int i = 0; i < rewardNumberSt.Length; i++ )
        {
            if ( !string.IsNullOrEmpty( rewardNumberSt[i] ) )
            {
                int x = 0;
                if ( int.TryParse( rewardNumberSt[ i ], out x ) )
                {
                    rewardInfos[ i ].rewardNumber = x;
                }
            }
        }
        var rewardIdSt = strArray[1].Split(',');
        for ( int i = 0; i < rewardIdSt.Length; i++ )
        {
            if ( !string.IsNullOrEmpty( rewardIdSt[i] ) )
            {
                int x = 0;
                if ( int.TryParse( rewardIdSt[ i ], out x ) )
                {
                    rewardInfos[ i ].rewardId = x;
                }
            }
        }
        var rewardCountSt = strArray[2].Split(',');
        for ( int i = 0; i < rewardCountSt.Length; i++ )
        {
            if ( !string.IsNullOrEmpty( rewardCountSt[i] ) )
            {
                int x = 0;
                if ( int.TryParse( rewardCountSt[ i ], out x ) )
                {
                    rewardInfos[ i ].rewardCount = x;
                }
            }
        }
    }

    /// <summary>
    /// ガチャ結果の表示
    /// </summary>
    /// <param name="boxOpenType">宝箱の種類</param>
    /// <param name="useDiamond">使用したダイヤ数</param>
    /// <param name="shortTime">短縮時間</param>
    public void GachaResult( BoxOpenType boxOpenType , int useDiamond=0, int shortTime = 0)
    {
        bool coinUseBoolean = false;
        //1課金宝箱 2時間報酬宝箱
        int typeInt = ( int ) boxOpenType;
        // typeName stays in the field and is reused by both GameHistory calls at the end.
        typeName = boxTypeNames[ typeInt ];

        int diamondCount = 0; //獲得したダイアモンド数
        int coinCount  = 0; //獲得したコイン数

        string itemInfo = string.Empty;

        // For a box whose bt is -1, the first equipment or ball reward whose master rarity is 0
        // becomes ball id 1, and the search stops. Reward number 3 reads the equipment master; any
        // higher number reads the ball master.
        if( boxMst.bt == -1 )//大外れ宝箱
        {
            for( int i = 0; i < rewardInfos.Count; i++ )
            {
                int rewardNumber = rewardInfos[i].rewardNumber;
                if ( rewardNumber >= 3 )
                {
                    int rarityInt = 0;
                    if ( rewardNumber == 3 )//装備
                    {
                        rarityInt = MstDatas.EquipmentsMsts[ rewardInfos[ i ].rewardId - 1 ].rarity;
                    }
                    else//ボール
                    {
                        rarityInt = MstDatas.BallMsts[ rewardInfos[ i ].rewardId - 1 ].rarity;
                    }
                    if ( rarityInt == 0 )
                    {
                        rewardInfos[i].rewardNumber = 4;
                        rewardInfos[i].rewardId = 1;
                        break;
                    }
                }
            }
        }

        // Rewards are applied from the last index to the first, so itemInfo lists them in reverse
        // order as itemType_id_count entries. A comma follows every entry except one written for
        // index 0.
        for ( int i = rewardInfos.Count - 1; i >= 0; i-- ) //0123の右から
        {
            int rewardId = 0;   //リワードID
            int nowLv    = 0;       //現在のレベル
            int nowGauge = 0;    //現在のゲージ数
            int returnCoin = 0; //変換した獲得数
            int retExp   = 0;    //変換したコイン
            // retExp and the other locals are declared inside the loop, so only a reward converted
            // to coins in this pass adds to coinCount at its end.
            coinUseBoolean = false;
            
            //リワードのナンバーで振り分ける
            switch( rewardInfos[ i ].rewardNumber )
            {
                //コイン
            case 0:

                //古いコイン
                rewardInfos[ i ].oldExp = SaveData.CoinCount;

                //万が一マイナスの場合はゼロに補正
                if ( rewardInfos[ i ].oldExp < 0 )
                {
                    rewardInfos[ i ].oldExp = 0;
                }

                int plusCoin = SaveData.CoinCount + rewardInfos[ i ].rewardCount;

                if ( plusCoin < 0 )
                {
                    // If the sum is negative, as when the balance is -5 and the reward is 3, the
                    // after value is just the reward count.
                    plusCoin = rewardInfos[ i ].rewardCount;
                }

                //コイン獲得
                SaveData.CoinCount += rewardInfos[ i ].rewardCount;

                rewardInfos[ i ].nowExp = plusCoin;

                // Coins get rarity -2 and diamonds -1, so in the descending sort of
                // ResultEffectSet they come after every reward of rarity 0 or more.
                rewardInfos[ i ].rarity = -2;
                coinCount += rewardInfos[ i ].rewardCount;
                break;
                //ダイヤ
            case 1:
                //古いダイヤ
                rewardInfos[ i ].oldExp = SaveData.Diamond;
                //ダイヤ獲得
                SaveData.Diamond += rewardInfos[ i ].rewardCount;
                //新しいダイヤ
                rewardInfos[ i ].nowExp = SaveData.Diamond;
                rewardInfos[ i ].rarity = -1;
                diamondCount += rewardInfos[ i ].rewardCount;
                break;
                //キャラクター
            case 2:
                rewardId = rewardInfos[ i ].rewardId;
                //前の経験値
                rewardInfos[ i ].oldExp = SaveData.CharacterExpLoad( rewardId );
                //レベルが0の場合
                if ( SaveData.CharacterLevelLoad( rewardId ) == 0 )
                {
                    //レベルを1にして
                    SaveData.CharacterLevelRecord( rewardId, 1 );
                    //経験値を増やす
                    SaveData.CharacterExpRecord( rewardId, SaveData.CharacterExpLoad( rewardId ) + rewardInfos[ i ].rewardCount );
                }
                else
                {
                    // A character that already has a level gains no experience. Its count is paid
                    // as coins at half the BoxShopMst[1][2] rate, rounded down: a rate of 25 and a
                    // count of 4 give 4 * 12 = 48 coins.
                    returnCoin = rewardInfos[ i ].rewardCount;
                    coinUseBoolean = true;
                    {
                        int returnExp = MstDatas.BoxShopMst[ 1 ][ 2 ];
                        retExp = returnCoin * ( returnExp / 2 );
                        SaveData.CoinCount += retExp;
                    }
                }
                //現在の経験値
                rewardInfos[ i ].nowExp = 1;
                // Characters always report rarity 2 and an after value of 1, whether or not the
                // count was converted.
                rewardInfos[ i ].rarity = 2;

                var character = MstDatas.CharacterMsts[ rewardId - 1 ];
                itemInfo = itemInfo + ( ( int ) character.itemType ).ToString() + "_"
                                    + character.id + "_"
                                    + rewardInfos[ i ].rewardCount;
                // The character is added to itemInfo even when converted to coins, unlike
                // equipment and balls at maximum level.
                if ( i != 0 )
                {
                    itemInfo += ",";
                }
                break;
                //装備
            case 3:
                rewardId = rewardInfos[ i ].rewardId;
                // A level of 0 is raised to 1, and the count still goes to experience. Levels from
                // 1 to below MaxLevel only gain experience.
                nowLv = SaveData.EquipmentLevelLoad( rewardId );
                nowGauge = SaveData.EquipmentExpLoad( rewardId );
                rewardInfos[ i ].oldExp = nowGauge;
                var equipment = MstDatas.EquipmentsMsts[ rewardId - 1 ];

                //レベルが0の場合
                if ( nowLv == 0 )
                {
                    //レベルを1にして
                    SaveData.EquipmentLevelRecord( rewardId, 1 );
                }
                else if ( nowLv >= MstDatas.MaxLevel )
                {
                    // At or above MaxLevel, the count becomes coins at half the
                    // BoxShopMst[1][rarity] rate, rounded down. The break then leaves the switch,
                    // so no experience, after value, rarity or itemInfo entry is written.
                    // coinCount and coinChangeCount are still updated after the switch.
                    returnCoin = rewardInfos[ i ].rewardCount;

                    coinUseBoolean = true;
                    int returnExp = MstDatas.BoxShopMst[ 1 ][ equipment.rarity ];
                    retExp = returnCoin * ( returnExp / 2 );
                    SaveData.CoinCount += retExp;
                    
                    break;
                }
                //経験値を増やす
                SaveData.EquipmentExpRecord( rewardId, nowGauge + rewardInfos[ i ].rewardCount );
                //現在の経験値
                rewardInfos[ i ].nowExp = SaveData.EquipmentExpLoad( rewardId );
                rewardInfos[ i ].rarity = equipment.rarity;

                itemInfo = itemInfo + ( ( int ) equipment.itemType ).ToString() + "_"
                         + equipment.id + "_"
                         + rewardInfos[ i ].rewardCount;
                if ( i != 0 )
                {
                    itemInfo += ",";
                }
                break;
                //ボール
            case 4:
                // Balls follow the same level rules as equipment, taking the rate by the ball's
                // rarity and using ItemType.Ball as the itemInfo type.
                rewardId = rewardInfos[ i ].rewardId;
                nowLv = SaveData.BallLevelLoad( rewardId );
                nowGauge = SaveData.BallExpLoad( rewardId );
                rewardInfos[ i ].oldExp = nowGauge;
                var ballMst = MstDatas.BallMsts[ rewardId - 1 ];


                //レベルが0の場合
                if ( nowLv == 0 )
                {
                    //レベルを1にして
                    SaveData.BallLevelRecord( rewardId, 1 );
                }
                else if ( nowLv >= MstDatas.MaxLevel )
                {
                    returnCoin = rewardInfos[ i ].rewardCount;
                    coinUseBoolean = true;
                    int returnExp = MstDatas.BoxShopMst[ 1 ][ ballMst.rarity ];
                    retExp = returnCoin * ( returnExp / 2 );
                    SaveData.CoinCount += retExp;
                    
                    break;
                }
                //経験値を増やす
                SaveData.BallExpRecord( rewardId, nowGauge + rewardInfos[ i ].rewardCount );
                //現在の経験値
                rewardInfos[ i ].nowExp = SaveData.BallExpLoad( rewardId );
                rewardInfos[ i ].rarity = ballMst.rarity;

                itemInfo = itemInfo + ( ( int ) ItemType.Ball ).ToString() + "_"
                                    + ballMst.id + "_"
                                    + rewardInfos[ i ].rewardCount;
                if ( i != 0 )
                {
                    itemInfo += ",";
                }
                break;
            }

            // retExp is 0 unless this reward was converted, so this adds only conversion coins;
            // case 0 already counted plain coin rewards.
            coinCount += retExp;

            if ( coinUseBoolean )
            {
                Debug.Log( retExp.ToString() + "コイン獲得" );
            }

            // Kept per reward and passed to the performance as coinNumbers.
            rewardInfos[ i ].coinChangeCount = retExp;
        }

        //宝箱オープンカウント
        SaveData.OpenBoxCount++;

        // type_id is the enum value plus one. The box master's i goes out as treasure_box_id, and
        // shortTime is passed unchanged.
        JALNEDOR.GameHistory.InsertBoxOpen( typeInt + 1, typeName, boxMst.i, diamondCount, coinCount, itemInfo, shortTime );

        // The performance starts before the diamond log and the PlayerPrefs save below.
        ResultEffectSet();

        if ( diamondCount >= 1 )
        {
            // Logged only when at least one diamond was gained; rest_num is the balance after the
            // credit.
            JALNEDOR.GameHistory.InsertDiamondGet( typeName, typeInt + 1, diamondCount, SaveData.Diamond, 0, string.Empty );
        }

        // Flushes PlayerPrefs to disk once, after all rewards and the open count have changed.
        PlayerPrefs.Save();
    }
    public void FreeBoX() 
    {   
        // StageMsts is indexed by the saved StageMax, and only the first id in boxIDs is opened:
        // "5,8" opens box 5. int.Parse throws if that id is not a number.
        StageMst stageMst = MstDatas.StageMsts[ SaveData.StageMax ];
        var boxSt = stageMst.boxIDs.Split(',');
        var boxNum = int.Parse( boxSt[ 0 ] );
        // As the continuation, GachaResult runs only after a successful response, as a time reward
        // with no diamonds used and no shortened time.
        OpenBox( boxNum, ()=>{
            GachaResult( BoxOpenType.TimeRewardBox, 0, 0 );
        } );
    }

    /// <summary>
    /// IDと数値をリワードボックス演出用スクリプトに送る
    /// </summary>
    private void ResultEffectSet()
    {
        List<int> rewardNumbers = new List<int>();
        List<int> ids = new List<int>();
        List<int> numbers = new List<int>();
        List<int> coinNumbers = new List<int>();
        List<int> oldNumbers = new List<int>();
        List<int> nowNumbers = new List<int>();

        // Sorting a copy leaves rewardInfos in server order.
        List<RewardInfo> rewardInfo = new List<RewardInfo>();

        for ( int i = 0; i < rewardInfos.Count; i++ )
        {
            rewardInfo.Add( rewardInfos[ i ] );
        }

        // Descending by rarity, so higher rarities come first and diamonds and coins last.
        // List.Sort is not stable, so rewards of equal rarity may swap.
        rewardInfo.Sort( ( RewardInfo a, RewardInfo b ) => {
            return b.rarity - a.rarity;
        } );

        for ( int i = 0; i < rewardInfo.Count; i++ )
        {
            // Zero-count entries, including placeholders that ReturnStCheck never filled, are
            // skipped. The six lists grow together, so each index describes one reward.
            if ( rewardInfo[i].rewardCount != 0 )
            {
                rewardNumbers.Add( rewardInfo[i].rewardNumber );
                ids.Add( rewardInfo[i].rewardId );
                numbers.Add( rewardInfo[i].rewardCount );
                coinNumbers.Add( rewardInfo[i].coinChangeCount );
                oldNumbers.Add( rewardInfo[i].oldExp );
                nowNumbers.Add( rewardInfo[i].nowExp );
            }
        }

        // The box master's bt goes along with the parallel lists.
        boxOpenPerformance.PeformanceStart( boxMst.bt, rewardNumbers, ids, numbers, coinNumbers, oldNumbers, nowNumbers );
    }


    IEnumerator ResultEffectAction ( int rewardNumber, int rewardCount, int outPutCount )
    {
        yield return null;

    }
}
