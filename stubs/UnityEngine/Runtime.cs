// Stand-in for the Unity engine (not the engine): log, simulated time, application paths, scenes,
// player preferences kept in a JSON file, and Resources read from the build output's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// This is always true in this stub; Unity gives true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Engine.Print("[Log] " + message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Engine.Print("[Warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Engine.Print("[Error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Engine.Print("[Exception] " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        /// <summary>
        /// Failed assertions are printed as errors here, while Unity logs them with LogType.Assert.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        /// <summary>
        /// Break does nothing here; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Advance adds dt to time without scaling it, so timeScale has no effect in this stub and
        /// the scaled and unscaled values match; in Unity, deltaTime is the unscaled frame time
        /// multiplied by timeScale.
        /// </summary>
        public static float unscaledTime { get { return time; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        /// <summary>Simulated time plus the time the app spent asleep in the background (Engine.Sleep).</summary>
        public static float realtimeSinceStartup { get { return time + s_asleep; } }
        internal static float s_asleep;
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; s_asleep = 0; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { English = 10, Chinese = 6, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        internal static string s_persistentDataPath;
        public static string persistentDataPath
        {
            get
            {
                var dir = s_persistentDataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string temporaryCachePath { get { var p = Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; } }
        /// <summary>
        /// This is settable and defaults to Android in this stub; Unity's platform is read-only and
        /// reports where the player actually runs.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        /// <summary>
        /// This is a fixed value here; Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string productName { get { return "Game"; } }
        public static string bundleIdentifier { get { return "game"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        [Obsolete] public static string loadedLevelName { get { return Engine.SceneName; } }
        [Obsolete] public static int loadedLevel { get { return Engine.BuildScenes.IndexOf(Engine.SceneName); } }
        [Obsolete] public static void LoadLevel(string name) { Engine.LoadScene(name); }
        [Obsolete] public static void LoadLevel(int index) { Engine.LoadScene(Engine.BuildScenes[index]); }
        [Obsolete] public static int levelCount { get { return Engine.BuildScenes.Count; } }
        /// <summary>
        /// OpenURL and Quit only log in this stub; in Unity, OpenURL opens the link and Quit closes
        /// the player.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
        public static void Quit() { Debug.Log("[Application] Quit"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return s_values;
            }
        }
        internal static void Reload() { s_values = null; }
        /// <summary>
        /// Every change rewrites the whole file at once here, while Unity keeps changes in memory
        /// until Save is called or the player quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is double ? (float)(double)v : defaultValue; }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            Func<GameObject> build;
            if (Engine.ResourcePrefabs.TryGetValue(path, out build))
            {
                GameObject prefab;
                if (!Engine.s_builtResourcePrefabs.TryGetValue(path, out prefab) || prefab == null)
                    Engine.s_builtResourcePrefabs[path] = prefab = build();
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
            }
            var file = FindFile(path);
            return file == null ? null : EngineFiles.Load(file, type, Path.GetFileName(path));
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Select(f => EngineFiles.Load(f, type, Path.GetFileNameWithoutExtension(f))).Where(o => o != null).ToArray();
        }
        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// Nothing is unloaded here, and the operation returned is already done; Unity's completes
        /// over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

        static string FindFile(string path)
        {
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".png", ".jpg", ".wav", ".mp3", ".prefab.json" })
            {
                var f = Path.Combine(Root, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }
    }

    public class AsyncOperation : YieldInstruction, IEngineAsync
    {
        bool m_done;
        public AsyncOperation() { }
        internal AsyncOperation(bool done) { m_done = done; }
        public virtual bool isDone { get { return m_done; } }
        internal void Complete() { m_done = true; }
        /// <summary>
        /// Progress jumps straight from 0 to 1 and nothing here reads allowSceneActivation; in
        /// Unity, a scene load reports values in between and, with activation off, waits at 0.9.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}

// A namespace the scripts import and use nothing of.
namespace UnityEngine.SceneManagement { internal sealed class NamespaceAnchor { } }
namespace UnityEngine.SpecialEffects { internal sealed class NamespaceAnchor { } }
namespace UnityEngine.SpecialEffects.UI { internal sealed class NamespaceAnchor { } }
