// Stand-in for the Unity engine's WWWForm and UnityEngine.Networking.UnityWebRequest: real HTTP, done synchronously when sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>A multipart form: text fields and files.</summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, KeyValuePair<string, byte[]>>> m_Files = new List<KeyValuePair<string, KeyValuePair<string, byte[]>>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            m_Files.Add(new KeyValuePair<string, KeyValuePair<string, byte[]>>(fieldName, new KeyValuePair<string, byte[]>(fileName, contents ?? new byte[0])));
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Body of a request.</summary>
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    /// <summary>Body given as bytes.</summary>
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    /// <summary>Receives the answer's body.</summary>
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        /// <summary>The body as UTF-8 text.</summary>
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
        internal virtual void Received(byte[] body) { m_Data = body; }
        public void Dispose() { }
    }

    /// <summary>Keeps the answer's body in memory.</summary>
    public class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>The send of a request; it is done as soon as SendWebRequest returns.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>
    /// An HTTP request made with HttpClient, synchronously in SendWebRequest. Hosts in 203.0.113.0/24
    /// (documentation addresses) are never contacted: such a request is logged ("[Warning] Not contacted: url")
    /// and fails as a connection error.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        /// <summary>How a request ended.</summary>
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        private static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() }; }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress here is only 0 or 1. Unity reports the fraction received while the download
        /// runs.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get; private set; }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation { webRequest = this };
            // A request sent a second time is not sent again; it just yields a finished operation.
            // Unity throws InvalidOperationException instead.
            if (!isDone) Send();
            operation.Finish();
            return operation;
        }

        private void Send()
        {
            result = Result.InProgress;
            try
            {
                Uri uri = new Uri(url);
                if (uri.Host.StartsWith("203.0.113.", StringComparison.Ordinal))
                {
                    Debug.LogWarning("Not contacted: " + url);
                    throw new HttpRequestException("documentation address " + uri.Host);
                }
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), uri);
                if (uploadHandler != null && uploadHandler.data != null) message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (KeyValuePair<string, string> header in m_Headers)
                {
                    if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    else message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                if (message.Content != null && uploadHandler != null && uploadHandler.contentType != null && !m_Headers.ContainsKey("Content-Type"))
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                using (CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(100)))
                using (HttpResponseMessage response = s_Client.Send(message, cancel.Token))
                {
                    responseCode = (long)response.StatusCode;
                    byte[] body;
                    using (MemoryStream buffer = new MemoryStream())
                    {
                        response.Content.ReadAsStream(cancel.Token).CopyTo(buffer);
                        body = buffer.ToArray();
                    }
                    downloadedBytes = (ulong)body.Length;
                    if (downloadHandler != null) downloadHandler.Received(body);
                    if (responseCode >= 400)
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                    else result = Result.Success;
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            isDone = true;
        }

        /// <summary>
        /// Dispose frees nothing here. Unity's releases the native request and, by default, its
        /// upload and download handlers.
        /// </summary>
        public void Dispose() { }
    }
}
