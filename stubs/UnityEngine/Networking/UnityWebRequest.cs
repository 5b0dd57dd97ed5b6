// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest does real HTTP through
// HttpClient (and reads file:// URLs from disk); the request runs beside the player loop and its
// AsyncOperation is done when the reply has arrived.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : System.Text.Encoding.UTF8.GetString(m_Data); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress { get { return webRequest.downloadProgress; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        static readonly HttpClient s_Client = new HttpClient();

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        volatile bool m_Done;
        volatile float m_Progress;
        UnityWebRequestAsyncOperation m_Operation;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>Seconds; 0 waits as long as the transport does.</summary>
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isDone { get { return m_Done; } }
        public float downloadProgress { get { return m_Done ? 1f : m_Progress; } }

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData ?? "")));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call here hands back the first operation, while Unity throws, since a
            // request may be sent only once.
            if (m_Operation != null) return m_Operation;
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            EngineLoop.BeginWork();
            Task.Run(Run);
            return m_Operation;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        async Task Run()
        {
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                    if (File.Exists(path)) { downloadHandler.m_Data = File.ReadAllBytes(path); responseCode = 200; }
                    else { isNetworkError = true; error = "Cannot connect to destination host"; }
                    return;
                }
                using (var msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), new Uri(url)))
                using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100)))
                {
                    if (uploadHandler != null && uploadHandler.data != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.data);
                        if (!string.IsNullOrEmpty(uploadHandler.contentType))
                            msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (var h in m_Headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (HttpResponseMessage resp = await s_Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                    {
                        responseCode = (long)resp.StatusCode;
                        long? total = resp.Content.Headers.ContentLength;
                        using (Stream s = await resp.Content.ReadAsStreamAsync())
                        using (var buffer = new MemoryStream())
                        {
                            byte[] chunk = new byte[16384];
                            int n;
                            while ((n = await s.ReadAsync(chunk, 0, chunk.Length, cts.Token)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                if (total > 0) m_Progress = Math.Min(0.99f, (float)buffer.Length / total.Value);
                            }
                            downloadHandler.m_Data = buffer.ToArray();
                        }
                        if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) { isNetworkError = true; error = "Request timeout"; }
            catch (Exception e) { isNetworkError = true; error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message; }
            finally
            {
                downloadHandler.isDone = true;
                m_Done = true;
                m_Operation.isDone = true;
                EngineLoop.EndWork();
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, so a request in flight still runs to the end; Unity's
        /// Dispose releases the request and, by default, its handlers.
        /// </summary>
        public void Dispose() { }
    }
}
