/*
 * Reports where the user came from, with the device language and app version, once per generate
 * id. The id is recorded only after a successful reply, so a failed send is tried again on the
 * next call.
 */
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR
{
    /// <summary>流入経路の送信</summary>
    public class Referrer
    {
        private const string SendKey = "ReferrerSendId";

        /// <summary>ユーザーの流入を一度だけ送る(送れたIDを記録)</summary>
        public void SendReferrerTypeUser(string generateId)
        {
            if (string.IsNullOrEmpty(generateId) || PlayerPrefs.GetString(SendKey) == generateId) return;
            new JsonController<JsonBase>(
                Url.Referrer("SendReferrer"),
                (json) => PlayerPrefs.SetString(SendKey, generateId),
                null,
                "generate_id", generateId,
                "type", "user",
                "language", Application.systemLanguage.ToString(),
                "app_ver", Application.version
            );
        }
    }
}
