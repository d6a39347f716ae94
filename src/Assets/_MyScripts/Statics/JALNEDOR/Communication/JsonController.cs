/*
 * Posts a form built from alternating name and value arguments and turns the JSON reply into T. It
 * calls success with that object, or failure otherwise. Requests run as coroutines on one hidden
 * JsonRunner, created on first use and kept across scene loads. A network or HTTP error, including
 * the 30-second timeout, a parse exception or a null result all end in failure.
 */
using System;
using System.Collections;
using System.Globalization;
using JALNEDOR.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace JALNEDOR.Json
{
    /// <summary>サーバーからの返答の共通部分</summary>
    [Serializable]
    public class JsonBase
    {
        public string serverDateTime;
    }
}

namespace JALNEDOR
{
    /// <summary>フォームをPOSTし、返答のJSONをTにして返す(コールバックはメインスレッド)</summary>
    public class JsonController<T> where T : JsonBase
    {
        public JsonController(string url, Action<T> success, Action failure, params object[] nameValuePairs)
        {
            var form = new WWWForm();
            // Reads two items at a time, so an odd trailing name is dropped. Values are formatted
            // with invariant culture, so 1.5 stays 1.5, and a null value becomes an empty field.
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
            {
                form.AddField(nameValuePairs[i].ToString(), Convert.ToString(nameValuePairs[i + 1], CultureInfo.InvariantCulture) ?? string.Empty);
            }
            // Building the object is enough to start the request, so callers need not keep it.
            JsonRunner.Run(Send(url, form, success, failure));
        }

        private static IEnumerator Send(string url, WWWForm form, Action<T> success, Action failure)
        {
            T json = null;
            using (var www = UnityWebRequest.Post(url, form))
            {
                www.timeout = 30;
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(url + " : " + www.error);
                }
                else
                {
                    try { json = JsonUtility.FromJson<T>(www.downloadHandler.text); }
                    catch (Exception e) { Debug.Log(url + " : " + e.Message); }
                }
            }
            // Callbacks run only after the request has been disposed.
            if (json != null) success?.Invoke(json);
            else failure?.Invoke();
        }
    }

    /// <summary>通信のコルーチンを動かす(シーンをまたいで残る)</summary>
    public class JsonRunner : MonoBehaviour
    {
        private static JsonRunner runner;

        public static void Run(IEnumerator routine)
        {
            // Unity's null check is also true for a destroyed runner, so a fresh one is created in
            // that case.
            if (runner == null)
            {
                runner = new GameObject("JsonRunner").AddComponent<JsonRunner>();
                DontDestroyOnLoad(runner.gameObject);
            }
            runner.StartCoroutine(routine);
        }
    }
}
