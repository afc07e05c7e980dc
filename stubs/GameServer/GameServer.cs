// Stand-in for the game's API and content server (not the server): a small HttpListener on 127.0.0.1.
// POST /api/<endpoint> answers data/api/<endpoint>.json; GET /cdn/<path> serves data/cdn/<path>; anything
// else is a 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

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
            var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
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
            context.Response.ContentType = full.EndsWith(".json") ? "application/json" : "application/octet-stream";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            m_listener.Stop();
            m_listener.Close();
        }
    }
}
