/*
 * Builds a request for the database version check and defines DataBaseVersionJson and
 * DataBaseVersionDto as the response shape. The request carries only the endpoint name and the
 * callbacks.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR
{
    /// <summary>通信クラス</summary>
    class DataBaseVersion
    {
        /// <summary>DataBaseVersionの最大値を取得</summary>
        public JsonController<DataBaseVersionJson> DataBaseVersioinCheck(Action<DataBaseVersionJson> success = null, Action failure = null)
        {
            // Unlike the other request builders in these files, no key/value arguments follow the
            // callbacks.
            return new JsonController<DataBaseVersionJson>(
                Url.DataBaseVersion("DataBaseVersioinCheck"),
                success,
                failure
            );
        }
    }
    /// <summary>DataBaseVersion</summary>
    [Serializable]
    public class DataBaseVersionDto
    {
        public int i;
    }

    [Serializable]
    public class DataBaseVersionJson : JsonBase
    {
        public DataBaseVersionDto dataBaseVersion;
        public DataBaseVersionJson(DataBaseVersionDto dataBaseVersion){this.dataBaseVersion = dataBaseVersion;}
    }
}
