/*
 * Builds a classroom scene from downloaded asset bundles and plays its localized audio. When
 * enabled, it asks the web service for the paths of five bundles and for two groups of audio
 * paths. If a request's reply can't be used, the code falls back to a JSON text asset in
 * Resources. Once bundle paths arrive, it starts loading the shared assets bundle and requests
 * classroom info; that handler waits until the audio paths are prepared, then picks the classroom
 * type, teacher and level and loads the matching grade bundle. The room is first built when both
 * the shared bundle and the grade bundle are present; later bundle completions, the static Toggle
 * and saved settings rebuild or update it. The built room, its toggle button and the audio path
 * tables are static, so they outlive any one instance.
 */
using System.Collections;
using System.Collections.Generic;

using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.WebServices;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.Synapse.V1;

using Newtonsoft.Json;
using UnityEngine;
using UI = UnityEngine.UI;
using UnityObject = UnityEngine.Object;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Also listens for SettingsSavedSC through HandleSC, which reruns the same sequence that
    /// OnEnable starts.
    /// </summary>
    public class ClassroomControl : UnityEngine.MonoBehaviour, ISynapseListener<SettingsSavedSC>
    {        
        /// <summary>
        /// Awake renames the game object to this, and Find's warning reports it by this name.
        /// </summary>
        private const string CONTAINER_NAME = "ClassroomControl";

        /// <summary>
        /// Endpoint names passed to Client.ApiRequest; the bundle and audio requests also stage
        /// theirs as the gate's pending id, but the classroom info request stages nothing on the
        /// gate.
        /// </summary>
        private const string CLASSROOM_INFO_ENDPOINT = "user_get_classroom_info";
        private const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";
        private const string REQUEST_API_AUDIO_ASSET_INFO = "unity_get_assets";

        /// <summary>
        /// Every bundle requested in GetBundlePath uses this single variant.
        /// </summary>
        private const string BUNDLE_VARIANT = "V4_1_4";
        /// <summary>
        /// These keys index both m_bundlePaths and m_bundleInfo of the bundle path payload; the
        /// payload must hold each key that is looked up, since a Dictionary indexer throws on a
        /// missing key.
        /// </summary>
        private const string CLASSROOM_ASSETS_BUNDLE_KEY = "Classroom_Assets";
        private const string CLASSROOM_K_BUNDLE_KEY = "Classroom_Kinder";
        private const string CLASSROOM_1ST_GRADE_BUNDLE_KEY = "Classroom_FirstGrade";
        private const string CLASSROOM_INTA_BUNDLE_KEY = "ClassroomINT_A_UI";
        private const string CLASSROOM_INTB_BUNDLE_KEY = "ClassroomINT_B_UI";

        /// <summary>
        /// File names under which BundleLoadTool holds loaded packages; isClassroomBundleLoaded
        /// checks these, while requests and payload lookups use the keys above.
        /// </summary>
        private const string CLASSROOM_ASSETS_BUNDLE_NAME = "Classroom_Assets.unity3d";
        private const string CLASSROOM_K_BUNDLE_NAME = "Classroom_Kinder.unity3d";
        private const string CLASSROOM_1ST_GRADE_BUNDLE_NAME = "Classroom_FirstGrade.unity3d";
        private const string CLASSROOM_INTA_BUNDLE_NAME = "ClassroomINT_A_UI.unity3d";
        private const string CLASSROOM_INTB_BUNDLE_NAME = "ClassroomINT_B_UI.unity3d";
        
        /// <summary>
        /// The US market uses the English group for both audio tables; other markets put the
        /// Simplified Chinese group in table A and the English group in table B.
        /// </summary>
        private const string AUDIO_GROUP_KEY_EN = "Classroom_Audio_en";
        private const string AUDIO_GROUP_KEY_CN_CN = "Classroom_Audio_cn_zhs";
        private const string AUDIO_GROUP_KEY_CN_EN = "Classroom_Audio_cn_en";


        /// <summary>
        /// Resources text assets read when the audio assets reply can't be used: the first for the
        /// US market, the _Int one otherwise.
        /// </summary>
        private const string CLASSROOM_ASSETS_FILE = "ClassroomAssets";
        private const string CLASSROOM_ASSETS_INT_FILE = "ClassroomAssets_Int";

        /// <summary>
        /// Resources text asset read when the bundle path reply can't be parsed, is unsuccessful or
        /// carries no payload.
        /// </summary>
        private const string LOCAL_CLASSROOM_BUNDLES = "ClassroomBundlesAndroid";

        /// <summary>
        /// With a limit of 1, the first failure raises the counter to 1, and 1 &lt; 1 is false, so
        /// no remote retry happens and the local JSON is read at once.
        /// </summary>
        private const int MAX_CLASSROOMAUDIO_FAILURES = 1;
        private const int MAX_CLASSROOMINFO_FAILURES = 1;

        /// <summary>
        /// Assigned to the toggle's ClassroomItem: the first when the toggle is created, and after
        /// a US rebuild the first for PRE_K and the second otherwise.
        /// </summary>
        public static readonly string TOGGLE_KINDER_ANALYTICS_ID = "native classroom main:first grade classroom:change classroom";
        public static readonly string TOGGLE_1STGRADE_ANALYTICS_ID = "native classroom main:kindergarten classroom:change classroom";

        /// <summary>
        /// TOGGLE_NAME is the toggle prefab's asset name in the shared assets bundle;
        /// CLASSROOM_INFO names the Resources text asset read when classroom info fails.
        /// </summary>
        private static readonly string TOGGLE_NAME      = "ClassroomToggle";
        private static readonly string CLASSROOM_INFO   = "ClassroomInfo";
        private static readonly string BUNDLE_PATH_INFO = "MultiBundlePathInfo";

        /// <summary>
        /// Static, so the room, its toggle and the current level and teacher survive this instance;
        /// the static Toggle and PlaceToggle work on these fields directly.
        /// </summary>
        private static Classroom m_classroom = null;
        private static GameObject m_toggle = null;
        private static RectTransform m_toggleRectTransform = null;
        /// <summary>
        /// Level string handed to Classroom.Create and SetLevel; it stays "00" until classroom info
        /// sets it.
        /// </summary>
        private static string m_classroomLevel  = "00";
        private static string m_teacherName     = string.Empty;

        /// <summary>
        /// Type taken from classroom info or flipped by Toggle; the m_saved fields hold the values
        /// of the last build or update, and UpdateClassroom compares against them.
        /// </summary>
        private Classroom.Type m_classroomType;
        private Classroom.Type m_savedClassroomType = Classroom.Type.PRE_K;
        /// <summary>
        /// The starting "-1" differs from "TT" and from the two-digit strings that
        /// DetermineClassLevel returns for levels 1 to 99.
        /// </summary>
        private string m_savedTeacherName = "-1";
        private string m_savedClassroomLevel = "-1";

        private MarketLocation m_classroomLocation;

        /// <summary>
        /// Keyed by audio id, each value is a path relative to the CDN root; entries are
        /// overwritten per key and the tables are never cleared here, so ids from earlier payloads
        /// remain.
        /// </summary>
        private static Dictionary<string, string> m_audioPathsA = new Dictionary<string, string>();
        private static Dictionary<string, string> m_audioPathsB = new Dictionary<string, string>();

        /// <summary>
        /// Overwritten in Awake by MarketAndLanguage.Initialize; when it is not en_US,
        /// CreateClassroom selects it in TranslationManager.
        /// </summary>
        [UnityEngine.SerializeField] private Language m_language = Language.en_US;

        public MarketLocation ClassroomLocation { get { return m_classroomLocation; } }
        static public Classroom ClassroomInstance { get { return m_classroom; } }

        /// <summary>
        /// Last type derived from the US level band; DetermineClassType compares the newly derived
        /// type against it to decide whether the saved type may be reused.
        /// </summary>
        private Classroom.Type m_defaultClassroomType;
        private Classroom.Type m_currentClassroomType;

        /// <summary>
        /// Maps a full audio URL to the unique id of the first Sound made for it, so repeat plays
        /// of that URL reuse the same id.
        /// </summary>
        private Dictionary<string, string> m_audioUniqueIds = new Dictionary<string, string>();

        /// <summary>
        /// Kept after bundle paths arrive, because the later grade bundle loads in
        /// DoClassroomRequestComplete and CheckClassroomBundle look up their paths and info in it.
        /// </summary>
        private ApiResponse<MultiBundlePathPayload> m_multiBundlePayloadResponse   = null;
        private AssetPathPayload                    m_assetPathPayload              = null;

        /// <summary>
        /// Cleared on the first OnDisable; until then UpdateClassroom sends no analytics event.
        /// </summary>
        private bool        m_firstTimeEnabled  = true;
        /// <summary>
        /// Set once the audio assets reply has been handled; DoClassroomRequestComplete waits on
        /// this flag, so classroom info is never processed before the audio tables are filled.
        /// </summary>
        private bool        m_isGetAssetsDone   = false;

        /// <summary>
        /// Filled by InitializeClassTypeDependentMembers for the current type and read when the
        /// grade bundle is loaded.
        /// </summary>
        private string      m_classroomTypeBundleKey    = null;
        private string      m_classroomTypeBundleName   = null;
        /// <summary>
        /// Completion handler for the current type's grade bundle; it is one of the four per-type
        /// handlers and is also checked by the shared bundle's completion.
        /// </summary>
        private System.Action m_onClassroomBundleComplete = null;

        [UnityEngine.SerializeField]
        private AudioPlayerController   m_audioPlayer;

        private string                  m_audioGroupKeyA;
        private string                  m_audioGroupKeyB;

        /// <summary>
        /// Greeting audio id from classroom info, passed to Classroom.Create; it is empty when the
        /// server sends none.
        /// </summary>
        private string                  m_teacherVOAudioId;

        private UnityEngine.Camera      m_camera;
        private int                     m_audioUniqueIdIncrementer = 0;
            
        // Only used for translation
        public bool                         IsTranslated = false;
        public System.Action<bool>          OnToggleTranslation = delegate(bool a) {};

        // for the local load path
        private int m_classroomAudioFailures = 0;
        private int m_classroomInfoFailures = 0;

        /// <summary>
        /// Set in Awake; the static Toggle and UpdateClassroom go through it, so they act on the
        /// last ClassroomControl to wake.
        /// </summary>
        public static ClassroomControl instance { get; private set; }

        public Camera cam
        {
            get
            {
                // Searches this object and its children for a Camera on first use and caches it;
                // Unity's overloaded null check also repeats the search after that camera is
                // destroyed.
                if (m_camera == null)
                {
                    m_camera = GetComponentInChildren<Camera>();
                }
                return m_camera;
            }
        }

        public static ClassroomControl Find()
        {
            // FindObjectOfType returns an active instance or null; a null result is still
            // returned, after the warning.
            ClassroomControl foundClassroom = FindObjectOfType<ClassroomControl>();

            if (foundClassroom == null)
            {
                UnityEngine.Debug.LogWarning("Classroom control container (the game object) with name " + CONTAINER_NAME + " was not found!");
            }
            return foundClassroom;
        }

        void Awake()
        {
            // Set before anything else so the static members can reach this object from the first
            // frame.
            instance = this;
            gameObject.name = CONTAINER_NAME;   // backwards compatibility

            // Fills both the market location and the language through out parameters, replacing
            // the serialized language value.
            MarketAndLanguage.Initialize(out m_classroomLocation, out m_language);

            // Keeps IsTranslated in step with the selected language; OnDestroy removes this
            // subscription.
            TranslationManager.instance.m_observerDelegates += ToggleTranslation;
        }

        /// <summary>
        /// Resolves an audio id to a full CDN URL the same way PlaySound does; it returns null for
        /// an empty id, an id starting with '/', or an id missing from the selected table.
        /// </summary>
        string GetAudioPath(string audioId, bool forceEnglish = false )
        {
            if (string.IsNullOrEmpty(audioId)) { return null; }               // if it is null or empty then return null
            if (audioId[0] == '/') { return null; }                           // Clipboard looks for any 'path' format, so we change the format to the old path format so it doesnt recognise it

            string path = GetAudioAsset( audioId, forceEnglish );

            if ( path != null )
            {
                path = Client.instance.cdnContentRootUrl + path;
                UnityEngine.Debug.Log( path );
            }

            return path;
        }

        /// <summary>
        /// Returns true once the sound is queued on the audio player, not when it plays; playback
        /// starts later, in OnSoundReady.
        /// </summary>
        public bool PlaySound(string audioId, SoundType soundType = SoundType.CONTENT, bool forceEnglish = false)
        {
            if (string.IsNullOrEmpty(audioId)) {
                UnityEngine.Debug.LogWarning("audioId passed is empty string");
                return false;
            }
            if (audioId[0] == '/') { return false; }                           // Clipboard looks for any 'path' format, so we change the format to the old path format so it doesnt recognise it


            var path = GetAudioAsset( audioId, forceEnglish );
            if (path != null)
            {
                path = Client.instance.cdnContentRootUrl + path;


                // The player is looked up again on every call, which replaces the serialized
                // reference, and a new one is created when none exists.
                m_audioPlayer = AudioPlayerController.Find();
                if (m_audioPlayer == null)
                {
                    m_audioPlayer = AudioPlayerController.Create();
                }

                var uid = "";
                Sound audio;
                // For a URL played before, the cached unique id is given to the new Sound so the
                // player sees the same id; for a new URL, the Sound makes its own id, which is
                // then cached.
                if ( m_audioUniqueIds.TryGetValue( path, out uid ) )
                {
                    audio = new Sound(OnSoundReady, uid, path, soundType.ToString());
                }
                else
                {
                    audio = new Sound(OnSoundReady, path, soundType.ToString());
                    m_audioUniqueIds.Add( path, audio.uniqueId );
                    UnityEngine.Debug.Log(audio.uniqueId);
                }

                m_audioPlayer.AddAudio( audio );

                return true;
            }
            UnityEngine.Debug.LogWarning("The request audio ID did not exist in the paths collection");
            return false;
        }

        /// <summary>
        /// Sound's ready callback; it plays the reported id on the player found by the latest
        /// PlaySound.
        /// </summary>
        private void OnSoundReady(string id)
        {
            UnityEngine.Debug.Log("OnSoundReady" + id);
            m_audioPlayer.PlayAudio( id );
        }

        /// <summary>
        /// Chooses the grade bundle key, file name and completion handler for a type; any other
        /// type only logs and leaves all three unchanged.
        /// </summary>
        private void InitializeClassTypeDependentMembers(Classroom.Type type)
        {
            switch (type)
            {
                case Classroom.Type.FIRST_GRADE:
                    m_classroomTypeBundleKey = CLASSROOM_1ST_GRADE_BUNDLE_KEY;
                    m_classroomTypeBundleName = CLASSROOM_1ST_GRADE_BUNDLE_NAME;
                    m_onClassroomBundleComplete = OnFirstGradeClassroomBundleComplete;
                    break;

                case Classroom.Type.PRE_K:
                    m_classroomTypeBundleKey = CLASSROOM_K_BUNDLE_KEY;
                    m_classroomTypeBundleName = CLASSROOM_K_BUNDLE_NAME;
                    m_onClassroomBundleComplete = OnKinderClassroomBundleComplete;
                    break;
				case Classroom.Type.INT_A:
					m_classroomTypeBundleKey = CLASSROOM_INTA_BUNDLE_KEY;
					m_classroomTypeBundleName = CLASSROOM_INTA_BUNDLE_NAME;
					m_onClassroomBundleComplete = OnClassroomIntABundleComplete;
					break;
				case Classroom.Type.INT_B:
					m_classroomTypeBundleKey = CLASSROOM_INTB_BUNDLE_KEY;
					m_classroomTypeBundleName = CLASSROOM_INTB_BUNDLE_NAME;
					m_onClassroomBundleComplete = OnClassroomIntBBundleComplete;
					break;
            default:
                    UnityEngine.Debug.Log("[ClassroomControl]Classroom Type: " + type + " is not supported!");
                    break;
            }
        }

        private void OnEnable()
        {
            try
            {
                // The bundle path request goes first; it creates the gate when none exists, and
                // RequestAssetsInfo then uses that gate. An exception here returns before the
                // audio keys are set or the audio request is made.
                GetBundlePath();
            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogWarning("Crassroom bug with bundles");
                return;
            }
            

            // The group keys must be set before RequestAssetsInfo builds its parameters from them.
            if (m_classroomLocation == MarketLocation.US)
            {
                m_audioGroupKeyA = AUDIO_GROUP_KEY_EN;
                m_audioGroupKeyB = AUDIO_GROUP_KEY_EN;
            }
            else
            {
                m_audioGroupKeyA = AUDIO_GROUP_KEY_CN_CN;
                m_audioGroupKeyB = AUDIO_GROUP_KEY_CN_EN;
            }

            RequestAssetsInfo();
        }

        /// <summary>
        /// False after the first OnDisable, which UpdateClassroom uses to decide whether to track
        /// analytics.
        /// </summary>
        public bool firstTimeEnabled
        {
            get{ return this.m_firstTimeEnabled; }
        }

        private void OnDisable()
        {
            // From the first disable onward, updates made while the object is active send
            // analytics.
            m_firstTimeEnabled = false;
        }

        //Respond on settings save to update classroom
        public void HandleSC(SettingsSavedSC command)
        {
            // Reruns the whole enable sequence, asking again for bundle paths, audio paths and
            // classroom info; an inactive object gets the same sequence from Unity when it is next
            // enabled.
            if (this.gameObject.activeInHierarchy)
            {
                OnEnable();
            }
        }

        private void RequestAssetsInfo()
        {
            CYDAVIK.Core.V1.Gate.Gate.Find().pendingId = REQUEST_API_AUDIO_ASSET_INFO;
            // The parameters form one array holding both group keys; for the US market this gives
            // [["Classroom_Audio_en","Classroom_Audio_en"]].
            CYDAVIK.Core.V1.Gate.Gate.Find().pendingJsonParams = string.Format("[[\"{0}\",\"{1}\"]]", m_audioGroupKeyA, m_audioGroupKeyB );

            // Keyed by its own id, as the bundle request is: the classroom stays in the persistent
            // container, and a request keyed by the endpoint would take the open scene's reply.
            Client.instance.ApiRequest(REQUEST_API_AUDIO_ASSET_INFO, OnRequestCompleteAudioAssetInfo, "classroom_assets", MAX_CLASSROOMAUDIO_FAILURES);
         }

        /// <summary>
        /// Loads the market's local asset file and passes it through the same handler as the web
        /// reply.
        /// </summary>
        private void RequestLocalAssetsInfo()
        {
            UnityEngine.Debug.LogWarning("Api GetAssets failed too many times. Requesting local JSON");

            UnityEngine.TextAsset textAsset = null;

            if (m_classroomLocation == MarketLocation.US)
            {
                textAsset = UnityEngine.Resources.Load(CLASSROOM_ASSETS_FILE, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
            }
            else
            {
                textAsset = UnityEngine.Resources.Load(CLASSROOM_ASSETS_INT_FILE, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
            }
            
            
            if (textAsset == null)
            {
                UnityEngine.Debug.LogError("Cannot locate local Asset Info data. Aborting process");
                return;
            }

            // The local text goes through the same handler as the web reply, so it must use the
            // same gate package JSON form.
            string serializedPayload = textAsset.ToString();

            OnRequestCompleteAudioAssetInfo(serializedPayload);
        }

        /// <summary>
        /// Called when the audio reply has no usable asset table; with the limit of 1, the local
        /// file is read on the first call.
        /// </summary>
        void ClassroomAudioFailure()
        {
            ++m_classroomAudioFailures;

            if (m_classroomAudioFailures < MAX_CLASSROOMAUDIO_FAILURES)
            {
                RequestAssetsInfo();
            }
            else
            {
                RequestLocalAssetsInfo();
            }

        }
        

        /// <summary>
        /// Parses the URL-unescaped reply. m_assetPathPayload is only replaced when a response is
        /// present, so otherwise it keeps the previous payload.
        /// </summary>
        void OnRequestCompleteAudioAssetInfo(string jsonPayload)
        {
            UnityEngine.Debug.Log(jsonPayload);

            GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload> package = JsonConvert.DeserializeObject<GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload>>(UnityEngine.WWW.UnEscapeURL(jsonPayload));
            if (package != null && package.m_response != null)
            {
                m_assetPathPayload = package.m_response.m_payload;
            }

            // A missing payload or asset table starts the failure path first; afterwards
            // PrepareAudioPaths still runs on whatever payload is held, and m_isGetAssetsDone is
            // set either way.
            if (m_assetPathPayload == null || m_assetPathPayload.assetInfo == null)
            {
                ClassroomAudioFailure();
            }
            
            PrepareAudioPaths(m_assetPathPayload);
            m_isGetAssetsDone = true;

        }

        /// <summary>
        /// Requests paths for all five bundles whatever the market; the serialized parameter is an
        /// array whose single element is this list.
        /// </summary>
        private void GetBundlePath()
        {
            List<BundleArguments> argumentsCollection = new List<BundleArguments>();
            argumentsCollection.Add(new BundleArguments(CLASSROOM_ASSETS_BUNDLE_KEY, BUNDLE_VARIANT));
            argumentsCollection.Add(new BundleArguments(CLASSROOM_1ST_GRADE_BUNDLE_KEY, BUNDLE_VARIANT));
            argumentsCollection.Add(new BundleArguments(CLASSROOM_K_BUNDLE_KEY, BUNDLE_VARIANT));
            argumentsCollection.Add(new BundleArguments(CLASSROOM_INTA_BUNDLE_KEY, BUNDLE_VARIANT));
            argumentsCollection.Add(new BundleArguments(CLASSROOM_INTB_BUNDLE_KEY, BUNDLE_VARIANT));

            object[] paramArray = { argumentsCollection };
            string jsonParamString = JsonConvert.SerializeObject(paramArray);

            #region pendingGate kind of junk
            // The gate is created here when absent, and the pending id and parameters are staged
            // on it just before the request is made.
            CYDAVIK.Core.V1.Gate.Gate gate = CYDAVIK.Core.V1.Gate.Gate.Find();
            if (gate == null)
            {
                gate = CYDAVIK.Core.V1.Gate.Gate.Create();
            }
            gate.pendingId = BUNDLE_PATH_ENDPOINT;
            gate.pendingJsonParams = jsonParamString;
            #endregion

            Client.instance.ApiRequest(BUNDLE_PATH_ENDPOINT, OnBundlePathRequestComplete, "classroom_bundles", MAX_CLASSROOMINFO_FAILURES);
        }

        /// <summary>
        /// Reads the local bundle path file and passes it through the same handler as the web
        /// reply.
        /// </summary>
        private void GetLocalBundlePath()
        {
            UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load(LOCAL_CLASSROOM_BUNDLES, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

            if (textAsset == null)
            {
                UnityEngine.Debug.LogError(string.Format("Cannot locate local {0} data. Aborting process", LOCAL_CLASSROOM_BUNDLES));
                return;
            }

            string serializedPayload = textAsset.ToString();

            OnBundlePathRequestComplete(serializedPayload);
        }

        /// <summary>
        /// Keeps the parsed response, starts loading the shared assets bundle, and then requests
        /// classroom info.
        /// </summary>
        void OnBundlePathRequestComplete(string jsonPayload)
        {
            GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload> package = null;
            package = JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(UnityEngine.WWW.UnEscapeURL(jsonPayload));

            // A payload that cannot be parsed leaves the response null and reaches the local
            // fallback below, as does a parsed response that is unsuccessful or has no payload.
            m_multiBundlePayloadResponse = (package != null) ? package.m_response : null;

            if (m_multiBundlePayloadResponse == null || m_multiBundlePayloadResponse.m_success == false || m_multiBundlePayloadResponse.m_payload == null)
            {
                UnityEngine.Debug.Log("OnBundlePathRequestComplete ==> DeserializeObject failed");
                GetLocalBundlePath();
                return;
            }

            // First Load assets bundle upon app start
            string bundlePath = Client.instance.cdnContentRootUrl + "/" + m_multiBundlePayloadResponse.m_payload.m_bundlePaths[CLASSROOM_ASSETS_BUNDLE_KEY];
            // The shared bundle's completion builds the room only if no room exists yet, a grade
            // handler has been chosen and the current type's grade bundle is already loaded;
            // otherwise the grade bundle's own completion builds it.
            BundledSystemContainer bsContainer = m_multiBundlePayloadResponse.m_payload.m_bundleInfo[CLASSROOM_ASSETS_BUNDLE_KEY];

            BundleLoadTool.instance.LoadBundle( bsContainer
                                                , bundlePath
                                                , new System.Action( () =>
                                                  {
                                                      if (m_classroom == null && m_onClassroomBundleComplete != null && isClassroomBundleLoaded(m_classroomType))
                                                      {
                                                          m_onClassroomBundleComplete();
                                                      }
                                                  } )
                                                , new System.Action( () => { UnityEngine.Debug.Log( "Partial success" ); } )
                                                , OnBundleLoadFail );

            // Classroom info is requested right after the shared assets bundle load starts,
            // without waiting for it to finish. The room is first built by whichever of the two
            // bundles finishes last: the grade bundle, or this one when the grade bundle is
            // already loaded.
            RequestClassroomInfo();
        }

        /// <summary>
        /// Only logs; nothing here retries the shared bundle load.
        /// </summary>
        private void OnBundleLoadFail()
        {
            UnityEngine.Debug.LogError("Bundle load failed...");
        }

        /// <summary>
        /// Issued without staging any gate parameters; the failure limit is passed to the client as
        /// with the other requests.
        /// </summary>
        private void RequestClassroomInfo()
        {
            Client.instance.ApiRequest(CLASSROOM_INFO_ENDPOINT, OnClassroomRequestComplete, MAX_CLASSROOMINFO_FAILURES);
        }

        /// <summary>
        /// With the limit of 1, the first failure goes straight to the local ClassroomInfo file,
        /// which comes back through OnClassroomRequestComplete.
        /// </summary>
        void ClassroomInfoFailure()
        {
            ++m_classroomInfoFailures;

            if (m_classroomInfoFailures < MAX_CLASSROOMINFO_FAILURES)

            {
                RequestClassroomInfo();
            }
            else
            {
                RequestLocalClassroomInfo();
            }

        }

        /// <summary>
        /// Handles the reply in a coroutine so that it can wait for the audio paths.
        /// </summary>
        void OnClassroomRequestComplete(string jsonPayload)
        {
            StartCoroutine(DoClassroomRequestComplete(jsonPayload));
        }

        IEnumerator DoClassroomRequestComplete(string jsonPayload)
        {
            // Yields one frame per check until the audio assets reply has been handled.
            while (m_isGetAssetsDone == false)
            {
                yield return null;
            }
            GatePackage<ClassroomApiResponse<ClassroomInfoPayload>, ClassroomInfoPayload> package = null;
            package = JsonConvert.DeserializeObject<GatePackage<ClassroomApiResponse<ClassroomInfoPayload>, ClassroomInfoPayload>>(UnityEngine.WWW.UnEscapeURL(jsonPayload));

            ClassroomApiResponse<ClassroomInfoPayload> response = null;
            if (package != null)
            {
                response = package.m_response;
            }

            // An unparsable or unsuccessful reply goes to the failure path and ends this coroutine
            // without touching the current room.
            if (response == null || !response.m_success)
            {
                ClassroomInfoFailure();
                yield break;
            }

            // The type is decided first; DetermineClassType already saves it as well, before the
            // teacher, level and greeting are read.
            m_classroomType = DetermineClassType(response);
            m_teacherName = DetermineTeacherName(response);
            m_classroomLevel = DetermineClassLevel(response);
            m_teacherVOAudioId = DetermineTeacherVOAudioId(response);
            ClassroomSaveState.SaveType(m_classroomType);

            // Must come before the lookups below, which read m_classroomTypeBundleKey for this
            // type.
            InitializeClassTypeDependentMembers(m_classroomType);

            // Uses the payload that OnBundlePathRequestComplete stored before it requested
            // classroom info.
            BundledSystemContainer bsContainer = m_multiBundlePayloadResponse.m_payload.m_bundleInfo[m_classroomTypeBundleKey];
            string bundlePath = Client.instance.cdnContentRootUrl + "/" + m_multiBundlePayloadResponse.m_payload.m_bundlePaths[m_classroomTypeBundleKey];

            // When this grade bundle completes, its handler builds the room if the shared bundle
            // is also loaded, or updates the room that already exists.
            BundleLoadTool.instance.LoadBundle( bsContainer
                                                , bundlePath
                                                , m_onClassroomBundleComplete
                                                , () => { UnityEngine.Debug.Log( "Partial success" ); }
                                                , () => { UnityEngine.Debug.Log( "Bundle load failed!" ); });
        }

        /// <summary>
        /// Loads the local ClassroomInfo file and passes it through the same handler as the web
        /// reply.
        /// </summary>
        private void RequestLocalClassroomInfo()
        {
            UnityEngine.Debug.LogWarning("Api GetClassroomInfo failed too many times. Requesting local JSON");

            UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load(CLASSROOM_INFO, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
            
            if (textAsset == null)
            {
                UnityEngine.Debug.LogError("Cannot locate local ClassroomInfo data. Aborting process");
                return;
            }

            string serializedPayload = textAsset.ToString();

            OnClassroomRequestComplete(serializedPayload);
        }

        /// <summary>
        /// US market: a level above 6 gives FIRST_GRADE (level 7 does), while 6 or below gives
        /// PRE_K; without path info PRE_K is kept. If the level maps to the same type as last time
        /// and a saved type exists, the saved type wins, so a toggled choice survives a reload
        /// while the level band stays the same. When the band changes, the new type becomes the
        /// default.
        /// </summary>
        private Classroom.Type DetermineClassType(ClassroomApiResponse<ClassroomInfoPayload> response)
        {
            Classroom.Type type;

            if (m_classroomLocation == MarketLocation.US)
            {
                type = Classroom.Type.PRE_K;

                if (response != null && response.m_payload != null && response.m_payload.m_pathInfo != null)
                {
                    Classroom.Type newClassroomType = (response.m_payload.m_pathInfo.m_level > 6) ? Classroom.Type.FIRST_GRADE : Classroom.Type.PRE_K;

                    Classroom.Type lastClassroomType;

                    if ((m_defaultClassroomType == newClassroomType) && ClassroomSaveState.GetLastType(out lastClassroomType))
                    {
                        type = lastClassroomType;
                    }
                    else
                    {
                        type = m_defaultClassroomType = newClassroomType;
                    }
                }
            }
            else //international
            {
                // The integer Range excludes its upper bound, so it yields 0 or 1, which gives
                // INT_A or INT_B with equal chance.
                type = (UnityEngine.Random.Range(0, 2) == 0) ? Classroom.Type.INT_A : Classroom.Type.INT_B;
            }
            ClassroomSaveState.SaveType(type);
            return type;
        }

        /// <summary>
        /// US market: TEACHER_RANDOM from the server is replaced by the last saved teacher when one
        /// exists, and any other value is used as is. With no payload, the saved teacher is used,
        /// whatever GetLastTeacher placed in it. Other markets always get TEACHER_INTERNATIONAL.
        /// </summary>
        private string DetermineTeacherName(ClassroomApiResponse<ClassroomInfoPayload> response)
        {
            string teacherName;
            
            if (m_classroomLocation == MarketLocation.US)
            {
                string lastSavedTeacher;
                bool lastSavedTeacherExists = ClassroomSaveState.GetLastTeacher(out lastSavedTeacher);

                if (response != null && response.m_payload != null)
                {
                    var aTeacherName = response.m_payload.m_teacher;
                    if (aTeacherName == "TEACHER_RANDOM" && lastSavedTeacherExists) {
                        teacherName = lastSavedTeacher;
                    }else {
                        teacherName = aTeacherName;
                    }
                }
                else
                {
                    teacherName = lastSavedTeacher;
                }
            }
            else // international
            {
                teacherName = "TEACHER_INTERNATIONAL";
            }

            return teacherName; // return string key to translate
        }

        /// <summary>
        /// The greeting id is passed on unchanged; a missing or empty one becomes an empty string
        /// rather than null.
        /// </summary>
        private string DetermineTeacherVOAudioId(ClassroomApiResponse<ClassroomInfoPayload> response)
        {
            if (response != null && response.m_payload != null && !string.IsNullOrEmpty(response.m_payload.m_greeting))
            {
                return response.m_payload.m_greeting;   
            }
            else
            {
                UnityEngine.Debug.Log("ClassroomInfoPayload.m_greeting is null or empty. key set to empty string");
                return string.Empty;
            }
            
        }

        /// <summary>
        /// Level 0 becomes "TT", and other levels are padded to two digits, so 3 gives "03" and 12
        /// gives "12"; without path info the result stays "00".
        /// </summary>
        private string DetermineClassLevel(ClassroomApiResponse<ClassroomInfoPayload> response)
        {
            string result = "00";

            if (response != null && response.m_payload != null && response.m_payload.m_pathInfo != null)
            {
                if( response.m_payload.m_pathInfo.m_level == 0 )
                {
                    result = "TT";
                }
                else
                {
                    result = response.m_payload.m_pathInfo.m_level.ToString("D2");
                }
            }

            return result;
        }

        /// <summary>
        /// These per-type wrappers exist because bundle completion callbacks take no arguments;
        /// each one forwards its own type.
        /// </summary>
        private void OnFirstGradeClassroomBundleComplete()
        {
            OnClassroomTypeBundleComplete(Classroom.Type.FIRST_GRADE);
        }

        private void OnKinderClassroomBundleComplete()
        {
            OnClassroomTypeBundleComplete(Classroom.Type.PRE_K);
        }

        private void OnClassroomIntABundleComplete()
        {
            OnClassroomTypeBundleComplete(Classroom.Type.INT_A);
        }

        private void OnClassroomIntBBundleComplete()
        {
            OnClassroomTypeBundleComplete(Classroom.Type.INT_B);
        }

        private void OnClassroomTypeBundleComplete(Classroom.Type classroomType)
        {
			// Builds the first room or updates the one that exists; the type argument itself isn't
			// used, since both paths read m_classroomType.
			if (m_classroom == null)
			{
				// The first build also needs the shared assets bundle; while it is loading, its
				// own completion builds the room.
				if (BundleLoadTool.instance.GetBundlePackage<BundlePackage>(Classroom.BUNDLE_ASSETS_PACKAGE_NAME) == null)
				{
					return;
				}
				CreateClassroom();
			}
			else
			{
				UpdateClassroom();
			}
			// Recorded after building or updating, so the next UpdateClassroom compares against
			// what is now shown; the early return above leaves them as they were.
			m_savedClassroomLevel = m_classroomLevel;
			m_savedClassroomType = m_classroomType;
			m_savedTeacherName = m_teacherName;
        }

        /// <summary>
        /// Copies each group's entries into its table; when both keys are equal, as in the US
        /// market, both tables receive the same entries.
        /// </summary>
        private void PrepareAudioPaths( AssetPathPayload p_assetPathPayload )
        {
            if ( p_assetPathPayload == null )
                return;

            Dictionary<string,Dictionary<string,string>> audioInfo = p_assetPathPayload.assetInfo;

            if (audioInfo != null)
            {
                if (audioInfo.ContainsKey(m_audioGroupKeyA))
                {
                    foreach (KeyValuePair<string,string> content in audioInfo[m_audioGroupKeyA])
                    {
                        m_audioPathsA[content.Key] = content.Value;
                    }
                }

                if (audioInfo.ContainsKey(m_audioGroupKeyB))
                {
                    foreach (KeyValuePair<string,string> content in audioInfo[m_audioGroupKeyB])
                    {
                        m_audioPathsB[content.Key] = content.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Check whether a classroom of the other type is loaded.
        /// </summary>
        private void CheckClassroomBundle()
        {
            // Starts loading the first grade bundle if it is absent, or else the kinder bundle if
            // that is absent. It runs after the first US build, so the other grade is fetched in
            // the background, and its completion then goes to UpdateClassroom through
            // OnClassroomTypeBundleComplete.
            bool bIsClassroomBundleLoaded = isClassroomBundleLoaded(Classroom.Type.FIRST_GRADE);
            if (bIsClassroomBundleLoaded == false)
            {
                    #region Download first grade classroom asynchronously
                    // Looks up path and info in the same payload as the first loads.
                    BundledSystemContainer bsContainer = m_multiBundlePayloadResponse.m_payload.m_bundleInfo[CLASSROOM_1ST_GRADE_BUNDLE_KEY];
                    string bundlePath = Client.instance.cdnContentRootUrl + "/" + m_multiBundlePayloadResponse.m_payload.m_bundlePaths[CLASSROOM_1ST_GRADE_BUNDLE_KEY];
                    
                    BundleLoadTool.instance.LoadBundle(   bsContainer
                                                        , bundlePath
                                                        , OnFirstGradeClassroomBundleComplete
                                                        , () => { UnityEngine.Debug.Log( "Partial success" ); }
                                                        , () => { UnityEngine.Debug.Log( "Bundle load failed!" ); });
                    UnityEngine.Debug.LogWarning("GETTING OTHER THING");
                    #endregion
            } else 
            {
                bIsClassroomBundleLoaded = isClassroomBundleLoaded(Classroom.Type.PRE_K);
                if (bIsClassroomBundleLoaded == false)
                {
                        #region Download kinder classroom asynchronously
                        UnityEngine.Debug.LogWarning("GETTING OTHER THING");
                        BundledSystemContainer bsContainer = m_multiBundlePayloadResponse.m_payload.m_bundleInfo[CLASSROOM_K_BUNDLE_KEY];
                        string bundlePath = Client.instance.cdnContentRootUrl + "/" + m_multiBundlePayloadResponse.m_payload.m_bundlePaths[CLASSROOM_K_BUNDLE_KEY];
                        BundleLoadTool.instance.LoadBundle(  bsContainer
                                                             , bundlePath
                                                             , OnKinderClassroomBundleComplete
                                                             , () => { UnityEngine.Debug.Log( "Partial success" ); }
                                                             , () => { UnityEngine.Debug.Log( "Bundle load failed!" ); });
                        #endregion
                }
            }
        }

        /// <summary>
        /// In this function, the classroom is created.
        /// The classroom is a composition of walls, decorations, audio files and scripts.
        /// </summary>
        private void CreateClassroom()
        {
			// Non-English markets switch TranslationManager to their language before the room is
			// made.
			if (m_language != Language.en_US)
			{
				TranslationManager.instance.SelectLanguage(m_language);
			}
			// The room is made from the values DoClassroomRequestComplete determined, including
			// the greeting id.
			m_classroom = Classroom.Create( m_classroomType, m_classroomLocation, m_classroomLevel, m_teacherName, m_teacherVOAudioId );

            if (m_classroomLocation == MarketLocation.US)
            {
                // Only the US market gets the grade toggle; CreateToggle needs the shared assets
                // bundle, which the caller has already checked.
                CreateToggle();
            }

            // Attaches the new room to this container.
            m_classroom.transform.SetParent( transform );

            if (m_classroomLocation == MarketLocation.US)
            {
                // Only the US market loads the second grade bundle, and UpdateClassroom requires
                // it before any US rebuild or update.
                CheckClassroomBundle();
            }
        }

		private void UpdateClassroom()
		{
			// Nothing changes until both US grade bundles, or either international one, are
			// loaded; before that, only an error is logged.
			if (AreUSBundlesLoaded() || AreInternationalBundlesLoaded())
			{

				// A US type change rebuilds the room. The toggle is detached first because
				// destroying the room also destroys its children, and it is placed into the new
				// room afterwards.
				if (m_classroomLocation == MarketLocation.US && m_savedClassroomType != m_classroomType)
				{
					ClassroomSaveState.SaveType(m_classroomType);
					m_toggleRectTransform.SetParent(null, false);
					GameObject.Destroy(m_classroom.gameObject);
					m_classroom = null;
					// The new room is made for the US market, attached to instance, and the
					// container is activated.
					m_classroom = Classroom.Create(m_classroomType, MarketLocation.US, m_classroomLevel, m_teacherName, m_teacherVOAudioId);
					m_classroom.transform.SetParent(instance.transform);
					instance.transform.gameObject.SetActive(true);
					PlaceToggle();
					m_toggle.GetComponent<ClassroomItem>().analyticsId = (m_classroomType == Classroom.Type.PRE_K ? TOGGLE_KINDER_ANALYTICS_ID : TOGGLE_1STGRADE_ANALYTICS_ID);
				}
				else
				{
					// Same type: the level is updated in place only when it differs from the last
					// recorded one, and the teacher is always updated.
					if (m_savedClassroomLevel != m_classroomLevel)
					{
						m_classroom.SetLevel(m_classroomLevel);
					}
					m_classroom.SetTeacher(m_teacherName, "WELCOME_START_NEXT_LESSON");
				}

				// Sent after both branches so the rebuilt or updated texts get translated.
				TranslationManager.instance.SendTranslationMessage();

				// Analytics are tracked only while the object is active and after it has been
				// disabled at least once.
				if (this.gameObject.activeInHierarchy && firstTimeEnabled == false)
				{
					m_classroom.TrackAnalyticsEvent();
				}
			}
			else
			{
				UnityEngine.Debug.LogError("Classroom bundle is not ready");
			}
		}

        /// <summary>
        /// Function to check whether fist grade and kinder bundles are both ready. 
        /// It's used to determine whether the Classroom can be rebuild.
        /// </summary>
        bool AreUSBundlesLoaded()
        {
            // Both grade bundles are required so that Toggle can switch between them without
            // waiting.
            return ( m_classroomLocation == MarketLocation.US
                     && isClassroomBundleLoaded(Classroom.Type.PRE_K)
                     && isClassroomBundleLoaded( Classroom.Type.FIRST_GRADE ) );
        }

        /// <summary>
        /// Either international bundle is enough, because an international room never switches
        /// type.
        /// </summary>
        bool AreInternationalBundlesLoaded()
        {
            return ( m_classroomLocation == MarketLocation.INTERNATIONAL 
                     && (isClassroomBundleLoaded(Classroom.Type.INT_A) || isClassroomBundleLoaded(Classroom.Type.INT_B)) );
        }

        /// <summary>
        /// This function is called when the switch button is clicked.
        /// </summary>
        public static void Toggle()
        {
			// Wired to the toggle button; with no room built yet, it only logs an error.
			if(m_classroom == null)
			{
				UnityEngine.Debug.LogError("Classroom is not created");
				return;
			}

			// The new type is derived from the room's current type: PRE_K becomes FIRST_GRADE, and
			// anything else becomes PRE_K.
			instance.m_classroomType = (m_classroom.type == Classroom.Type.PRE_K) ? Classroom.Type.FIRST_GRADE : Classroom.Type.PRE_K;
			instance.UpdateClassroom ();
			// Before both grade bundles are loaded nothing was rebuilt; the bundle completion then
			// rebuilds the room for the new grade and stores these values.
			if (!instance.AreUSBundlesLoaded())
			{
				return;
			}
			instance.m_savedClassroomLevel = m_classroomLevel;
			instance.m_savedClassroomType = instance.m_classroomType;
			instance.m_savedTeacherName = m_teacherName;
        }

        /// <summary>
        /// A bundle counts as loaded when BundleLoadTool returns a package for its file name;
        /// unknown types count as not loaded.
        /// </summary>
        private bool isClassroomBundleLoaded(Classroom.Type type)
		{
			switch(type)
			{
			case Classroom.Type.FIRST_GRADE:
				return ( BundleLoadTool.instance.GetBundlePackage<BundlePackage>(CLASSROOM_1ST_GRADE_BUNDLE_NAME) != null );
			case Classroom.Type.PRE_K:
				return ( BundleLoadTool.instance.GetBundlePackage<BundlePackage>(CLASSROOM_K_BUNDLE_NAME) != null );
			case Classroom.Type.INT_A:
                    return ( BundleLoadTool.instance.GetBundlePackage<BundlePackage>( CLASSROOM_INTA_BUNDLE_NAME ) != null );
			case Classroom.Type.INT_B:
                    return ( BundleLoadTool.instance.GetBundlePackage<BundlePackage>( CLASSROOM_INTB_BUNDLE_NAME ) != null );
            default:
				return false;
			}
		}

        /// <summary>
        /// Put the switch button to right position.
        /// Called when the switch button is created or classroom is swapped.
        /// </summary>
        private static void PlaceToggle()
        {
            // The toggle goes under the room's TogglePlaceholder child when there is one, or else
            // under the room root. It keeps its local rather than world placement and is moved to
            // the parent's origin; without a toggle, nothing happens.
            UnityEngine.Transform placeholderTransform = m_classroom.transform.FindChild("TogglePlaceholder");

            if (m_toggleRectTransform != null)
            {
                if (placeholderTransform != null)
                {
                    m_toggleRectTransform.SetParent(placeholderTransform, false);
                }
                else
                {
                    m_toggleRectTransform.SetParent(m_classroom.transform, false);
                }
                m_toggle.transform.localPosition = UnityEngine.Vector3.zero;
            }
        }

        void CreateToggle()
        {
            // The toggle is made at most once, because m_toggle is static and is only assigned
            // here.
            if (m_toggle == null)
            {
                BundlePackage package = null;
                if (BundleLoadTool.instance != null)
                {
                    package = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(Classroom.BUNDLE_ASSETS_PACKAGE_NAME);
                }

                if (package != null)
                {
                    // The prefab comes from the shared assets bundle under TOGGLE_NAME.
                    GameObject prefab = package.GetAsset(TOGGLE_NAME) as GameObject;
                    m_toggle = GameObject.Instantiate(prefab) as GameObject;
                }
                else
                {
                    UnityEngine.Debug.LogError("Assets bundle is not loaded correctly.");
                }

                m_toggleRectTransform = m_toggle.GetComponent<RectTransform>();
                PlaceToggle();

                // The click listener is the static Toggle, which acts on instance rather than on a
                // captured object.
                m_toggle.GetComponent<UI.Button>().onClick.AddListener(Toggle);
				m_toggle.GetComponent<ClassroomItem>().analyticsId = TOGGLE_KINDER_ANALYTICS_ID;
            }
        }

        /// <summary>
        /// Unloads unused assets and removes the translation subscription added in Awake.
        /// </summary>
        public void OnDestroy()
        {
            UnityEngine.Resources.UnloadUnusedAssets();
            TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
        }

        /// <summary>
        /// Table A is used only when the language is translated and English isn't forced; otherwise
        /// table B is used. In other markets with a non-English language, A (the Simplified Chinese
        /// group) answers, while forceEnglish reads B (the English group). A key missing from the
        /// chosen table gives null, and the other table isn't tried.
        /// </summary>
        public string GetAudioAsset(string audioKey, bool forceEnglish = false)
        {
            if ( forceEnglish == false && IsTranslated )
            {
                if ( m_audioPathsA != null && m_audioPathsA.ContainsKey(audioKey) )
                {
                    return m_audioPathsA[audioKey];
                }
            }
            else
            {
                if ( m_audioPathsB != null && m_audioPathsB.ContainsKey(audioKey) )
                {
                    return m_audioPathsB[audioKey];
                }
            }
            return null;
        }

        /// <summary>
        /// Any language other than en_US counts as translated, so GetAudioAsset then reads table A.
        /// </summary>
        public void ToggleTranslation(Language language)
        {
            IsTranslated = !(language == Language.en_US);
        }
    }
}
