// Stand-in for UnityEngine.Networking's UnityWebRequest, DownloadHandler and UnityEngine's WWWForm (Unity is not here): hands on to a shared HttpClient; the request completes before SendWebRequest returns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new();

        public void AddField(string fieldName, string value) => fields.Add(new(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&",
            fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient http = new() { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly string url;
        byte[] body;

        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        UnityWebRequest(string url) => this.url = url;

        public static UnityWebRequest Post(string uri, WWWForm formData) => new(uri) { body = formData.data };

        /// <summary>
        /// Sends the request and reads the whole response before returning, so the operation it
        /// hands back is already done; in Unity the request runs in the background and the
        /// operation completes on a later frame.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            using var cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            try
            {
                using var msg = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(body) };
                msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
                using var res = http.Send(msg, cts.Token);
                var ms = new MemoryStream();
                res.Content.ReadAsStream(cts.Token).CopyTo(ms);
                if (downloadHandler != null) downloadHandler.data = ms.ToArray();
                isHttpError = (int)res.StatusCode >= 400;
                if (isHttpError) error = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = cts.IsCancellationRequested ? "Request timeout"
                    : e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            var op = new UnityWebRequestAsyncOperation();
            op.Complete();
            return op;
        }

        public void Dispose()
        {
            downloadHandler = null;
            body = null;
        }
    }
}
