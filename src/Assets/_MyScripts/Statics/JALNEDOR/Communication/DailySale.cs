/*
 * Builds typed requests for the daily sale endpoints. Each method pairs a Url.DailySale action
 * name with the callbacks and alternating key/value arguments, sending the saved generateId and,
 * for an update, the dailySaleSt string. Responses map to DailySaleJson, whose dailySale field
 * holds a DailySaleDto.
 */
using System;
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR
{
    /// <summary>通信クラス</summary>
    public class DailySale
    {
        public JsonController<DailySaleJson> GetDailySale(Action<DailySaleJson> success = null, Action failure = null)
        {
            return new JsonController<DailySaleJson>(
                Url.DailySale("GetDailySale"),
                success,
                failure,
                "generateId",SaveData.GenerateId                   
            );
        }
        
        /// <summary>
        /// The controller is returned, so callers can keep it; dailySaleSt goes to it unchanged.
        /// </summary>
        public JsonController<DailySaleJson> UpdateDailySale(string dailySaleSt,Action<DailySaleJson> success = null, Action failure = null)
        {
            return new JsonController<DailySaleJson>(
                Url.DailySale("UpdateDailySale"),
                success,
                failure,
                "generateId",SaveData.GenerateId,
                "dailySaleSt",dailySaleSt
            );
        }
    }

    /// <summary>DailySale</summary>
    [Serializable]
    public class DailySaleDto
    {
        public int id;
        public string generate_id;
        public string daily_sale;
    }

    [Serializable]
    public class DailySaleJson : JsonBase
    {
        public DailySaleDto dailySale;
        public DailySaleJson(DailySaleDto dailySale){this.dailySale = dailySale;}
    }
}
