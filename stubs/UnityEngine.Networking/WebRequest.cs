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
        enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient http = new() { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> headers = new();
        byte[] body;
        string contentType;

        public string url { get; }
        public string method { get; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        Result result;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri) => new(uri, "GET");

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new(uri, "POST") { body = formData.data, contentType = "application/x-www-form-urlencoded" };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            using var cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            try
            {
                using var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null)
                {
                    msg.Content = new ByteArrayContent(body);
                    msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                }
                foreach (var h in headers)
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                    {
                        msg.Content.Headers.Remove(h.Key);
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using var res = http.Send(msg, cts.Token);
                responseCode = (long)res.StatusCode;
                var ms = new MemoryStream();
                res.Content.ReadAsStream(cts.Token).CopyTo(ms);
                if (downloadHandler != null) downloadHandler.data = ms.ToArray();
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = cts.IsCancellationRequested ? "Request timeout"
                    : e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            isDone = true;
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
