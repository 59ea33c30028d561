// Stand-in for UnityEngine.Networking.UnityWebRequest, UnityEngine.WWW and UnityEngine.WWWForm (Unity engine):
// HTTP through one shared HttpClient (proxy = UnityStandIn.Settings.HttpProxy), results applied on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityStandIn
{
    // Stand-in-only: the shared HttpClient and the count of requests whose result has not been applied on the loop yet.
    public static class Http
    {
        public static int Pending;
        static readonly object sync = new object();
        static HttpClient client;
        static string clientProxy;

        internal sealed class Result
        {
            public byte[] Data = new byte[0];
            public long Status;
            public string Error;
            public bool NetworkError;
        }

        static HttpClient Client
        {
            get
            {
                lock (sync)
                {
                    string proxy = Settings.HttpProxy;
                    if (client == null || proxy != clientProxy)
                    {
                        var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
                        if (handler.UseProxy)
                        {
                            handler.Proxy = new WebProxy(proxy);
                        }
                        client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
                        clientProxy = proxy;
                    }
                    return client;
                }
            }
        }

        // Runs the request on the thread pool; `done` runs on the loop thread (UnityStandIn.Loop.Post).
        // A file:// URL reads the file; a bad URL or a transport failure is a network error.
        internal static void Send(string url, Func<HttpRequestMessage> request, int timeoutSeconds, Action<Result> done)
        {
            Interlocked.Increment(ref Pending);
            bool file = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase);
            HttpClient http = file ? null : Client;
            Task.Run(async () =>
            {
                var result = new Result();
                using (var cts = new CancellationTokenSource())
                {
                    if (timeoutSeconds > 0)
                    {
                        cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                    }
                    try
                    {
                        if (file)
                        {
                            string path = "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                            result.Data = await File.ReadAllBytesAsync(Path.IsPathRooted(path) ? path : "/" + path, cts.Token);
                        }
                        else
                        {
                            using (HttpResponseMessage response = await http.SendAsync(request(), cts.Token))
                            {
                                result.Status = (long)response.StatusCode;
                                result.Data = await response.Content.ReadAsByteArrayAsync(cts.Token);
                                if (result.Status >= 400)
                                {
                                    result.Error = string.Format("{0} {1}", result.Status, response.ReasonPhrase);
                                }
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        result.NetworkError = true;
                        result.Error = "Request timeout";
                    }
                    catch (Exception e)
                    {
                        result.NetworkError = true;
                        result.Error = file ? "Couldn't open file " + url : "Cannot connect to destination host";
                    }
                }
                Loop.Post(() =>
                {
                    Interlocked.Decrement(ref Pending);
                    done(result);
                });
            });
        }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        // A file in the form: sent as its Base64 text in the form's body (Unity sends multipart; no script sees it).
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            AddField(fieldName, Convert.ToBase64String(contents));
        }

        internal static string Encode(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            return string.Join("&", pairs.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
        }

        /// <summary>
        /// Internal here, so scripts can't read the encoded body. Unity's WWWForm.data is public.
        /// </summary>
        internal byte[] data
        {
            get { return Encoding.UTF8.GetBytes(Encode(fields)); }
        }
    }

    // GET of a URL (http through the shared client, or file://); a yield instruction that waits until it is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] data = new byte[0];

        public WWW(string url)
        {
            UnityStandIn.Http.Send(url, () => new HttpRequestMessage(HttpMethod.Get, url), 0, r =>
            {
                data = r.Data;
                error = r.Error;
                isDone = true;
            });
        }

        public bool isDone { get; private set; }

        public string error { get; private set; }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        // A new texture from the downloaded bytes each time; data that is no image gives Unity's 8x8 question-mark texture.
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                return tex.LoadImage(data) ? tex : new Texture2D(8, 8);
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        /// <summary>
        /// Internal here, so scripts can't read the raw bytes. Unity's DownloadHandler gives them
        /// through a public read-only data property.
        /// </summary>
        internal byte[] data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Done()
        {
            isDone = true;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly byte[] body;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        long status;

        UnityWebRequest(string url, byte[] body)
        {
            this.url = url;
            this.body = body;
            headers["Content-Type"] = "application/x-www-form-urlencoded";
            downloadHandler = new DownloadHandler();
        }

        // The body is the URL-escaped text (as Unity does), sent as application/x-www-form-urlencoded unless a header says otherwise.
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? "")));
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData.data);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(uri, Encoding.UTF8.GetBytes(WWWForm.Encode(formFields)));
        }

        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return status >= 400; }
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>
        /// Nothing here stops a second send, so each call starts a new POST. Unity throws
        /// InvalidOperationException when a request that was already sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            UnityStandIn.Http.Send(url, () =>
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(body) };
                foreach (var h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                return request;
            }, timeout, r =>
            {
                status = r.Status;
                error = r.Error == null || r.NetworkError ? r.Error : "HTTP/1.1 " + r.Error;
                isNetworkError = r.NetworkError;
                if (downloadHandler != null)
                {
                    downloadHandler.data = r.Data;
                }
                operation.Done();
            });
            return operation;
        }

        /// <summary>
        /// Empty in this stub. Unity's UnityWebRequest.Dispose aborts a running request and frees
        /// its native resources, and the request can't be used after that.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
