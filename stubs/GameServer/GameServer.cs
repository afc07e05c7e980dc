// Stand-in for the game's API and content server (not the server): a small HttpListener on 127.0.0.1.
// POST /api/<endpoint> answers data/api/<endpoint>.json; where its payload holds tables keyed by what was
// asked (bundle_paths, bundle_info, asset_info), only the keys named in the request's arguments are
// given. GET /cdn/<path> serves data/cdn/<path>; anything else is a 404. Repeated slashes count as one.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed class ContentServer : IDisposable
    {
        readonly HttpListener m_listener = new HttpListener();
        public string Url { get; private set; }
        public string DataDir { get; private set; }

        /// <summary>The data folder shipped beside the stand-in (copied to the build output).</summary>
        public static string DefaultDataDir { get { return Path.Combine(AppContext.BaseDirectory, "GameServerData"); } }

        /// <summary>Serves dataDir at url (from GAME_SERVER when null; a port of 0 takes a free one).</summary>
        public static ContentServer Start(string url = null, string dataDir = null)
        {
            url = url ?? Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080";
            var uri = new Uri(url);
            int port = uri.Port;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
            }
            var server = new ContentServer { Url = "http://127.0.0.1:" + port, DataDir = dataDir ?? DefaultDataDir };
            server.m_listener.Prefixes.Add(server.Url + "/");
            server.m_listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        async Task Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await m_listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception) { context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            // Repeated slashes are merged, as common web servers do.
            var path = System.Text.RegularExpressions.Regex.Replace(Uri.UnescapeDataString(context.Request.Url.AbsolutePath), "/+", "/").TrimStart('/');
            string file = null;
            if (context.Request.HttpMethod == "POST" && path.StartsWith("api/")) file = Path.Combine(DataDir, "api", path.Substring(4) + ".json");
            if (context.Request.HttpMethod == "GET" && path.StartsWith("cdn/")) file = Path.Combine(DataDir, "cdn", path.Substring(4));
            var full = file == null ? null : Path.GetFullPath(file);
            if (full == null || !full.StartsWith(Path.GetFullPath(DataDir)) || !File.Exists(full))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var bytes = File.ReadAllBytes(full);
            if (context.Request.HttpMethod == "POST") bytes = AnswerForArguments(bytes, context);
            context.Response.ContentType = full.EndsWith(".json") ? "application/json" : "application/octet-stream";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static readonly string[] s_keyedTables = { "bundle_paths", "bundle_info", "asset_info" };

        /// <summary>Keeps, of the keyed tables in the payload, the entries the arguments name.</summary>
        static byte[] AnswerForArguments(byte[] file, HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
            var arguments = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2 && p[0] == "arguments").Select(p => WebUtility.UrlDecode(p[1])).FirstOrDefault();
            var answer = JObject.Parse(System.Text.Encoding.UTF8.GetString(file));
            var payload = answer["payload"] as JObject;
            if (string.IsNullOrEmpty(arguments) || payload == null || !s_keyedTables.Any(t => payload[t] is JObject)) return file;
            JToken asked;
            try { asked = JToken.Parse(arguments); } catch (Exception) { return file; }
            var values = asked is JContainer ? ((JContainer)asked).Descendants().OfType<JValue>() : new[] { (JValue)asked };
            var names = values.Select(v => v.ToString()).ToList();
            foreach (var table in s_keyedTables.Select(t => payload[t]).OfType<JObject>())
                foreach (var entry in table.Properties().ToList())
                    if (!names.Contains(entry.Name)) entry.Remove();
            return System.Text.Encoding.UTF8.GetBytes(answer.ToString());
        }

        public void Dispose()
        {
            m_listener.Stop();
            m_listener.Close();
        }
    }
}
