/*
 * Incentive.SetDefaultIncentive fetches the incentive for this device and language and stores it
 * in a static field. IncentiveController reads that same field to decide whether to offer it, to
 * open its URL and to record it as taken. The offer keeps coming back until Last saves its id. A
 * different id from the server makes it eligible again.
 */
using System;
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR
{
    /// <summary>インセンティブ(外部への誘導と報酬)の判定</summary>
    public class IncentiveController : MonoBehaviour
    {
        private const string LastKey = "IncentiveLastId";

        public IncentiveDto IncentiveDto => Incentive.IncentiveDto;

        /// <summary>有効なインセンティブがあり、まだ受け取っていなければtrue</summary>
        public bool Judge()
        {
            // A missing saved id reads as 0, so only positive ids count. For example, with 3
            // saved, current id 3 gives false and id 4 gives true.
            return IncentiveDto != null && IncentiveDto.id > 0 && PlayerPrefs.GetInt(LastKey, 0) != IncentiveDto.id;
        }

        public void OpenUrl()
        {
            if (IncentiveDto != null && !string.IsNullOrEmpty(IncentiveDto.url)) Application.OpenURL(IncentiveDto.url);
        }

        /// <summary>受け取ったインセンティブを記録(次からは出さない)</summary>
        public void Last()
        {
            if (IncentiveDto != null) PlayerPrefs.SetInt(LastKey, IncentiveDto.id);
        }
    }

    /// <summary>インセンティブの取得</summary>
    public static class Incentive
    {
        public static IncentiveDto IncentiveDto;

        public static void SetDefaultIncentive(Action<IncentiveJson> success, Action failure = null)
        {
            new JsonController<IncentiveJson>(
                Url.Incentive("GetIncentive"),
                (json) =>
                {
                    // Overwritten even with null, which makes Judge false until the next fetch.
                    IncentiveDto = json.incentive;
                    success?.Invoke(json);
                },
                failure,
                "generate_id", SaveData.GenerateId,
                "language", (int)Language.NowLanguage
            );
        }
    }

    [Serializable]
    public class IncentiveDto
    {
        public int id;
        public string title;
        public string message;
        public string textOk;
        public string textNg;
        public string url;
        public int incentiveType;       //1:コイン
        public int incentiveVolume;
    }

    [Serializable]
    public class IncentiveJson : JsonBase
    {
        public IncentiveDto incentive;
    }
}
