/*
 * Wraps the box-related server calls and the response types they produce. Each method in Box
 * builds a JsonController typed to the response it expects, with an endpoint from Url.Box or
 * Url.BoxOpen and the request parameters as alternating name and value arguments. Every call sends
 * SaveData.GenerateId as "generateId". The serializable classes below are the response shapes:
 * BoxJson holds one BoxDto, BoxOpenJson a reward string, BoxMstJson one BoxMstDto, and
 * BoxMstListJson a list of them.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNEDOR.Json;
using System;


namespace JALNEDOR
{
    // ボックス取得用
    public class Box
    {
        /// <summary>
        /// Sends nothing beyond the generate id, so the result depends only on the saved player
        /// identity.
        /// </summary>
        public JsonController<BoxJson> GetRewardBoxSlot(Action<BoxJson> success = null, Action failure = null)
        {
            return new JsonController<BoxJson>(Url.Box("GetRewardBox"), success, failure, "generateId", SaveData.GenerateId);
        }

        public JsonController<BoxJson> UpdateRewardBoxSlot (string boxRewardSt,Action<BoxJson> success = null, Action failure = null)
        {
            // The slot string is passed through unchanged under "boxRewardSt"; this method does
            // not build or check its format.
            return new JsonController<BoxJson>(Url.Box("UpdateRewardBox"), success, failure, "generateId", SaveData.GenerateId ,"boxRewardSt", boxRewardSt);
        }

        public JsonController<BoxJson> UpdateRewardBoxNonOpen (string boxRewardSt ,string openTime, Action<BoxJson> success = null, Action failure = null)
        {
            // Same as UpdateRewardBoxSlot plus "openTime", which is sent as the string the caller
            // gives.
            return new JsonController<BoxJson>(Url.Box("UpdateRewardBoxNonOpen"), success, failure, "generateId", SaveData.GenerateId, "boxRewardSt", boxRewardSt ,"openTime" , openTime);
        }

        public JsonController<BoxMstJson> GetSelectBoxMst(int id,Action<BoxMstJson> success = null, Action failure = null)
        {
            // The id is sent under "id" as an int, next to the generate id.
            return new JsonController<BoxMstJson>(Url.Box("GetSelectBoxMst"), success, failure, "generateId", SaveData.GenerateId,"id",id);
        }

        public JsonController<BoxMstListJson> GettBoxMstList(Action<BoxMstListJson> success = null, Action failure = null)
        {
            return new JsonController<BoxMstListJson>(Url.Box("GettBoxMstList"), success, failure, "generateId", SaveData.GenerateId);
        }

        public JsonController<BoxOpenJson> GetItemOpenBox (int boxid ,string app_ver ,Action<BoxOpenJson> success = null, Action failure = null)
        {
            // This is the only call routed through Url.BoxOpen instead of Url.Box; it also sends
            // the box id and the caller's app version string.
            return new JsonController<BoxOpenJson>(Url.BoxOpen("GetItemOpenBox"), success, failure, "generateId", SaveData.GenerateId ,"boxid", boxid,"app_ver",app_ver);
        }
    }

    [Serializable]
    public class BoxDto
    {
        public int id;
        public string generateid;
        public string	boxrewardslot;
    }

    [Serializable]
    public class BoxJson : JsonBase
    {
        public BoxDto box;

        public BoxJson(BoxDto box)
        {
            this.box = box;
        }
    }

    [Serializable]
    public class BoxOpenJson : JsonBase
    {
        public string reward;

        public BoxOpenJson(string reward)
        {
            this.reward = reward;
        }
    }

    [Serializable]
    public class BoxMstDto
    {
        public int i;
	    public int r;			   //ボックスレーン
	    public int bt;			   //ボックスタイプ（種類 0より）
	    /// <summary>
	    /// BoxInformation shows this value as the unlock time and uses it as the maximum of the
	    /// countdown gauge.
	    /// </summary>
	    public int ot;			   //開放時間（秒単位）
	    public int cmin;		   //コイン最小値
	    public int cmax;		   //コイン最大値
	    public int dmin;		   //ダイヤ最小値
	    public int dmax;		   //ダイヤ最大値
	    public int card;		   //取得できるカード枚数
	    public int rare1;		   //確率１（0～100）
	    public int rare2;		   //確率２（0～100）
    }

    [Serializable]
    public class BoxMstJson : JsonBase
    {
        public BoxMstDto boxMst;

        public BoxMstJson(BoxMstDto boxMst)
        {
            this.boxMst = boxMst;
        }
    }

    [Serializable]
    public class BoxMstListJson : JsonBase
    {
        /// <summary>
        /// The list keeps whatever order and count it was constructed with; nothing here sorts or
        /// deduplicates it.
        /// </summary>
        public List<BoxMstDto> boxMstList;

        public BoxMstListJson(List<BoxMstDto> boxMstList)
        {
            this.boxMstList = boxMstList;
        }
    }
}
