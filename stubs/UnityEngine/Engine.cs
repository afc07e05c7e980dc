// Not Unity API: the stand-in engine's own frame driver, used by the player and the tests.
// It keeps the scene's objects, sends the engine's messages by reflection, runs coroutines and timed
// calls, and advances simulated time by a fixed step each frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal class TimedCall { public string method; public float at; public float repeat; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> s_mainThread = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]>();
        static readonly List<string> s_log = new List<string>();
        static string s_pendingScene;

        /// <summary>Builds a scene's objects when it is loaded (scenes are not files here).</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        /// <summary>The scenes in build order, for loading by index.</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>The prefabs Resources.Load finds by path, built by the host the first time they are asked for.</summary>
        public static readonly Dictionary<string, Func<GameObject>> ResourcePrefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> s_builtResourcePrefabs = new Dictionary<string, GameObject>();
        public static string SceneName { get; internal set; } = "";
        public static IList<string> Log { get { return s_log; } }
        public static bool Quiet { get; set; }

        /// <summary>Empties the scene and the engine's state; data go to the given folder.</summary>
        public static void Reset(string dataDir = null)
        {
            // As the app quitting: every object goes, with its OnDisable and OnDestroy.
            foreach (var go in s_objects.ToList()) DestroyNow(go, true);
            s_objects.Clear();
            s_toDestroy.Clear();
            Action a;
            while (s_mainThread.TryDequeue(out a)) { }
            SceneBuilders.Clear();
            BuildScenes.Clear();
            ResourcePrefabs.Clear();
            s_builtResourcePrefabs.Clear();
            s_log.Clear();
            s_pendingScene = null;
            GUI.s_pressed.Clear();
            SceneName = "";
            Time.Reset();
            Application.s_persistentDataPath = dataDir;
            PlayerPrefs.Reload();
            ResetHooks?.Invoke();
        }
        /// <summary>Called at the start of every frame (for the hosts' own timing).</summary>
        public static event Action OnFrame;
        /// <summary>Other stand-ins clear their own statics here.</summary>
        public static event Action ResetHooks;

        /// <summary>Runs an action on the main thread at the start of the next frame (thread-safe).</summary>
        public static void Post(Action action) { s_mainThread.Enqueue(action); }

        /// <summary>A call a scene or prefab holds on an event (the editor's persistent listener): kept by copies, pointed at the copy's object.</summary>
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.m_PersistentCalls.Add(new UnityEngine.Events.PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name });
        }

        /// <summary>A press of the IMGUI button with this label: it reports true once, in the next frame's OnGUI.</summary>
        public static void PressGUIButton(string label) { GUI.s_pressed.Add(label); }

        /// <summary>The app going to the background or coming back: OnApplicationPause on every active behaviour.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Behaviours().ToList()) if (b.isActiveAndEnabled) Message(b, "OnApplicationPause", paused, false);
        }

        /// <summary>The app asleep in the background for this long: real time passes, no frame runs.</summary>
        public static void Sleep(float seconds) { Time.s_asleep += seconds; }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Step(); }
        /// <summary>Runs frames until the condition holds; false when the frame limit came first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000, int realMillisPerFrame = 1)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
                if (s_pendingIO > 0) System.Threading.Thread.Sleep(realMillisPerFrame);
            }
            return condition();
        }
        internal static int s_pendingIO;
        /// <summary>Downloads and requests in flight.</summary>
        public static int PendingIO { get { return s_pendingIO; } }

        /// <summary>A prefab: an object kept out of the scene (no messages) that Instantiate copies.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.m_isAsset = true;
            return go;
        }

        /// <summary>One frame: main-thread work, Start, Update, coroutines, timed calls, LateUpdate, OnGUI, end of frame.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            if (OnFrame != null) Guard(OnFrame);
            Action a;
            int n = s_mainThread.Count;
            while (n-- > 0 && s_mainThread.TryDequeue(out a)) Guard(a);
            for (int guard = 0; guard < 100; guard++)
            {
                var toStart = Behaviours().Where(b => !b.m_started && b.isActiveAndEnabled).ToList();
                if (toStart.Count == 0) break;
                foreach (var b in toStart)
                    if (!b.m_started && b.isActiveAndEnabled) { b.m_started = true; CallMessage(b, "Start"); }
            }
            // FixedUpdate runs exactly once per frame, just before Update, whereas Unity runs it
            // zero or more times per frame to keep pace with its fixed timestep.
            foreach (var b in Behaviours().Where(b => b.m_started).ToList()) if (b.isActiveAndEnabled) CallMessage(b, "FixedUpdate");
            foreach (var b in Behaviours().Where(b => b.m_started).ToList()) if (b.isActiveAndEnabled) CallMessage(b, "Update");
            foreach (var b in Behaviours().ToList())
            {
                foreach (var c in b.m_coroutines.ToList())
                    if (!c.m_done && !(c.m_waitFor is WaitForEndOfFrame) && Ready(c)) Advance(c);
                foreach (var call in b.m_invokes.ToList())
                {
                    if (call.at > Time.time + 1e-5f || !b.m_invokes.Contains(call)) continue;
                    if (call.repeat > 0) call.at += call.repeat; else b.m_invokes.Remove(call);
                    if (!b.m_destroyed) CallMethod(b, call.method, null);
                }
            }
            foreach (var b in Behaviours().Where(b => b.m_started).ToList()) if (b.isActiveAndEnabled) CallMessage(b, "LateUpdate");
            GUI.s_drawing = true;
            // OnGUI runs once per frame here, whereas Unity calls it at least twice per frame
            // (layout and repaint) and again for each input event.
            foreach (var b in Behaviours().Where(b => b.m_started).ToList()) if (b.isActiveAndEnabled) CallMessage(b, "OnGUI");
            GUI.s_drawing = false;
            GUI.s_pressed.Clear();
            foreach (var b in Behaviours().ToList())
                foreach (var c in b.m_coroutines.ToList())
                    if (!c.m_done && c.m_waitFor is WaitForEndOfFrame) Advance(c);
            foreach (var d in s_toDestroy.Where(d => d.Value <= Time.time + 1e-5f).ToList())
            {
                s_toDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            if (s_pendingScene != null)
            {
                var scene = s_pendingScene;
                s_pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- objects ----
        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }
        internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null && !g.m_isAsset); }
        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Roots().SelectMany(r => Subtree(r.transform, true)).SelectMany(t => t.gameObject.m_components.OfType<MonoBehaviour>()).Where(b => !b.m_destroyed);
        }
        internal static IEnumerable<Transform> Subtree(Transform root, bool includeInactive)
        {
            if (root == null || (!includeInactive && !root.gameObject.activeInHierarchy)) yield break;
            yield return root;
            foreach (var c in root.m_children.ToList())
                foreach (var t in Subtree(c, includeInactive)) yield return t;
        }
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                return AllObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>()
                    .Concat(type == typeof(Object) ? FindAll(typeof(Component), includeInactive) : new Object[0]);
            return Roots().SelectMany(r => Subtree(r.transform, includeInactive))
                .SelectMany(t => t.gameObject.m_components)
                .Where(c => !c.m_destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour) || ((Behaviour)c).enabled));
        }

        internal static object Create(Type type)
        {
            if (type.IsAbstract) throw new ArgumentException("Cannot create an abstract class: " + type);
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctor = type.GetConstructor(flags, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            // No parameterless constructor: an uninitialised object whose engine part is still set up.
            var obj = RuntimeHelpers.GetUninitializedObject(type);
            var engineBase = type.BaseType;
            while (engineBase.Assembly != typeof(Engine).Assembly) engineBase = engineBase.BaseType;
            engineBase.GetConstructor(flags, null, Type.EmptyTypes, null).Invoke(obj, null);
            return obj;
        }

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && c.gameObject.activeInHierarchy)
            {
                mb.m_awoken = true;
                CallMessage(mb, "Awake");
                if (mb.isActiveAndEnabled) CallMessage(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            var root = go.transform;
            foreach (var b in root.GetComponentsInChildren<Behaviour>(true).ToList())
            {
                bool was = before.Contains(b), now = b.isActiveAndEnabled;
                var mb = b as MonoBehaviour;
                if (mb == null) continue;
                if (b.gameObject.activeInHierarchy && !mb.m_awoken) { mb.m_awoken = true; CallMessage(mb, "Awake"); now = b.isActiveAndEnabled; }
                if (!was && now) CallMessage(mb, "OnEnable");
                if (was && !now)
                {
                    CallMessage(mb, "OnDisable");
                    if (!b.gameObject.activeInHierarchy) mb.StopAllCoroutines();
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool was)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (!was && b.isActiveAndEnabled) CallMessage(mb, "OnEnable");
            if (was && !b.isActiveAndEnabled) CallMessage(mb, "OnDisable");
        }

        internal static void DestroyLater(Object obj, float t) { s_toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj) { DestroyNow(obj, true); }
        static void DestroyNow(Object obj, bool messages)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.m_children.ToList()) DestroyNow(child.gameObject, messages);
                foreach (var c in go.m_components.ToList().AsEnumerable().Reverse()) DestroyComponent(c, messages);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                go.m_destroyed = true;
                s_objects.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp is Transform) { DestroyNow(comp.gameObject, messages); return; }
            if (comp != null) { DestroyComponent(comp, messages); comp.gameObject.m_components.Remove(comp); return; }
            obj.m_destroyed = true;
        }
        static void DestroyComponent(Component c, bool messages)
        {
            if (c.m_destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (messages && mb.isActiveAndEnabled) CallMessage(mb, "OnDisable");
                if (messages && mb.m_awoken) CallMessage(mb, "OnDestroy");
                foreach (var co in mb.m_coroutines.ToList()) StopCoroutine(co);
                mb.m_invokes.Clear();
            }
            c.m_destroyed = true;
        }

        // ---- cloning ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // A shallow copy, so arrays, lists and other referenced objects stay shared with
                // the original, unlike Unity, which copies the serialized fields into the new
                // object.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                typeof(Object).GetField("m_destroyed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, false);
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(go, map);
            clone.name = go.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
            {
                clone.transform.m_parent = parent;
                parent.m_children.Add(clone.transform);
            }
            if (clone.activeInHierarchy)
                foreach (var mb in Subtree(clone.transform, false).SelectMany(t => t.gameObject.m_components.OfType<MonoBehaviour>()).ToList())
                {
                    if (mb.m_destroyed || mb.m_awoken || !mb.gameObject.activeInHierarchy) continue;
                    mb.m_awoken = true;
                    CallMessage(mb, "Awake");
                    if (mb.isActiveAndEnabled) CallMessage(mb, "OnEnable");
                }
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform);
            var srcRect = src.transform as RectTransform;
            if (srcRect != null) { var r = (RectTransform)dst.transform; r.anchorMin = srcRect.anchorMin; r.anchorMax = srcRect.anchorMax; r.pivot = srcRect.pivot; r.sizeDelta = srcRect.sizeDelta; }
            dst.transform.localPosition = src.transform.localPosition; dst.transform.localRotation = src.transform.localRotation; dst.transform.localScale = src.transform.localScale;
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag; dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.m_components.Skip(1).Where(c => !c.m_destroyed))
            {
                var copy = (Component)Create(c.GetType());
                copy.m_gameObject = dst;
                dst.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_parent = dst.transform;
                dst.transform.m_children.Add(cc.transform);
            }
            return dst;
        }

        /// <summary>
        /// Copies every instance field, private and non-serialized ones included, unlike Unity's
        /// Instantiate, which copies only serialized fields and leaves the rest at their defaults.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The engine's own read-only state (collections it fills at run time) is made anew by each copy.
                    if (f.IsInitOnly && t.Assembly == typeof(Engine).Assembly) continue;
                    if (f.Name == "m_gameObject" || f.Name == "m_parent" || f.Name == "m_awoken" || f.Name == "m_started") continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            var array = value as Array;
            if (array != null && array.Rank == 1)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            var type = value.GetType();
            // Serialized by value: each copy gets its own. An event keeps its persistent calls, no listener added at run time.
            if (value is UnityEngine.Events.UnityEventBase)
            {
                var e = (UnityEngine.Events.UnityEventBase)(map[value] = Activator.CreateInstance(type, true));
                e.m_PersistentCalls = (List<UnityEngine.Events.PersistentCall>)Remap(((UnityEngine.Events.UnityEventBase)value).m_PersistentCalls, map);
                return e;
            }
            if (type.IsClass && !(value is Object) && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = map[value] = Activator.CreateInstance(type, true);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            // Anything not mapped, not a one-dimensional array, event, serializable class or List
            // (a Dictionary, for example) is shared with the original rather than copied, unlike
            // Unity, where non-serialized values are not carried over.
            return value;
        }

        // ---- messages ----
        static MethodInfo[] Methods(Type type, string name)
        {
            var key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo[] found;
            if (!s_methods.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                s_methods[key] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls an engine message (Awake, Start, ...); a coroutine message is started as one.</summary>
        internal static void CallMessage(MonoBehaviour mb, string name, object arg = null) { Message(mb, name, arg, false); }

        internal static bool Message(MonoBehaviour mb, string name, object arg, bool sendMessage)
        {
            var methods = Methods(mb.GetType(), name).Where(x => Accepts(x, arg)).ToArray();
            if (methods.Length == 0) return false;
            var m = methods.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? methods[0];
            if (sendMessage && !mb.isActiveAndEnabled) return false;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(m.IsStatic ? null : mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                var routine = result as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static bool Accepts(MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            if (ps.Length == 0) return true;
            return arg == null || ps[0].ParameterType.IsInstanceOfType(arg);
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            var m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) { Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist."); return null; }
            try { return m.Invoke(mb, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_methodName = name };
            c.m_stack.Push(routine);
            owner.m_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.m_done = true;
            c.m_stack.Clear();
            if (c.m_owner != null) c.m_owner.m_coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            var w = c.m_waitFor;
            if (w == null) return true;
            // WaitForSecondsRealtime is timed on simulated Time.time like WaitForSeconds, unlike
            // Unity, which measures it in unscaled real time.
            if (w is WaitForSeconds || w is WaitForSecondsRealtime) return Time.time + 1e-5f >= c.m_resumeAt;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is IEngineAsync) return ((IEngineAsync)w).isDone;
            return true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_done && c.m_stack.Count > 0)
            {
                var top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(c);
                    return;
                }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator && !(cur is CustomYieldInstruction)) { c.m_stack.Push((IEnumerator)cur); continue; }
                c.m_waitFor = cur;
                if (cur is WaitForSeconds) c.m_resumeAt = Time.time + ((WaitForSeconds)cur).m_Seconds;
                if (cur is WaitForSecondsRealtime) c.m_resumeAt = Time.time + ((WaitForSecondsRealtime)cur).m_Seconds;
                if (Ready(c) && (cur is Coroutine || cur is IEngineAsync || cur is CustomYieldInstruction)) continue;
                return;
            }
            if (!c.m_done) StopCoroutine(c);
        }

        // ---- scenes ----
        internal static void LoadScene(string name) { s_pendingScene = name; }

        static void LoadSceneNow(string name)
        {
            foreach (var go in Roots().Where(g => !g.m_dontDestroy).ToList()) DestroyNow(go);
            SceneName = name;
            Debug.Log("[Engine] scene loaded: " + name);
            Action build;
            if (SceneBuilders.TryGetValue(name, out build)) Guard(build);
            int index = BuildScenes.IndexOf(name);
            foreach (var b in Behaviours().ToList()) if (b.isActiveAndEnabled) Message(b, "OnLevelWasLoaded", index, false);
        }

        internal static void Print(string line)
        {
            lock (s_log) s_log.Add(line);
            if (!Quiet) Console.WriteLine(line);
        }
    }
}
