/*
 * Declares the feedback reply shape (an integer result) and a helper that sends one feedback entry
 * to the server.
 */
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR.FeedBack {
	//フィードバック情報をサーバーから送受信するためのデータ
	[System.Serializable]
	public class FeedBackJson : JsonBase {
		public int result;

		public FeedBackJson(int result) {
			this.result = result;
		}
	}
	
	public static class FeedBackManager {
		public static JsonController<FeedBackJson> Send(string generate_id, int type, string comment, string app_ver, System.Action<FeedBackJson> success = null, System.Action failure = null) {
			// Request parameters follow the callbacks as alternating name and value arguments.
			return new JsonController<FeedBackJson>(Url.FeedBack("Send"), success, failure, "generate_id", generate_id, "type", type, "comment", comment, "app_ver", app_ver);
		}
	}
}
