/*
 * Records play events through static methods, one per GameHistory endpoint. Each builds a
 * JsonController<JsonBase> from the Url.GameHistory action name, the optional callbacks and
 * alternating key/value arguments. To the caller's values it adds the saved generate_id, a debug
 * value of 1 or 0 from GameController.IsDebug, and Application.version. The controller is created
 * but not returned, so a caller learns the outcome only through success and failure.
 * RewardBox.GachaResult uses InsertBoxOpen and InsertDiamondGet this way.
 */
using System;
using UnityEngine;
using JALNEDOR.Json;

namespace JALNEDOR
{
    /// <summary>GameHistoryテーブル</summary>
    public class GameHistory
    {
        #region InsertBattleResult

		/// <summary>
		/// バトル結果をGameHistoryテーブルに記録する、Botの場合Userが2番目に来る
		/// </summary>
		/// <param name="room_id">ルームID</param>
		/// <param name="play_id">プレイID</param>
		/// <param name="generate_id_enemy">ジェネレートID,Botの時はIdだけが入る</param>
		/// <param name="lane_id">バトル時レーンID</param>
		/// <param name="sente">0=先行,1=後攻</param>
		/// <param name="trophy">バトル後トロフィー</param>
		/// <param name="trophy_enemy">バトル後相手トロフィー</param>
		/// <param name="result">0=勝利,1=敗北</param>
		/// <param name="score">得点</param>
		/// <param name="score_enemy">相手得点</param>
		/// <param name="score_detail">得点の内訳</param>
		/// <param name="play_time">プレイ時間(時間は秒単位)</param>
		/// <param name="wait_time">AI待ち時間(時間は秒単位)</param>
		/// <param name="stamp_count">スタンプ数ゲームで使用したスタンプの数</param>
		/// <param name="equipment">装備文字列_0_1_2_3_4_5_6</param>
		/// <param name="equipment_enemy">相手装備文字列_0_1_2_3_4_5_6</param>
		/// <param name="bot">対戦相手が0=人間,1=BOT</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public static void InsertBattleResult( string room_id, string play_id, 
                        string generate_id_enemy, int lane_id, int sente, int trophy,  int trophy_enemy,
                        int result,int score,int score_enemy, string score_detail, int play_time, int wait_time, 
                        int stamp_count,string equipment, string equipment_enemy, int bot,
			Action<JsonBase> success = null, Action failure = null )
		{
			// The player's own generate_id is always taken from SaveData, so callers pass only the
			// opponent's. Every other argument goes out under the key of its parameter name.
			new JsonController<JsonBase>(
				Url.GameHistory( "InsertBattleResult" ),
				success,
				failure ,
				"room_id",room_id,
				"play_id",play_id,
				"generate_id", SaveData.GenerateId,
				"generate_id_enemy", generate_id_enemy,
				"lane_id", lane_id,
				"sente", sente,
				"trophy", trophy,
				"trophy_enemy", trophy_enemy,
				"result", result,
				"score", score,
				"score_enemy", score_enemy,
				"score_detail", score_detail,
				"play_time", play_time,
				"wait_time", wait_time,
				"stamp_count", stamp_count,
				"equipment", equipment,
				"equipment_enemy", equipment_enemy,
				"bot", bot,
				"debug", GameController.IsDebug ? 1 : 0,
				"app_ver",Application.version
				);
		}
		#endregion

        #region InsertDiamondGet

		/// <summary>
		/// ダイヤモンドの獲得
		/// </summary>
		/// <param name="type_name">獲得の種類名</param>
		/// <param name="type_id">獲得の種類ID</param>
		/// <param name="get_num">獲得したダイヤモンド数</param>
		/// <param name="rest_num">獲得後のダイヤモンド数</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public static void InsertDiamondGet( string type_name, int type_id, int get_num, int rest_num,int sub_int, string sub_string,
			Action<JsonBase> success = null, Action failure = null )
		{
			// sub_int and sub_string have no defaults here, unlike InsertDiamondUse, so callers
			// must pass them; RewardBox passes 0 and an empty string.
			new JsonController<JsonBase>(
				Url.GameHistory( "InsertDiamondGet" ),
				success,
				failure,
				"generate_id", SaveData.GenerateId,
				"type_id", type_id,
				"type_name", type_name,
				"get_num", get_num,
				"rest_num", rest_num,
				"debug", GameController.IsDebug ? 1 : 0,
				"sub_int", sub_int,
				"sub_string", sub_string,
				"app_ver",Application.version
				);
		}
		#endregion

        #region InsertDiamondUse

		/// <summary>
		/// ダイヤモンドの使用を記録
		/// </summary>
		/// <param name="type_name">使用の種類名</param>
		/// <param name="type_id">使用の種類ID</param>
		/// <param name="use_num">使用したダイヤモンド数</param>
		/// <param name="rest_num">使用後のダイヤモンド数</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public static void InsertDiamondUse( string  type_name, int type_id, int use_num ,int rest_num, int sub_int = 0, string sub_string = "",
			Action<JsonBase> success = null, Action failure = null )
		{
			// rest_num is the balance after the use, supplied by the caller. sub_int and
			// sub_string default to 0 and an empty string.
			new JsonController<JsonBase>(
				Url.GameHistory( "InsertDiamondUse" ),
				success,
				failure,
				"generate_id", SaveData.GenerateId,
				"type_name", type_name,
				"type_id", type_id,
				"use_num", use_num,
				"rest_num", rest_num,
				"debug", GameController.IsDebug ? 1 : 0,
				"sub_int", sub_int,
				"sub_string", sub_string,
				"app_ver",Application.version
				);
		}
		#endregion

        #region InsertBoxOpen

		/// <summary>
		/// ボックスを開けたときの記録
		/// </summary>
		/// <param name="type_id">宝箱の種類ID</param>
		/// <param name="type_name">宝箱の種類名</param>
		/// <param name="treasure_box_id">宝箱Id</param>
		/// <param name="dia_num">獲得したダイヤモンド数</param>
		/// <param name="coin_num">獲得したコイン数</param>
		/// <param name="get_item">itemType_itemID_itemNum をカンマ区切り</param>
		/// <param name="short_time">短縮時間</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public static void InsertBoxOpen( int type_id, string type_name, int treasure_box_id,
			int dia_num, int coin_num, string get_item, int short_time ,Action<JsonBase> success = null, Action failure = null )
		{
			// get_item takes the comma-separated itemType_id_count string that GachaResult builds,
			// and type_id takes the box open type plus one.
			new JsonController<JsonBase>(
				Url.GameHistory( "InsertBoxOpen" ),
				success,
				failure,
				"generate_id", SaveData.GenerateId,
				"type_id", type_id,
				"type_name", type_name,
				"treasure_box_id", treasure_box_id,
				"dia_num", dia_num,
				"coin_num", coin_num,
				"get_item", get_item,
                "short_time", short_time,
				"debug", GameController.IsDebug ? 1 : 0,
				"app_ver",Application.version
				);
		}
		#endregion

        #region InsertShopDaily

		/// <summary>
		/// デイリーショップで購入したとき
		/// </summary>
		/// <param name="item_type">アイテムの種類</param>
		/// <param name="item_id">アイテムID</param>
		/// <param name="item_num">購入したアイテム数</param>
		/// <param name="item_rarity">アイテムのレアリティ</param>
		/// <param name="use_coin">使用コイン数</param>
		/// <param name="rest_coin">WALLET残高...スナップショット値</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public static void InsertShopDaily( int item_type, int item_id, int item_num, int item_rarity,
			int use_coin, int rest_coin ,Action<JsonBase> success = null, Action failure = null )
		{
			// rest_coin is whatever balance the caller passes in; nothing here reads the wallet
			// itself.
			new JsonController<JsonBase>(
				Url.GameHistory( "InsertShopDaily" ),
				success,
				failure,
				"generate_id", SaveData.GenerateId,
				"item_type", item_type,
				"item_id", item_id,
				"item_num", item_num,
				"item_rarity", item_rarity,
				"use_coin", use_coin,
				"rest_coin", rest_coin,
				"debug", GameController.IsDebug ? 1 : 0,
				"app_ver",Application.version
				);
		}
		#endregion

        #region InsertLevelUp

		/// <summary>
		/// コインでレベルアップするとき
		/// </summary>
		/// <param name="item_type">アイテムの種類</param>
		/// <param name="item_id">アイテムID</param>
		/// <param name="item_level">アップしたレベル</param>
		/// <param name="item_rarity">アイテムのレアリティ</param>
		/// <param name="use_coin">使用コイン数</param>
		/// <param name="rest_coin">WALLET残高...スナップショット値</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public static void InsertLevelUp( int item_type, int item_id, int item_level, int item_rarity,
			int use_coin, int rest_coin ,Action<JsonBase> success = null, Action failure = null )
		{
			// Same payload shape as InsertShopDaily, with item_level in place of item_num.
			new JsonController<JsonBase>(
				Url.GameHistory( "InsertLevelUp" ),
				success,
				failure,
				"generate_id", SaveData.GenerateId,
				"item_type", item_type,
				"item_id", item_id,
				"item_level", item_level,
				"item_rarity", item_rarity,
				"use_coin", use_coin,
				"rest_coin", rest_coin,
				"debug", GameController.IsDebug ? 1 : 0,
				"app_ver",Application.version
				);
		}
		#endregion

        #region 動画バックアップ
	    /// <summary>
	    /// The single title sits at index 0, while HomeVideoCoin has the value 1.
	    /// </summary>
	    public static string[] VideoTitleArray = new string[]{ "Home動画コイン" };
	    public enum VideoType
	    {
	        HomeVideoCoin = 1,   //ホーム動画コイン
	    }

		#endregion


        #region Videoの記録をGameHistoryに取る

		/// <summary>
		/// 動画を視聴したとき
		/// </summary>
		/// <param name="type_name">動画の種類名</param>
		/// <param name="type_id">動画の種類ID</param>
		/// <param name="get_type">獲得の種類</param>
		/// <param name="get_num">獲得コイン</param>
		/// <param name="play_level">プレイ時のプレイヤーレベル</param>
		/// <param name="play_count">通算視聴回数</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public static void InsertVideo( string type_name, int type_id, int get_type, int get_num, int play_level = 0,
			int play_count = 0, int sub_int = 0, string sub_string = "", Action<JsonBase> success = null, Action failure = null )
		{
			// Every optional value is sent even when left at its default of 0 or an empty string.
			new JsonController<JsonBase>(
				Url.GameHistory( "InsertVideo" ),
				success,
				failure,
				"generate_id", SaveData.GenerateId,
				"type_name", type_name,
				"type_id", type_id,
				"get_type", get_type,
				"get_num", get_num,
				"play_level", play_level,
				"play_count", play_count,
				"debug", GameController.IsDebug ? 1 : 0,
                "sub_int",sub_int,
                "sub_string",sub_string,
				"app_ver",Application.version
				);
		}
        #endregion

    }
}
