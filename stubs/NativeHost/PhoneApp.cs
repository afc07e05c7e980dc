// Stand-in for the native phone app the game lives in (not the app): it plays the Java class
// UnityInterface that Gate reaches through AndroidJavaObject. API requests go to the game server
// stand-in and come back to GateListener on a later frame; sounds play in simulated time; navigation,
// tracking and lifecycle calls are recorded and logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NativeHost
{
    public class PhoneApp
    {
        static readonly HttpClient s_client = new HttpClient();
        static PhoneApp s_app;

        /// <summary>The app's state; made by Start.</summary>
        public static PhoneApp Current { get { return s_app; } }

        public string ServerUrl { get; private set; }
        public string ActiveUserId { get; set; } = "1";
        public readonly Dictionary<string, string> Preferences = new Dictionary<string, string>();
        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();
        int m_pendingRequests;
        /// <summary>API requests sent to the server whose reply has not been handed to the game yet.</summary>
        public int PendingRequests { get { return m_pendingRequests; } }

        /// <summary>What the scripts asked of the app (navigation, tracking, lifecycle, sounds), in order.</summary>
        public readonly List<string> Calls = new List<string>();
        bool m_subscribed;
        readonly Dictionary<string, Sound> m_sounds = new Dictionary<string, Sound>();

        class Sound { public float duration; public bool loaded, playing, looping; public float startedAt, position; }

        /// <summary>Registers the app's class for AndroidJavaObject, talking to the server at serverUrl.</summary>
        public static PhoneApp Start(string serverUrl)
        {
            s_app = new PhoneApp { ServerUrl = serverUrl.TrimEnd('/') };
            AndroidJavaObject.Classes["UnityInterface"] = args => new UnityInterface(s_app);
            Engine.OnFrame -= Tick;
            Engine.OnFrame += Tick;
            return s_app;
        }

        /// <summary>Only a test may make the member subscribed.</summary>
        public void SetSubscribedForTest(bool subscribed) { m_subscribed = subscribed; }

        void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("[PhoneApp] " + call);
        }

        /// <summary>Sends a message to the game the way the app's UnitySendMessage does.</summary>
        public static void SendMessageToGame(string method, string argument)
        {
            var listener = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == "GateListener");
            if (listener == null) { Debug.LogWarning("[PhoneApp] no GateListener for " + method); return; }
            listener.gameObject.SendMessage(method, argument);
        }

        static void Tick()
        {
            var app = s_app;
            if (app == null) return;
            foreach (var pair in app.m_sounds.ToList())
            {
                var s = pair.Value;
                if (!s.playing || s.looping || !s.loaded) continue;
                if (s.position + Time.time - s.startedAt >= s.duration)
                {
                    s.playing = false; s.position = 0;
                    SendMessageToGame("NotifySoundComplete", pair.Key);
                }
            }
        }

        /// <summary>The calls the Java class answers.</summary>
        public class UnityInterface
        {
            readonly PhoneApp m_app;
            public UnityInterface(PhoneApp app) { m_app = app; }

            public bool isSubscribed() { return m_app.m_subscribed; }
            public void setPreference(string key, string value, bool isSession) { m_app.Preferences[key] = value; }
            public string getPreference(string key) { string v; return m_app.Preferences.TryGetValue(key, out v) ? v : null; }
            public void setCookie(string key, string value) { m_app.Cookies[key] = value; }
            public string getCookie(string key) { string v; return m_app.Cookies.TryGetValue(key, out v) ? v : ""; }
            public string getActiveUserId() { return m_app.ActiveUserId; }
            public void toggleProgressIndicator(bool show) { m_app.Record("toggleProgressIndicator " + show); }

            public string getResource(string collection, string key)
            {
                if (collection == "api_domains")
                {
                    switch (key)
                    {
                        case "api_root_url": return m_app.ServerUrl + "/api/";
                        case "cdn_root_url":
                        case "cdn_content_root_url":
                        case "real_cdn_root_url": return m_app.ServerUrl + "/cdn";
                        case "userart_root_url": return m_app.ServerUrl + "/cdn/userart";
                    }
                }
                if (collection == "api_endpoints" && (key == "member_login" || key == "member_login_as")) return key;
                Debug.LogWarning("[PhoneApp] unknown resource " + collection + "/" + key);
                return null;
            }

            /// <summary>Posts arguments=params to the server's /api/endpoint and hands the reply back on a later frame.</summary>
            public void requestApiPayload(string requestId, string endpoint, string parameters)
            {
                var app = m_app;
                app.Record("requestApiPayload " + requestId + " " + endpoint);
                Interlocked.Increment(ref app.m_pendingRequests);
                Task.Run(async () =>
                {
                    JToken message = JValue.CreateNull();
                    try
                    {
                        var content = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("arguments", parameters ?? "") });
                        using (var reply = await s_client.PostAsync(app.ServerUrl + "/api/" + endpoint, content))
                        {
                            var text = await reply.Content.ReadAsStringAsync();
                            if (reply.IsSuccessStatusCode && text.Trim().Length > 0) message = JToken.Parse(text);
                        }
                    }
                    catch (Exception e) { Engine.Post(() => Debug.LogWarning("[PhoneApp] " + endpoint + " failed: " + e.Message)); }
                    var envelope = new JObject { ["requestId"] = requestId, ["message"] = message };
                    Engine.Post(() => { Interlocked.Decrement(ref app.m_pendingRequests); SendMessageToGame("ReceiveApiPayload", envelope.ToString(Formatting.None)); });
                });
            }

            public void trackPageView(string pageName) { m_app.Record("trackPageView " + pageName); }
            public void trackPageAction(string actionName, string contextKey, string contextValue) { m_app.Record("trackPageAction " + actionName + " " + contextKey + "=" + contextValue); }
            public void trackEvent(string parameters) { m_app.Record("trackEvent " + parameters); }

            public void addSound(string id, string url, string type, bool autostart, bool looping)
            {
                m_app.Record("addSound " + id + " " + url);
                var sound = new Sound { looping = looping };
                m_app.m_sounds[id] = sound;
                // A content path without a host is the content server's.
                var www = new WWW(url != null && url.StartsWith("/") ? m_app.ServerUrl + "/cdn" + url : url);
                Task.Run(async () =>
                {
                    while (!www.isDone) await Task.Delay(5);
                    Engine.Post(() =>
                    {
                        if (www.error != null) { Debug.LogWarning("[PhoneApp] sound " + id + " not loaded: " + www.error); return; }
                        sound.duration = www.GetAudioClip().length;
                        sound.loaded = true;
                        SendMessageToGame("NotifySoundReady", id);
                        if (autostart) playSound(id);
                    });
                });
            }
            public void playSound(string id)
            {
                Sound s;
                if (!m_app.m_sounds.TryGetValue(id, out s)) return;
                m_app.Record("playSound " + id);
                s.playing = true; s.startedAt = Time.time;
            }
            public void pauseSound(string id)
            {
                Sound s;
                if (!m_app.m_sounds.TryGetValue(id, out s) || !s.playing) return;
                m_app.Record("pauseSound " + id);
                s.position += Time.time - s.startedAt; s.playing = false;
            }
            public void stopSound(string id)
            {
                Sound s;
                if (!m_app.m_sounds.TryGetValue(id, out s)) return;
                m_app.Record("stopSound " + id);
                s.playing = false; s.position = 0;
            }
            public float getDuration(string id) { Sound s; return m_app.m_sounds.TryGetValue(id, out s) ? s.duration : 0f; }
            public float getPosition(string id)
            {
                Sound s;
                if (!m_app.m_sounds.TryGetValue(id, out s)) return 0f;
                return s.playing ? Math.Min(s.duration, s.position + Time.time - s.startedAt) : s.position;
            }
            public void setPosition(string id, float position)
            {
                Sound s;
                if (!m_app.m_sounds.TryGetValue(id, out s)) return;
                s.position = position; s.startedAt = Time.time;
            }

            public void navigate(string destination) { m_app.Record("navigate " + destination); }
            public void navigateScene(string scene) { m_app.Record("navigateScene " + scene); }
            public void navigateBack() { m_app.Record("navigateBack"); }
            public void pause(string arg) { m_app.Record("pause " + arg); }
            public void resume(string arg) { m_app.Record("resume " + arg); }
            public void stop(string arg) { m_app.Record("stop " + arg); }
            public void recycle(string arg) { m_app.Record("recycle " + arg); }
        }
    }
}
