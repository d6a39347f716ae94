/*
 * Fetches the device's present list, which includes presents already taken. It also marks presents
 * as received by sending their ids joined with commas, so {3, 7} is sent as "3,7". Each request
 * starts when its method is called, and the controller is returned only as a handle.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json;

namespace JALNEDOR
{
    /// <summary>プレゼント(運営からの配布)</summary>
    public class Present
    {
        /// <summary>受け取り済みを含むプレゼント一覧</summary>
        public JsonController<PresentJson> GetPresentList(string generateId, Action<PresentJson> success = null, Action failure = null)
        {
            return new JsonController<PresentJson>(Url.Present("GetPresentList"), success, failure, "generate_id", generateId);
        }

        /// <summary>プレゼントを受け取り済みにする</summary>
        public JsonController<JsonBase> GetPresent(string generateId, int[] ids, Action<JsonBase> success = null, Action failure = null)
        {
            // An empty array sends an empty ids field.
            return new JsonController<JsonBase>(Url.Present("GetPresent"), success, failure, "generate_id", generateId, "ids", string.Join(",", ids));
        }
    }

    [Serializable]
    public class PresentDto
    {
        public int id;
        public int present_type;
        public int element_id;      //1:コイン 2:ダイヤ
        public int element_volume;
        public int is_pending;      //1:未受け取り
        public string message;
        public string insert_time;
        public string get_time;
    }

    [Serializable]
    public class PresentJson : JsonBase
    {
        public List<PresentDto> presentList;
    }
}
