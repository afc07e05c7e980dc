// Stand-in for the game's API and content server (not the server): a small HttpListener on 127.0.0.1.
// POST /api/<endpoint> answers data/api/<endpoint>.json; where its payload holds tables keyed by what was
// asked (bundle_paths, bundle_info, asset_info), only the keys named in the request's arguments are
// given. An assessment's screens come from data/api/assessment_screens/<assessment id>/<n>.json: starting gives
// the first, and the server keeps each instance's place, so resuming gives its current screen, an answer the
// next and a skip the next skill's first (the last file is the completed answer). GET /cdn/<path> serves data/cdn/<path> (/cdn/ its index.html);
// anything else is a 404. Repeated slashes count as one.
using System;
using System.Collections.Generic;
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

        /// <summary>Where the stand-in runs by the setting GAME_SERVER.</summary>
        public static string SettingUrl { get { return Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080"; } }

        /// <summary>Serves dataDir at url (from GAME_SERVER when null; a port of 0 takes a free one).</summary>
        public static ContentServer Start(string url = null, string dataDir = null)
        {
            url = url ?? SettingUrl;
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
            JToken asked = null;
            if (context.Request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                var arguments = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                    .Where(p => p.Length == 2 && p[0] == "arguments").Select(p => WebUtility.UrlDecode(p[1])).FirstOrDefault();
                if (!string.IsNullOrEmpty(arguments))
                    try { asked = JToken.Parse(arguments); } catch (Exception) { }
            }
            if (context.Request.HttpMethod == "POST" && path.StartsWith("api/")) file = Path.Combine(DataDir, "api", ScreenFile(path.Substring(4), asked) ?? path.Substring(4) + ".json");
            if (context.Request.HttpMethod == "GET" && path.StartsWith("cdn/")) file = Path.Combine(DataDir, "cdn", path.Substring(4) == "" ? "index.html" : path.Substring(4));
            var full = file == null ? null : Path.GetFullPath(file);
            if (full == null || !full.StartsWith(Path.GetFullPath(DataDir)) || !File.Exists(full))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var bytes = File.ReadAllBytes(full);
            if (context.Request.HttpMethod == "POST") bytes = AnswerForArguments(bytes, asked);
            context.Response.ContentType = full.EndsWith(".json") ? "application/json" : "application/octet-stream";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static readonly string[] s_keyedTables = { "bundle_paths", "bundle_info", "asset_info" };

        /// <summary>Keeps, of the keyed tables in the payload, the entries the arguments name.</summary>
        static byte[] AnswerForArguments(byte[] file, JToken asked)
        {
            var answer = JObject.Parse(System.Text.Encoding.UTF8.GetString(file));
            var payload = answer["payload"] as JObject;
            if (asked == null || payload == null || !s_keyedTables.Any(t => payload[t] is JObject)) return file;
            var values = asked is JContainer ? ((JContainer)asked).Descendants().OfType<JValue>() : new[] { (JValue)asked };
            var names = values.Select(v => v.ToString()).ToList();
            foreach (var table in s_keyedTables.Select(t => payload[t]).OfType<JObject>())
                foreach (var entry in table.Properties().ToList())
                    if (!names.Contains(entry.Name)) entry.Remove();
            return System.Text.Encoding.UTF8.GetBytes(answer.ToString());
        }

        readonly Dictionary<string, KeyValuePair<string, int>> m_screenOfInstance = new Dictionary<string, KeyValuePair<string, int>>();

        /// <summary>
        /// The screen file an assessment request is answered with, or null for other endpoints. An
        /// assessment's screens are data/api/assessment_screens/&lt;assessment id&gt;/&lt;n&gt;.json, the last
        /// one the completed answer; they name the assessment's instance. A start (child, assessment)
        /// answers the first screen; the others name the instance: a resume answers its current screen
        /// (for an instance not seen yet, the screen its first file names current), a submit the next
        /// one, a skip the first later screen of another skill.
        /// </summary>
        string ScreenFile(string endpoint, JToken asked)
        {
            var screens = Path.Combine(DataDir, "api", "assessment_screens");
            bool start = endpoint == "user_start_assessment";
            if (!start && endpoint != "user_resume_assessment" && endpoint != "user_submit_screen" && endpoint != "user_skip_assessment_skill") return null;
            if (!Directory.Exists(screens) || !(asked is JArray) || ((JArray)asked).Count < (start ? 2 : 1)) return null;
            lock (m_screenOfInstance)
            {
                KeyValuePair<string, int> state;
                string instance = start ? null : asked[0].ToString();
                if (start)
                {
                    var folder = Path.Combine(screens, asked[1].ToString());
                    if (!Directory.Exists(folder)) return null;
                    instance = (string)Screen(folder, 0)["assessment_instance"]["assessment_instance_id"];
                    state = new KeyValuePair<string, int>(folder, 0);
                }
                else if (!m_screenOfInstance.TryGetValue(instance, out state))
                {
                    var first = Directory.GetDirectories(screens).Select(f => new { folder = f, instance = Screen(f, 0)["assessment_instance"] })
                        .FirstOrDefault(f => (string)f.instance["assessment_instance_id"] == instance);
                    if (first == null) return null;
                    var current = (string)first.instance["screen_id_current"];
                    state = new KeyValuePair<string, int>(first.folder, Enumerable.Range(0, Last(first.folder)).FirstOrDefault(n => Screen(first.folder, n)["screen_info"][current] != null));
                }
                int screen = state.Value, last = Last(state.Key);
                if (endpoint == "user_submit_screen") screen = Math.Min(screen + 1, last);
                if (endpoint == "user_skip_assessment_skill")
                {
                    var skill = Skill(state.Key, screen);
                    screen = Enumerable.Range(screen + 1, Math.Max(0, last - screen)).FirstOrDefault(n => Skill(state.Key, n) != skill);
                    if (screen == 0) screen = last;
                }
                m_screenOfInstance[instance] = new KeyValuePair<string, int>(state.Key, screen);
                return Path.Combine("assessment_screens", Path.GetFileName(state.Key), screen + ".json");
            }
        }

        static JToken Screen(string folder, int n) { return JObject.Parse(File.ReadAllText(Path.Combine(folder, n + ".json")))["payload"]; }

        static int Last(string folder) { return Directory.GetFiles(folder, "*.json").Length - 1; }

        static string Skill(string folder, int n)
        {
            var info = Screen(folder, n)["screen_info"] as JObject;
            return info == null ? null : info.Properties().Select(p => (string)p.Value["skill_id"]).FirstOrDefault();
        }

        public void Dispose()
        {
            if (!m_listener.IsListening) return;
            m_listener.Stop();
            m_listener.Close();
        }
    }
}
