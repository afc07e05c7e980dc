// Stand-in for the BestHTTP plug-in (not the plug-in): requests sent with HttpClient in the background;
// the callback runs on the engine's main thread on a later frame, as the plug-in does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get = 0, Head = 1, Post = 2, Put = 3, Delete = 4, Patch = 5 }
    public enum HTTPRequestStates { Initial = 0, Queued = 1, Processing = 2, Finished = 3, Error = 4, Aborted = 5, ConnectionTimedOut = 6, TimedOut = 7 }
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Dictionary<string, List<string>> m_headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri; MethodType = methodType; Callback = callback;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        volatile HTTPResponse m_response;
        public HTTPResponse Response { get { return m_response; } }
        public HTTPRequestStates State { get { return m_state; } internal set { m_state = value; } }
        volatile HTTPRequestStates m_state;
        public Exception Exception { get; private set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        /// <summary>
        /// ConnectTimeout and DisableCache are only stored here and Send never reads them, whereas
        /// the plug-in uses ConnectTimeout when opening the connection.
        /// </summary>
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public bool DisableCache { get; set; }
        public object Tag { get; set; }
        public byte[] RawData { get; set; }

        public void SetHeader(string name, string value) { m_headers[name] = new List<string> { value }; }
        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!m_headers.TryGetValue(name, out values)) m_headers[name] = values = new List<string>();
            values.Add(value);
        }
        public bool HasHeader(string name) { return m_headers.ContainsKey(name); }
        public List<string> GetHeaderValues(string name) { List<string> values; return m_headers.TryGetValue(name, out values) ? values : null; }
        public void AddField(string name, string value) { m_fields.Add(new KeyValuePair<string, string>(name, value)); }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            System.Threading.Interlocked.Increment(ref Engine.s_pendingIO);
            Task.Run(async () =>
            {
                try
                {
                    var method = MethodType == HTTPMethods.Post || (MethodType == HTTPMethods.Get && m_fields.Count > 0) ? HttpMethod.Post : new HttpMethod(MethodType.ToString().ToUpperInvariant());
                    var message = new HttpRequestMessage(method, Uri);
                    if (m_fields.Count > 0) message.Content = new FormUrlEncodedContent(m_fields);
                    else if (RawData != null) message.Content = new ByteArrayContent(RawData);
                    foreach (var h in m_headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var cts = new System.Threading.CancellationTokenSource(Timeout))
                    using (var reply = await s_client.SendAsync(message, cts.Token))
                    {
                        var headers = reply.Headers.Concat(reply.Content.Headers)
                            .ToDictionary(h => h.Key.ToLowerInvariant(), h => h.Value.ToList());
                        var data = await reply.Content.ReadAsByteArrayAsync();
                        m_response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, data, headers);
                        State = HTTPRequestStates.Finished;
                    }
                }
                catch (OperationCanceledException e) { Exception = e; State = HTTPRequestStates.TimedOut; }
                catch (Exception e) { Exception = e; State = HTTPRequestStates.Error; }
                System.Threading.Interlocked.Decrement(ref Engine.s_pendingIO);
                if (Callback != null) Engine.Post(() => Callback(this, m_response));
            });
            return this;
        }
        /// <summary>
        /// Only the state is set here, so the background send continues, can overwrite the state
        /// with Finished or Error, and still posts the callback. The plug-in instead stops the
        /// transfer and reports Aborted.
        /// </summary>
        public void Abort() { State = HTTPRequestStates.Aborted; }
        public void Dispose() { }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
        {
            StatusCode = statusCode; Message = message; Data = data; Headers = headers;
        }
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public byte[] Data { get; private set; }
        public string DataAsText { get { return Data == null ? null : System.Text.Encoding.UTF8.GetString(Data); } }
        /// <summary>The image as a texture of its size (the engine stand-in keeps it blank).</summary>
        public UnityEngine.Texture2D DataAsTexture2D { get { var t = new UnityEngine.Texture2D(0, 0); t.LoadImage(Data); return t; } }
        public Dictionary<string, List<string>> Headers { get; private set; }
        public List<string> GetHeaderValues(string name) { List<string> v; return Headers.TryGetValue(name.ToLowerInvariant(), out v) ? v : null; }
        public string GetFirstHeaderValue(string name) { var v = GetHeaderValues(name); return v == null ? null : v.FirstOrDefault(); }
    }
}
