// Stand-in for the Unity engine: UnityEngine.Networking, a web request sent with HttpClient whose
// operation a coroutine waits for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient _client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly string _url;
        private readonly string _method;
        private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>();
        private Dictionary<string, string> _responseHeaders;

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>Seconds; 0 waits without limit.</summary>
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            _requestHeaders[name] = value;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return _responseHeaders;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        private async Task Send()
        {
            var message = new HttpRequestMessage(new HttpMethod(_method), _url);
            if (uploadHandler != null)
                message.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var header in _requestHeaders)
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            try
            {
                using (var cancel = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource())
                using (HttpResponseMessage response = await _client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    _responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (downloadHandler != null)
                        downloadHandler.data = body;
                    if (!response.IsSuccessStatusCode)
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }
}
