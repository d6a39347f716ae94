/*
 * Builds requests for the user table and defines the response shapes. The four time methods and
 * GetHomeInfo send only the saved id, under the key generateId. UpdateUserInfo instead uses
 * generate_id, together with its profile values and a quality_id taken from the current quality
 * setting, so each method's key spelling must be kept as is. Every method returns its
 * JsonController, so callers can hold it. The DTOs keep times as strings and convert them with
 * DateTime.Parse each time an accessor is read.
 */
using System;
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR
{
    /// <summary>ユーザーテーブル</summary>
    public class UserTbl
    {
        #region GetRewardTimes
		/// <summary>
		/// ユーザー情報報酬時間取得
		/// </summary>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public JsonController<GetRewardTimesJson> GetRewardTimes(Action<GetRewardTimesJson> success = null, Action failure = null)
		{
		    // Responses arrive as GetRewardTimesJson, whose getRewardTimes field carries both
		    // stored times.
		    return new JsonController<GetRewardTimesJson>(
                Url.UserTbl("GetRewardTimes"),
                success,
                failure,
		        "generateId",SaveData.GenerateId
            );
		}
        #endregion

        #region GetHomeInfo
		/// <summary>GetHomeInfo</summary>
		public JsonController<GetHomeInfoson> GetHomeInfo(Action<GetHomeInfoson> success = null, Action failure = null)
		{
		    // GetHomeInfoson carries the same two times as GetRewardTimesJson plus two further
		    // string fields.
		    return new JsonController<GetHomeInfoson>(
                Url.UserTbl("GetHomeInfo"),
                success,
                failure,
		        "generateId",SaveData.GenerateId
            );
		}
        #endregion
	    
        #region VideoCoinCheckTime

		/// <summary>
		/// ユーザー情報を最終広告視聴記録
		/// </summary>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public JsonController<VideoCoinTimeJson> VideoCoinCheckTime(Action<VideoCoinTimeJson> success = null, Action failure = null)
		{
		    // The check and update for the video time share VideoCoinTimeJson, so both responses
		    // are read through videoCoinTime.
		    return new JsonController<VideoCoinTimeJson>(
                Url.UserTbl("VideoCoinCheckTime"),
                success,
                failure,
                "generateId",SaveData.GenerateId
            );
		}

		#endregion
		#region VideoCoinTimeUpdate

		/// <summary>
		/// ユーザー情報を最終広告視聴記録更新
		/// </summary>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public JsonController<VideoCoinTimeJson> VideoCoinTimeUpdate(Action<VideoCoinTimeJson> success = null, Action failure = null)
		{
		    return new JsonController<VideoCoinTimeJson>(
                Url.UserTbl("VideoCoinTimeUpdate"),
                success,
                failure,
                "generateId",SaveData.GenerateId
            );
		}
		#endregion
		#region FreeBoxCheckTime

		/// <summary>
		/// ユーザー情報を最終フリーボックス取得時間記録
		/// </summary>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public JsonController<FreeBoxTimeJson> FreeBoxCheckTime(Action<FreeBoxTimeJson> success = null, Action failure = null)
		{
		    // The free box pair mirrors the video pair, both reading the result through
		    // FreeBoxTimeJson.freeBoxTime.
		    return new JsonController<FreeBoxTimeJson>(
                Url.UserTbl("FreeBoxCheckTime"),
                success,
                failure,
                "generateId",SaveData.GenerateId             
            );
		}

		#endregion

		#region FreeBoxTimeUpdate

		/// <summary>
		/// ユーザー情報を最終フリーボックス取得時間記録更新
		/// </summary>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public JsonController<FreeBoxTimeJson> FreeBoxTimeUpdate(Action<FreeBoxTimeJson> success = null, Action failure = null)
		{
		    return new JsonController<FreeBoxTimeJson>(
                Url.UserTbl("FreeBoxTimeUpdate"),
                success,
                failure,
                "generateId",SaveData.GenerateId               
            );
		}
		#endregion
		
		#region UpdateUserInfo
		/// <summary>
		/// ユーザー情報更新
		/// </summary>
		/// <param name="name">プレース名(ユーザー名)</param>
		/// <param name="eauipment">装備文字列_0_1_2_3_4_5_6</param>
		/// <param name="play_count">プレイ回数</param>
		/// <param name="play_time">プレイ時間(時間は秒単位)</param>
		/// <param name="login_count">ログイン回数</param>
		/// <param name="treasure_box_count">宝箱開封回数</param>
		/// <param name="coin">コイン</param>
		/// <param name="dia">ダイア</param>
		/// <param name="status">ユーザー状態</param>
		/// <param name="tutorial_id">チュートリアルID</param>
		/// <param name="success">リクエスト成功時の処理</param>
		/// <param name="failure">リクエスト失敗時の処理</param>
		public JsonController<UserJson> UpdateUserInfo(string name, string eauipment, int play_count, int play_time,
			int login_count, int treasure_box_count, int coin, int dia, string status, int tutorial_id
			,Action<UserJson> success = null, Action failure = null )
		{
		    // Values go out under their parameter names, eauipment included. quality_id is the
		    // NowQuality enum value plus one, so a value of 0 is sent as 1.
		    return new JsonController<UserJson>(
                Url.UserTbl("UpdateUserInfo"),
                success,
                failure,
                "generate_id", SaveData.GenerateId,
                "name", name,
                "eauipment", eauipment,
                "play_count", play_count,
                "play_time", play_time,
                "login_count", login_count,
                "treasure_box_count", treasure_box_count,
                "coin", coin,
                "dia", dia,
                "status", status,
                "tutorial_id", tutorial_id,
                "quality_id", (int)QualityManager.NowQuality+1
            );
		}
		#endregion
    }

    [Serializable]
    public class GetRewardTimesDto
    {
        public int i;
        public string gi;
        public string vct;     //広告視聴時間
        public string fbt;     //フリーボックス取得時間
        /// <summary>
        /// Both accessors parse on every read, using the current culture. DateTime.Parse throws
        /// ArgumentNullException for a null string and FormatException for text it cannot read as a
        /// date.
        /// </summary>
        public DateTime GetVideoCoinTime => DateTime.Parse(vct);
        public DateTime GetFreeBoxTime => DateTime.Parse(fbt);
    }

    [Serializable]
    public class GetHomeInfoDto
    {
        public int i;
        public string gi;
        public string vct;     //広告視聴時間
        public string fbt;     //フリーボックス取得時間
        public string bs;
        public string ds;
        /// <summary>
        /// Same parsing as GetRewardTimesDto, on the same two fields.
        /// </summary>
        public DateTime GetVideoCoinTime => DateTime.Parse(vct);
        public DateTime GetFreeBoxTime => DateTime.Parse(fbt);
    }

    [Serializable]
    public class VideoCoinTimeDto
    {
        public int id;
        public string generate_id;
        public string video_coin_time;     //広告視聴時間
        /// <summary>
        /// Parses video_coin_time on each read, with the same exceptions as the other accessors.
        /// </summary>
        public DateTime GetVideoCoinTime => DateTime.Parse(video_coin_time);
    }

    [Serializable]
    public class FreeBoxTimeDto
    {
        public int id;
        public string generate_id;
        public string free_box_time;     //フリーボックス取得時間
        /// <summary>
        /// Parses free_box_time on each read, failing in the same ways on null or unreadable text.
        /// </summary>
        public DateTime GetFreeBoxTime => DateTime.Parse(free_box_time);
    }

    [Serializable]
    public class GetRewardTimesJson : JsonBase
    {
        public GetRewardTimesDto getRewardTimes;
        /// <summary>
        /// Each Json wrapper derives from JsonBase and holds one DTO in a single field set by its
        /// constructor.
        /// </summary>
        public GetRewardTimesJson(GetRewardTimesDto getRewardTimes){this.getRewardTimes = getRewardTimes;}
    }
    [Serializable]
    public class GetHomeInfoson : JsonBase
    {
        public GetHomeInfoDto getHomeInfo;
        public GetHomeInfoson(GetHomeInfoDto getHomeInfo){this.getHomeInfo = getHomeInfo;}
    }
    [Serializable]
    public class VideoCoinTimeJson : JsonBase
    {
        public VideoCoinTimeDto videoCoinTime;
        public VideoCoinTimeJson(VideoCoinTimeDto videoCoinTime){this.videoCoinTime = videoCoinTime;}
    }
    [Serializable]
    public class FreeBoxTimeJson : JsonBase
    {
        public FreeBoxTimeDto freeBoxTime;
        public FreeBoxTimeJson(FreeBoxTimeDto freeBoxTime){this.freeBoxTime = freeBoxTime;}
    }
	
    
}
