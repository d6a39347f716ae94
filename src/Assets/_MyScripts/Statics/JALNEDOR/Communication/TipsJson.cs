/*
 * Gives the loading-tip reply its shape for JsonUtility, with Japanese and English titles and
 * messages. The field names, including TipsList, must match the reply's keys exactly.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json;

namespace CF.Json
{
    /// <summary>Tips(ロード中のヒント)</summary>
    [Serializable]
    public class TipsDto
    {
        public int id;
        public int active;
        public int target;
        public string time_count;
        public string title;
        public string message;
        public string title_en;
        public string message_en;
    }

    [Serializable]
    public class TipsJson : JsonBase
    {
        public List<TipsDto> TipsList;
    }
}
