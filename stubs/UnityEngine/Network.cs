// Stand-in for the Unity engine (not the engine): WWW downloads of http:// and file:// URLs in the
// background (the hosts the scripts name fetched from the server stand-in), asset bundles in the stand-in's own JSON format, the Android bridge's object by class name,
// and the input and device classes the scripts read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's WWW downloads, asset bundles, Android bridge and input. A WWW starts its
    /// request on a background task when constructed and flags itself done at the end, so
    /// coroutines can yield on it. Parse builds every bundle asset first and fills component fields
    /// afterwards, so a field can name any asset. Android calls reach registered objects through
    /// reflection.
    /// </summary>
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        /// <summary>
        /// Unity's WWWForm.headers holds the Content-Type for the form, but this stub returns an
        /// empty dictionary.
        /// </summary>
        public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
        public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
    }

    public class WWW : CustomYieldInstruction, IDisposable, IEngineAsync
    {
        static readonly HttpClient s_client = new HttpClient();
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            Interlocked.Increment(ref Engine.s_pendingIO);
            Task.Run(async () =>
            {
                try
                {
                    // A rooted path is the device's streaming-assets URL, read as a file.
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url))
                    {
                        var path = Path.IsPathRooted(url) ? url : Uri.UnescapeDataString(url.Substring(7));
                        if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
                        else m_error = "Couldn't open file " + path;
                    }
                    else
                    {
                        var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, ToThisMachine(url));
                        if (postData != null) message.Content = new ByteArrayContent(postData);
                        if (headers != null)
                            foreach (var h in headers)
                                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        using (var reply = await s_client.SendAsync(message))
                        {
                            foreach (var h in reply.Headers.Concat(reply.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                            m_bytes = await reply.Content.ReadAsByteArrayAsync();
                            if (!reply.IsSuccessStatusCode) m_error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e) { m_error = e.GetBaseException().Message; }
                m_done = true;
                Interlocked.Decrement(ref Engine.s_pendingIO);
            });
        }

        /// <summary>A host the scripts name (setting GAME_HOSTS) stands for the server stand-in's content: http://host/path is fetched from GAME_SERVER/cdn/path.</summary>
        static string ToThisMachine(string url)
        {
            var uri = new Uri(url);
            var hosts = (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "content-host.example,google.com").Split(',');
            if (!hosts.Contains(uri.Host)) return url;
            return GameServer.ContentServer.SettingUrl.TrimEnd('/') + "/cdn" + uri.PathAndQuery;
        }

        public string url { get; private set; }
        public bool isDone { get { return m_done; } }
        public override bool keepWaiting { get { return !m_done; } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the request ends, whereas Unity reports fractional
        /// progress during the download.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        public float uploadProgress { get { return m_done ? 1f : 0f; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
        public AudioClip audioClip { get { return GetAudioClip(); } }
        public AudioClip GetAudioClip()
        {
            var clip = AudioClip.FromBytes(Path.GetFileName(url), bytes);
            if (!m_done) clip.m_source = this;
            return clip;
        }
        /// <summary>
        /// The 3D, streaming and audio-type arguments are ignored, unlike in Unity's overloads.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(); }
        AssetBundle m_assetBundle;
        public AssetBundle assetBundle { get { return m_done && m_error == null ? (m_assetBundle ?? (m_assetBundle = AssetBundle.LoadFromMemory(bytes))) : null; } }
        /// <summary>
        /// Does nothing here, whereas Unity's Dispose aborts a download still in progress.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Version and CRC are ignored, so every call downloads again, where Unity reuses a cached
        /// bundle of that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }

    /// <summary>
    /// These are fixed values: the cache is always ready and empty, and cleaning it reports success
    /// without removing anything.
    /// </summary>
    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static long spaceOccupied { get { return 0; } }
        public static bool CleanCache() { return true; }
        public static bool ClearCache() { return true; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) : base(true) { this.asset = asset; }
        public Object asset { get; private set; }
        public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
    }

    /// <summary>
    /// A bundle file of the stand-in is a JSON document:
    /// {"main": name, "assets": [{"name", "type": GameObject|Texture2D|Sprite|AudioClip|TextAsset, ...}]}.
    /// A GameObject asset has "components": [{"type": full type name, "fields": {...}}] and "children";
    /// a field that holds an engine object names an asset of the bundle (or "asset/child/path"); "tag" and
    /// "active" set the object's. Textures and sprites have
    /// "width" and "height" (blank), clips "length" in seconds, text assets "text".
    /// </summary>
    public sealed class AssetBundle : Object
    {
        readonly List<Object> m_assets = new List<Object>();
        public Object mainAsset { get; private set; }
        public bool isStreamedSceneAssetBundle { get { return false; } }

        /// <summary>
        /// Reads the JSON format above, not Unity's binary bundles, and unparseable data logs an
        /// error and returns null.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return Parse(JObject.Parse(System.Text.Encoding.UTF8.GetString(binary))); }
            catch (Exception e) { Debug.LogError("The asset bundle can't be loaded: " + e.Message); return null; }
        }
        public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
        [Obsolete] public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }

        static AssetBundle Parse(JObject doc)
        {
            var bundle = new AssetBundle();
            var pending = new List<KeyValuePair<Component, JObject>>();
            foreach (JObject a in doc["assets"] ?? new JArray())
                bundle.m_assets.Add(MakeAsset(a, null, pending));
            var serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new AssetReference(bundle) }, ContractResolver = new FieldResolver() });
            foreach (var p in pending)
                using (var reader = p.Value.CreateReader()) serializer.Populate(reader, p.Key);
            var main = (string)doc["main"];
            bundle.mainAsset = bundle.m_assets.FirstOrDefault(o => o.name == main);
            bundle.name = main;
            return bundle;
        }

        static Object MakeAsset(JObject a, Transform parent, List<KeyValuePair<Component, JObject>> pending)
        {
            var name = (string)a["name"];
            var type = (string)a["type"] ?? "GameObject";
            int w = (int?)a["width"] ?? 4, h = (int?)a["height"] ?? 4;
            switch (type)
            {
                case "Texture2D": return new Texture2D(w, h) { name = name };
                case "Sprite": return Sprite.Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
                case "AudioClip": return AudioClip.Create(name, (int)(((float?)a["length"] ?? 1f) * 44100), 1, 44100, false);
                case "TextAsset": return new TextAsset((string)a["text"] ?? "") { name = name };
            }
            var go = parent == null ? Engine.CreatePrefab(name) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (a["active"] != null) go.m_activeSelf = (bool)a["active"];
            if (a["tag"] != null) go.tag = (string)a["tag"];
            foreach (JObject c in a["components"] ?? new JArray())
            {
                var ct = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType((string)c["type"])).FirstOrDefault(t => t != null);
                if (ct == null) { Debug.LogError("Bundle component type not found: " + c["type"]); continue; }
                var comp = go.GetComponent(ct) ?? go.AddComponent(ct);
                if (c["fields"] is JObject) pending.Add(new KeyValuePair<Component, JObject>(comp, (JObject)c["fields"]));
            }
            foreach (JObject child in a["children"] ?? new JArray()) MakeAsset(child, go.transform, pending);
            return go;
        }

        class FieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return members;
            }
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Writable = p.Readable = true;
                return p;
            }
        }

        class AssetReference : JsonConverter
        {
            readonly AssetBundle m_bundle;
            public AssetReference(AssetBundle bundle) { m_bundle = bundle; }
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var name = reader.Value as string;
                if (name == null) return null;
                var path = name.Split('/');
                var asset = m_bundle.m_assets.FirstOrDefault(o => o.name == path[0] && (objectType.IsInstanceOfType(o) || o is GameObject));
                var go = asset as GameObject;
                if (go != null && path.Length > 1) { var t = go.transform.Find(string.Join("/", path.Skip(1))); go = t == null ? null : t.gameObject; asset = go; }
                if (go != null && objectType != typeof(GameObject) && objectType != typeof(Object)) return go.GetComponent(objectType);
                return asset;
            }
        }

        public bool Contains(string name) { return m_assets.Any(o => o.name == name); }
        public string[] GetAllAssetNames() { return m_assets.Select(o => o.name).ToArray(); }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type) { return m_assets.FirstOrDefault(o => o.name == name && type.IsInstanceOfType(o)); }
        /// <summary>
        /// The request is complete on return because the asset is loaded synchronously, whereas
        /// Unity loads it in the background.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public Object[] LoadAllAssets() { return m_assets.ToArray(); }
        public T[] LoadAllAssets<T>() where T : Object { return m_assets.OfType<T>().ToArray(); }
        [Obsolete] public Object Load(string name) { return LoadAsset(name); }
        [Obsolete] public Object Load(string name, Type type) { return LoadAsset(name, type); }
        [Obsolete] public AssetBundleRequest LoadAsync(string name, Type type) { return LoadAssetAsync(name, type); }
        [Obsolete] public Object[] LoadAll() { return LoadAllAssets(); }
        [Obsolete] public Object[] LoadAll(Type type) { return m_assets.Where(type.IsInstanceOfType).ToArray(); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_assets) o.m_destroyed = true;
            m_destroyed = true;
        }
    }

    /// <summary>The Android bridge: calls go to the stand-in registered for the Java class name.</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Not Unity API: the stand-ins for Java classes, by class name (or its last part).</summary>
        public static readonly Dictionary<string, Func<object[], object>> Classes = new Dictionary<string, Func<object[], object>>();
        readonly object m_target;
        readonly string m_className;

        /// <summary>
        /// With no registered factory this logs an error and later calls return null or default,
        /// where Unity throws when the Java class is missing.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
            var factory = Classes.Where(c => className == c.Key || className.EndsWith("." + c.Key)).Select(c => c.Value).FirstOrDefault();
            if (factory != null) m_target = factory(args);
            else Debug.LogError("AndroidJavaObject: no Java class " + className + " on this platform");
        }

        object Invoke(string methodName, object[] args)
        {
            if (m_target == null) return null;
            args = args ?? new object[0];
            var m = m_target.GetType().GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) { Debug.LogWarning("AndroidJavaObject: " + m_className + " has no method " + methodName); return null; }
            return m.Invoke(m_target, args);
        }
        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            var r = Invoke(methodName, args);
            return r == null ? default(T) : (T)Convert.ChangeType(r, typeof(T));
        }
        /// <summary>
        /// Calls an instance method of the registered object, not a static method of the Java class
        /// as Unity's CallStatic does.
        /// </summary>
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>No input device: nothing is pressed unless the host sets it.</summary>
    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// The setters of mousePosition and touches are not Unity API; they let the host feed
        /// input.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Touch GetTouch(int index) { return touches[index]; }
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        /// <summary>
        /// Returns true on every call while the key is in KeysDown, whereas Unity's GetKeyDown is
        /// true only in the frame the key was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        /// <summary>
        /// Key-up, mouse buttons, axes and acceleration always read as released or zero.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public static class SystemInfo
    {
        /// <summary>
        /// Device properties are fixed values rather than read from the device, and deviceType is
        /// always Handheld.
        /// </summary>
        public static string deviceModel { get { return "stand-in"; } }
        public static string deviceName { get { return "stand-in"; } }
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    }
    public static class Handheld { public static void Vibrate() { } }
}
