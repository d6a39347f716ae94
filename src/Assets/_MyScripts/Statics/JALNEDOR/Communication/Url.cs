/*
 * Builds every endpoint URL as the base, then the calling method's name, then a slash and the
 * action. Because of CallerMemberName, each public method's own name becomes the controller
 * segment. The base is read from BOWLING_SERVER on every call, with exactly one trailing slash,
 * and defaults to port 8085 on the local machine.
 */
using System;
using System.Runtime.CompilerServices;

namespace JALNEDOR
{
    /// <summary>通信先URL: 接続先(環境変数BOWLING_SERVER、既定はこのマシン) + コントローラー + "/" + アクション</summary>
    public static class Url
    {
        private static string Base
        {
            get
            {
                var server = Environment.GetEnvironmentVariable("BOWLING_SERVER");
                return (string.IsNullOrEmpty(server) ? "http://127.0.0.1:8085/" : server).TrimEnd('/') + "/";
            }
        }

        /// <summary>
        /// For example, Url.Present("GetPresent") gives the base followed by Present/GetPresent.
        /// Renaming one of these methods changes its URL.
        /// </summary>
        private static string Make(string action, [CallerMemberName] string controller = "") => Base + controller + "/" + action;

        public static string User(string action) => Make(action);
        public static string UserTbl(string action) => Make(action);
        public static string General(string action) => Make(action);
        public static string DataBaseVersion(string action) => Make(action);
        public static string DailySale(string action) => Make(action);
        public static string GameHistory(string action) => Make(action);
        public static string Tips(string action) => Make(action);
        public static string FeedBack(string action) => Make(action);
        public static string Box(string action) => Make(action);
        public static string BoxOpen(string action) => Make(action);
        public static string Referrer(string action) => Make(action);
        public static string Present(string action) => Make(action);
        public static string Incentive(string action) => Make(action);
        public static string Takeover(string action) => Make(action);
    }
}
