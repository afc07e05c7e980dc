/*
 * Bridges a Unity app and its Android host through one persistent Gate object. Outbound, Gate
 * forwards calls through a Java object it creates in Awake, rebuilds when focus returns and
 * disposes on request. Inbound, native messages arrive as string methods on GateListener.
 * GateListener either turns them into Synapse commands for Transmitter.instance or routes pause,
 * resume, stop and recycle back into Gate, which echoes them to native and then broadcasts a
 * GateSC. GateManager creates Gate and UnityAudio at Start. MemoryManager relays low-memory
 * warnings as ReleaseMemorySC, and HardwareNavigationHandler raises an event when Escape is
 * pressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.Frameworks.V1;
using CYDAVIK.Core.V1.UnityAudio;
using CYDAVIK.Core.V1.Gate;
using global::Core.Localization.LinguaFranca.Runtime;

// Implements container, listener, and manager for the Gate system
// which passes messages from native code and consolidates interactions between
// native and Unity Monobehaviors

public class HardwareNavigationHandler : MonoBehaviour {
    public delegate void ButtonClicked();
    public event ButtonClicked BackButtonClicked;

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    // Amount of handling the message from the native gate handler will be done here.
    // This is kind of an experiment on handling back button from Unity. But the final
    // aim is to get the message back to gate which is aware of the persistent Unity.

    void Update() {
        // Polled once per frame, so each Escape press fires the event at most once. Unity reports
        // the Android back button as KeyCode.Escape. Nothing fires when no handler is subscribed.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && BackButtonClicked != null) {
            BackButtonClicked();
        }
    }
}


namespace CYDAVIK.Core.V1.Gate {
    // Container Object and receiver for all native messages to Unity
    public class Gate : MonoBehaviour {
        /// <summary>
        /// Create uses this as the name of the GameObject it builds to hold the Gate component.
        /// </summary>
        public const string CONTAINER_NAME = "GateContainer";
        /// <summary>
        /// Resolved once in Awake with SceneLoader.Find. Navigate with destinationInUnity and
        /// ConsumeNavigationParams both dereference it, so a SceneLoader must exist when Gate
        /// wakes.
        /// </summary>
        private SceneLoader m_sceneLoader;

        public GameObject m_sceneLoaderContainer;
        public GameObject m_gateListenerContainer;
        /// <summary>
        /// Filled in Awake with FindObjectOfType, so it stays null unless a GateListener is already
        /// in the scene at that moment.
        /// </summary>
        public GateListener m_gateListener;

        // The action stack allows all scenes to subscribe to a single ActionStack. Inherently
        // an Action Stack can be inherited from itself with same methods.
        public ActionStack actionStack;

        // For fast switching in the active scene
        private string m_basicsSubpageName = string.Empty;

        // Navigation Strings will be used when we send back navigation events back to native
        private string m_navigationDestination = string.Empty;

        /// <summary>
        /// Writing navigationPendingId logs the new value. The other pending fields are plain
        /// storage for callers to read back.
        /// </summary>
        private string m_navigationPendingId = string.Empty;
        private string m_navigationPendingJsonParams = string.Empty;

        /// <summary>
        /// pendingJsonParams is read by RequestApiPayload and sent as the request body, so callers
        /// set it before each request.
        /// </summary>
        private string m_pendingId = string.Empty;
        private string m_pendingJsonParams = string.Empty;
        private string m_doStopString = string.Empty;
        private Dictionary<string, string> m_pendingNavigationParameters = new Dictionary<string, string>();
        /// <summary>
        /// Filled by InitCookies in Start and exposed read-only through cookieMaps. The keys are
        /// fixed identifiers and the values are relative paths with query strings.
        /// </summary>
        private Dictionary<string, string> m_cookieMaps = new Dictionary<string, string>();
        /// <summary>
        /// The single handle to the native interface. Every bridge method below calls through it
        /// without a null check, so it must be live: created in Awake, dropped by ClearJavaObject,
        /// and recreated in OnApplicationFocus.
        /// </summary>
        private AndroidJavaObject m_javaObject;
        /// <summary>
        /// Static, so the value is shared by every Gate and does not depend on the Java object's
        /// lifetime.
        /// </summary>
        private static string m_loadLocalFile = string.Empty;

        public string basicsSubpageName {
            get { return m_basicsSubpageName; }
            set { m_basicsSubpageName = value; }
        }

        public string navigationPendingId {
            get { return m_navigationPendingId; }
            set { m_navigationPendingId = value; Debug.Log("===>Set Gate m_pendingId<=== " + m_navigationPendingId); }
        }

        public string navigationPendingJsonParams {
            get { return m_navigationPendingJsonParams; }
            set { m_navigationPendingJsonParams = value; }
        }

        public string pendingId {
            get { return m_pendingId; }
            set { m_pendingId = value; }
        }

        public string pendingJsonParams {
            get { return m_pendingJsonParams; }
            set { m_pendingJsonParams = value; }
        }

        public static string localFile {
            get { return m_loadLocalFile; }
            set { m_loadLocalFile = value; }
        }

        /// <summary>
        /// Write-only; callers replace the whole dictionary instead of adding entries.
        /// </summary>
        public Dictionary<string, string> pendingNavigationParameters {
            set { m_pendingNavigationParameters = value; }
        }

        public Dictionary<string, string> cookieMaps {
            get { return m_cookieMaps; }
        }

        /// <summary>
        /// Returns the existing Gate if FindObjectOfType finds one, so repeated calls reuse a
        /// single instance. Otherwise it builds a new GateContainer object, and adding the
        /// component runs its Awake.
        /// </summary>
        public static Gate Create() {
            Gate instance = Gate.Find();
            GameObject container = null;

            if (instance == null) {
                Debug.Log("Gate.Create: is creating a new instance, since none exist already.");
                container = new GameObject(CONTAINER_NAME);
                instance = container.AddComponent<Gate>();
            }
            else {
                Debug.Log("Gate.Create: Did not create new instance, because existing instance was found. Returning.");
            }
            return instance;
        }

        /// <summary>
        /// Disposes the native bridge and clears the reference, so OnApplicationFocus rebuilds it
        /// when focus returns.
        /// </summary>
        public void ClearJavaObject() {
            Debug.Log("Clearing Java Object");
            if (m_javaObject != null) {
                m_javaObject.Dispose();
                m_javaObject = null;
            } else {
                Debug.Log("... but there was no java object to clear");
            }
        }

        /// <summary>
        /// Searches only active loaded objects and returns null when there is no Gate. Every
        /// GateListener call that reaches Gate depends on this lookup succeeding.
        /// </summary>
        public static Gate Find() {
            return GameObject.FindObjectOfType(typeof (Gate)) as Gate;
        }

        /// <summary>
        /// Sets up the singletons Gate relies on before the bridge exists. Client and
        /// AnalyticsReporter are created first, then the ActionStack hook, then MemoryManager. Only
        /// after that does the object survive scene loads, look up its collaborators, and open the
        /// Java interface.
        /// </summary>
        void Awake() {
            if (Client.instance == null) {
                Client.Create();
            }
            if (AnalyticsReporter.instance == null) {
                AnalyticsReporter.Create();
            }

            actionStack = CYDAVIKMonoSingleton<ActionStack>.instance;
            // When the shared ActionStack empties, NavigateBack asks native to handle the back
            // step, because Unity has nothing left to pop.
            actionStack.OnActionStackIsEmpty += NavigateBack;

            if (MemoryManager.instance == null) {
                MemoryManager.Create();
            }
            DontDestroyOnLoad(gameObject);

            m_sceneLoader = SceneLoader.Find();
            m_gateListener = GameObject.FindObjectOfType(typeof(GateListener)) as GateListener;
            Debug.Log("Start was called on " + this.gameObject.name + " which will create a new AndroidJavaObject");
            // Constructing this Java object is what makes every bridge method usable. The same
            // class is rebuilt in OnApplicationFocus after ClearJavaObject.
            m_javaObject = new AndroidJavaObject("com.solretro.earlylearningacademy.unity.UnityInterface");
        }

        /// <summary>
        /// Hands back the SceneLoader's navigateParameters; Gate keeps no copy of its own.
        /// </summary>
        public Dictionary<string, string> ConsumeNavigationParams() {
            return m_sceneLoader.navigateParameters;
        }

        void Start() {
            InitCookies();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this must run only once per Gate and every
        /// key here must be distinct. Start guarantees the single call.
        /// </summary>
        void InitCookies() {
            m_cookieMaps.Add("en-tk-re-kind", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-re");
            m_cookieMaps.Add("en-tk-ma-kind", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-ma");
            m_cookieMaps.Add("en-tk-wo-kind", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-wo");
            m_cookieMaps.Add("en-tk-ar-kind", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-ar");
            m_cookieMaps.Add("en-tk-mu-pres", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-mu-pres");
            m_cookieMaps.Add("en-tk-li-pres", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-li-pres");
            m_cookieMaps.Add("en-tk-pu", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-pu");
            m_cookieMaps.Add("en-tk-ga", "/html5/abc/subject_pages?state=kindergarten&nodeid=en-tk-ga");

            m_cookieMaps.Add("en-fi-re-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-re");
            m_cookieMaps.Add("en-fi-ma-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-ma");
            m_cookieMaps.Add("en-fi-sc-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-sc");
            m_cookieMaps.Add("en-fi-so-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-so");
            m_cookieMaps.Add("en-fi-ar-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-ar-firs");
            m_cookieMaps.Add("en-fi-li-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-li-firs");
            m_cookieMaps.Add("en-fi-vi-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-vi-firs&icon=0");
            m_cookieMaps.Add("en-fi-ga-firs", "/html5/abc/subject_pages?state=first_grade&nodeid=en-fi-ga-firs");
        }

        void OnApplicationFocus(bool isFocused) {
            // Rebuilds the bridge only when focus is gained and the old handle was cleared. Losing
            // focus, or regaining it with a live handle, changes nothing.
            if (isFocused && m_javaObject == null) {
                m_javaObject = new AndroidJavaObject("com.solretro.earlylearningacademy.unity.UnityInterface");
            }
        }

        // Gatekeeper method
        public bool IsSubscribed() {
            // Gatekeeper check answered by native. Like every call below, it throws a
            // NullReferenceException if the handle has been cleared and focus has not returned
            // yet.
            return m_javaObject.Call<bool>("isSubscribed");
        }

        public void SetUserPreference(string key, string value, bool isSessionPreference) {
            m_javaObject.Call("setPreference", key, value, isSessionPreference);
        }

        public string GetUserPreference(string key) {
            return m_javaObject.Call<string>("getPreference", key);
        }

        public void SetCookie(String key, String value) {
            m_javaObject.Call("setCookie", key, value);
        }

        public string GetCookie(string key) {
            return m_javaObject.Call<String>("getCookie", key);
        }

        // Reads a value from the native code's resource bundle
        public string GetResource(string collection, string key) {
            return m_javaObject.Call<string>("getResource", collection, key);
        }

        public string GetActiveUserId() {
            return m_javaObject.Call<string>("getActiveUserId");
        }

        // Message to the native gate handler to status the loading indicator.
        public void ToggleProgressIndicator(bool flag) {
            m_javaObject.Call("toggleProgressIndicator", flag);
        }

        // It just sends a API request to the native code. The gate listener returns a message back
        // to us when it gets back.
        public void RequestApiPayload(string requestId, string endpoint) {
            // requestId lets the reply be matched later: native answers by sending a JSON package
            // to GateListener.ReceiveApiPayload, which passes it to Client.
            m_javaObject.Call("requestApiPayload", requestId, endpoint, pendingJsonParams);
        }

        public void TrackPageView(string pageName) {
            m_javaObject.Call("trackPageView", pageName);
        }

        public void TrackPageAction(string actionName, string contextKey, string contextValue) {
            m_javaObject.Call("trackPageAction", actionName, contextKey, contextValue);
        }

        public void TrackEvent(string parameters) {
            m_javaObject.Call("trackEvent", parameters);
        }

        public void AddSound(string uniqueId, string url, string type, bool autostart, bool looping) {
            Debug.Log("adding sound: " + uniqueId + " | ulr: " + url + " | type: " + type + " | autostart: " + autostart + " | looping: " + looping);
            m_javaObject.Call("addSound", uniqueId, url, type, autostart, looping);
        }

        public void PlaySound(string uniqueId)
        {
            m_javaObject.Call("playSound", uniqueId);
        }

        public void PauseSound(string uniqueId)
        {
            m_javaObject.Call("pauseSound", uniqueId);
        }

        public void StopSound(string uniqueId)
        {
            m_javaObject.Call("stopSound", uniqueId);
        }

        public float GetDuration(string uniqueId)
        {
            return m_javaObject.Call<float>("getDuration", uniqueId);
        }

        public float GetPosition(string uniqueId)
        {
            return m_javaObject.Call<float>("getPosition", uniqueId);
        }

        public void SetPosition(string uniqueId, float position)
        {
            m_javaObject.Call("setPosition", uniqueId, position);
        }



        // Plays the sound file via the native audio player
        public void PlayNewSound(string url, bool looping, string type) 
        {
            // Always registers under the fixed id "1" with autostart on. Each new sound reuses
            // that id, and PlaySound, StopSound and the position calls reach it with "1".
            AddSound("1", url, type, true, looping);
        }

        /// <summary>
        /// Native destinations go through CompleteNavigation; Unity destinations load a scene
        /// directly with null parameters and never touch the bridge.
        /// </summary>
        public void Navigate(string destination, bool destinationInUnity = false) {
            if (!destinationInUnity) {
                m_navigationDestination = destination;
                CompleteNavigation();
            } else {
                m_sceneLoader.LoadScene(destination, null, null);
            }
        }

        public void NavigateScene(string scene) {
            m_javaObject.Call("navigateScene", scene);
        }

        void NavigateBack() {
            // Only triggered by the ActionStack empty event hooked in Awake, which is why the
            // method can stay private.
            m_javaObject.Call("navigateBack");
        }

        void CompleteNavigation() {
            // A null or empty destination sends nothing. After one send the field is nulled, so
            // calling again without a new destination is a no-op.
            if (String.IsNullOrEmpty(m_navigationDestination)) {
                return;
            }
            m_javaObject.Call("navigate", m_navigationDestination);
            m_navigationDestination = null;
        }

        public void DidPause(string arg) {
            // Persistent objects are hidden, and the PAUSE command below is sent, only when a
            // Transmitter exists.
            if (Transmitter.instance != null) {
                // Hiding persistent objects is sent before native is told about the pause and
                // before PAUSE is broadcast, so listeners already see the objects hidden when they
                // get the event.
                Transmitter.instance.ReceiveCommand(new HidePersistentObjectsSC());
            }
            m_javaObject.Call("pause", arg);
            var command = new GateSC(GateSC.GateEventType.PAUSE, arg);
            if (Transmitter.instance != null) {
                Transmitter.instance.ReceiveCommand(command);
            }
        }

        public void DidResume(string arg) {
            Debug.Log("Received resume from native");
            m_javaObject.Call("resume", arg);
            var command = new GateSC(GateSC.GateEventType.RESUME, arg);
            // Unlike DidPause, this and the stop and recycle handlers dereference
            // Transmitter.instance directly, so a Transmitter must exist when native sends them.
            Transmitter.instance.ReceiveCommand(command);
        }

        public void DidStop(string arg) {
            // An empty argument ignores the stop completely: neither native nor the Transmitter
            // hears about it.
            if (arg != string.Empty) {
                m_javaObject.Call("stop", arg);
                var command = new GateSC(GateSC.GateEventType.STOP, arg);
                Transmitter.instance.ReceiveCommand(command);
            }
        }

        public void DidRecycle(string arg) {
            m_javaObject.Call("recycle", arg);
            var command = new GateSC(GateSC.GateEventType.RECYCLE, arg);
            Transmitter.instance.ReceiveCommand(command);
        }
    }

    /// <summary>
    /// Shape of an API reply from native, for example {"requestId": "...", "message": {...}}. The
    /// requestId pairs the reply with the RequestApiPayload call that asked for it.
    /// </summary>
    [Serializable]
    public class GatePackage<T, U> where T : ApiResponse<U> {
        
        [Newtonsoft.Json.JsonProperty("requestId")]
        public string m_requestId;
        
        [Newtonsoft.Json.JsonProperty("message")]
        public T m_response; // {error, code, data...}
       
    }


    // GateListener receives native messages which will then be processed (passed down to other objects.)
    public class GateListener : MonoBehaviour {
        void Awake() {}

        /// <summary>
        /// Survives scene loads from Start onward, so native messages addressed to this object keep
        /// arriving after the first scene change.
        /// </summary>
        void Start() {
            DontDestroyOnLoad(gameObject);
        }

        public void ClearJavaObject () {
            Gate.Find().ClearJavaObject ();
        }

        /// <summary>
        /// Forwards the raw JSON unparsed; Client.instance does the decoding and must exist, which
        /// Gate.Awake ensures.
        /// </summary>
        public void ReceiveApiPayload(string gatePackage) {
            Client.instance.ClientReceiveApiPayload(gatePackage);
        }

        // Just to test the connection of with native object.
        public void ReceiveString(string s) {
            Debug.LogWarning("Received input text " + s);
        }



        // Some message from the native bring can be handled here
        public void Navigate(string levelUrl) {
            Debug.LogWarning("GateListener got event for LoadScene...");
            SceneLoader sceneLoader = SceneLoader.Find();
            // Bails out with an error when no SceneLoader exists, although the scene load itself
            // goes through a LoadSceneSC sent to the Transmitter.
            if (sceneLoader == null) {
                Debug.LogError("Scene loader was not found in the current scene.");
                return;
            }

            Transmitter.instance.ReceiveCommand(new LoadSceneSC(levelUrl, null));
        }

        public void NavigateWithParameters(string parameters) {
            // Parameters arrive as JSON for a whole LoadSceneSC. A null result is logged and is
            // still forwarded to the Transmitter.
            LoadSceneSC command = Newtonsoft.Json.JsonConvert.DeserializeObject<LoadSceneSC>(parameters);
            if (command == null) {
                Debug.Log ("DeserializeObject(parameters) to LoadSceneSC returned null");
            }
            Transmitter.instance.ReceiveCommand(command);
        }

        /// <summary>
        /// Passes the JSON to the Transmitter unparsed, to be decoded into a command there.
        /// </summary>
        public void ReceiveCommand(string commandInJson) {
            Transmitter.instance.ReceiveCommandString(commandInJson);
        }

        public void NotifySoundReady(string uniqueId) {
            // Sound-ready and sound-complete notices are dropped when no AudioPlayerController is
            // present.
            if (AudioPlayerController.Find()) {
               AudioPlayerController.Find().ExecuteSoundEvent(uniqueId);
            }
        }

        public void AppInit(string goTo) {
            AppInitSC command = new AppInitSC(goTo);
            Transmitter.instance.ReceiveCommand(command);
        }

        public void NotifySoundComplete(string uniqueID) {
            var soundController = AudioPlayerController.Find();
            if (soundController) {
                soundController.ExecuteSoundCompleteEvent(uniqueID);
            }
        }

        public void NotifySettingsSaved() {
            var command = new CYDAVIK.Core.Synapse.V1.SettingsSavedSC();
            Transmitter.instance.ReceiveCommand(command);
        }

        public void RefreshUI() {
            Canvas.ForceUpdateCanvases();
        }

        public void SetUserLanguage(string language) {
            Language mappedLanguage;
            // Only the native codes in NativeToLanguage are accepted ("en", "zhs", "zht"). Any
            // other string logs an error and leaves the current language unchanged.
            if (NativeToLanguage.mapping.TryGetValue(language, out mappedLanguage)) {
                TranslationManager.instance.SelectLanguage(mappedLanguage);
            }
            else {
                Debug.LogError("Unable to parse language string " + language + " into the Language enum");
            }
        }

        public void Pause(string arg) {
            Gate gate = Gate.Find();
            gate.DidPause(arg);
        }

        public void Resume(string arg) {
            // Resume is deferred through a coroutine, while Pause, Stop and Recycle reach Gate at
            // once.
            StartCoroutine (DoResume(arg));
        }

        IEnumerator DoResume (string arg) {
            // Waits 0.05 seconds before handling the resume, then looks Gate up afresh. Gate must
            // still exist after the wait.
            yield return new WaitForSeconds(0.05f);
            Gate gate = Gate.Find();
            gate.DidResume(arg);
        }

        public void Stop(string arg) {
            Gate gate = Gate.Find();
            gate.DidStop(arg);
        }

        public void Recycle(string arg) {
            Gate gate = Gate.Find();
            gate.DidRecycle(arg);
        }

        public void HandleBackEvent() {
            // Native back presses become a command, so Unity-side handlers decide what going back
            // means.
            var command = new NativeBackButtonPressedSC();
            Transmitter.instance.ReceiveCommand(command);
        }
    }

    // Creates the container for the gate and add it to the Awake stream.
    public class GateManager : MonoBehaviour {
        /// <summary>
        /// Runs at Start, after every Awake in the scene, so Gate.Awake can already find the
        /// SceneLoader and GateListener that are present.
        /// </summary>
        void Start() {
            Gate.Create();
            UnityAudio.UnityAudio.Create();
        }
    }

    // Handles Receiving Memory warnings from the system and responding to them
    public class MemoryManager : MonoBehaviour {
        public delegate void MemoryOverload();
        public event MemoryOverload onMemoryOverload;

        private const string CONTAINER_NAME = "MemoryManager";

        /// <summary>
        /// Assigned only when Create builds a new container. A MemoryManager placed in a scene by
        /// hand is found by name but never stored here.
        /// </summary>
        public static MemoryManager instance { get; private set; }
        void Awake() {
            DontDestroyOnLoad(gameObject);
        }

        public static MemoryManager Find() {
            // Looks the manager up by GameObject name instead of by type, so a MemoryManager on a
            // differently named object is not found.
            GameObject container = GameObject.Find(CONTAINER_NAME);
            MemoryManager instance = null;
            if (container != null) {
                instance = container.GetComponent<MemoryManager>();
            }
            else {
                Debug.Log("No existing instance of MemoryManager was found");
            }
            return instance;
        }

        public static MemoryManager Create() {
            MemoryManager existing = MemoryManager.Find();
            GameObject container = null;

            if (existing == null) {
                Debug.Log("MemoryManager.Create: is creating a new instance, since none exist already.");
                container = new GameObject(CONTAINER_NAME);
                instance = container.AddComponent<MemoryManager>();
            }
            else {
                Debug.Log("MemoryManager.Create: Did not create new instance, because existing instance was found. Returning.");
            }
            // When an instance already existed, this returns the static property, which holds a
            // value only if an earlier Create built that instance.
            return instance;
        }

        public void ReceivedMemoryWarning(string message) {
            Debug.Log(string.Format("Memory Manager RECEIVED LOW MEMORY WARNING: {0}", message));
            // Each warning becomes one ReleaseMemorySC broadcast through the Transmitter, which
            // must exist.
            Transmitter.instance.ReceiveCommand(new ReleaseMemorySC());
        }
    }

    /// <summary>
    /// Carries no data; receiving the command is the whole signal to free memory.
    /// </summary>
    public class ReleaseMemorySC : SynapseCommand { }
}
