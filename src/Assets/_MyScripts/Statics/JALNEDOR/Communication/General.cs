/*
 * Requests the server-side settings list and gives the shape of its reply. Each row has an id,
 * three int slots, five string slots and a common string, whose meanings are set by the server.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json;

namespace JALNEDOR
{
    /// <summary>サーバー側で調整する各種設定</summary>
    public class General
    {
        public JsonController<GeneralJson> GetGeneralList(Action<GeneralJson> success = null, Action failure = null)
        {
            // The request starts as soon as this is built, and the returned object is only a
            // handle.
            return new JsonController<GeneralJson>(Url.General("GetGeneralList"), success, failure);
        }
    }

    [Serializable]
    public class GeneralDto
    {
        public int id;
        public int int1;
        public int int2;
        public int int3;
        public string string1;
        public string string2;
        public string string3;
        public string string4;
        public string string5;
        public string common;
    }

    [Serializable]
    public class GeneralJson : JsonBase
    {
        public List<GeneralDto> generalList;
    }
}
