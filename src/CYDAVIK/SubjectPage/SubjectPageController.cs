/*
 * Drives a subject page screen. Awake reads category JSON from Resources, then a coroutine finds
 * or creates the gate, waits for the client's CDN root and resolves any external navigation id. It
 * then fires API requests for the navigation build, the UI bundle path and the audio asset paths,
 * each one set up by writing pendingId or pendingJsonParams on the shared gate just before the
 * client.ApiRequest call. Once navigation data arrives and the UI prefab flag is set, it raises
 * PageLoaded and downloads the page files under the node that matches the gate key. Each download
 * clears its id from a pending list, and DataLoaded waits for that list to empty before it
 * requests play counts and raises UpdateActivities.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BestHTTP;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Audio;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.SubjectPage.ActivityGroup;
using CYDAVIK.Core.Bundles.V1B;
using System.IO;
using System.Linq;
using CYDAVIK.Classroom.V1;

namespace CYDAVIK.SubjectPage
{
	public class SubjectPageController : MonoBehaviour 
	{
		/// <summary>
		/// Sent as bundle_key in the bundle request, and also used as the key into the response's
		/// m_bundlePaths and m_bundleInfo dictionaries.
		/// </summary>
		private const string SUBJECT_PAGES_ASSETS_BUNDLE_KEY = "subject_page-ui-prefab";
		/// <summary>
		/// Asset name of the main UI prefab, looked up in Resources or in the downloaded bundle.
		/// </summary>
		private const string SUBJECT_PAGE_PREFAB            = "SubjectPage";
		private const string BUNDLE_PATH_ENDPOINT           = "unity_get_bundles";

		public const string SELECTED_NODE_KEY     = "selectedNode";
		public const string SELECTED_SUB_NODE_KEY = "selectedSubNode";
		/// <summary>
		/// Sent as the "variant" field of the bundle path request.
		/// </summary>
		public static readonly string BUNDLE_VARIANT_KEY    = "V4_1_4";

		/// <summary>
		/// Audio group keys picked by language: en_US uses the first, and any other language uses
		/// the second.
		/// </summary>
		private const string AUDIO_GROUP_KEY_EN = "SBP_Audio_en";
		private const string AUDIO_GROUP_KEY_CN = "SBP_Audio_cn";
		private const string REQUEST_API_AUDIO_ASSET_INFO = "unity_get_assets";
		/// <summary>
		/// The current audio group, and also the key that PrepareAudioPaths reads out of the asset
		/// info response.
		/// </summary>
		private string m_audioGroupKey;
		private AudioPlayerController m_audioPlayer;
		/// <summary>
		/// Holds the most recently queued sound; each PlayAudioAtController call replaces it.
		/// </summary>
		private Sound playableSound;
		/// <summary>
		/// The last audio payload that parsed; it is kept when a later response fails to
		/// deserialize, and PrepareAudioPaths then runs on it again.
		/// </summary>
		private AssetPathPayload m_assetPathPayload;

		/// <summary>
		/// This is what is being changed from the dropdown (passed from Unity)
		/// </summary>
		public Language m_language = Language.en_US;
		/// <summary>
		/// Static, so the paths are shared by every controller instance. Maps a formatted category
		/// name to a CDN-relative audio path, and is cleared and refilled only when a response
		/// contains the current group key.
		/// </summary>
		private static Dictionary<string, string> m_audioPaths = new Dictionary<string, string>();
		public Dictionary<string, string> audioPaths => m_audioPaths;

		Gate m_gate;
		Client m_client;
		/// <summary>
		/// Navigation payload from the navigation build request. It stays null until LoadPageText
		/// succeeds, and GetActivityIcons returns early while it is null.
		/// </summary>
		SubjectPagesPayload m_subjectPagePayload;
		string m_cdnContentRootURL;
		string m_cdnRootURL;

		SubjectPageCategoryData[] m_subjectCategoryData;
		SubjectPageSubcategoryData[] m_subjectSubcategoryData;

		/// <summary>
		/// Taken from gate.navigationPendingId in LoadSubjectArgs; GetActivityIcons matches
		/// top-level navigation node keys against it.
		/// </summary>
		private string m_gateKey;
		/// <summary>
		/// Set when the first DataLoaded coroutine starts, so later page callbacks don't start
		/// another one; it is never reset in this class.
		/// </summary>
		private Coroutine m_loadingRoutine;
		/// <summary>
		/// Page ids whose HTTP request is in flight. FetchPageData adds them, the success and
		/// failure paths remove them, and DataLoaded waits until the list is empty.
		/// </summary>
		private List<string> m_loadingPageIDs;
		/// <summary>
		/// Activity ids gathered from every loaded group payload and sent together in one play
		/// count request; duplicates are kept.
		/// </summary>
		private List<int>  m_idsForPlaycount = new List<int>();
		private string m_classroomKey;
		public string classroomKey => m_classroomKey;
		public string gradeKey => m_gradeKey;
		/// <summary>
		/// Loop variable of GetActivityIcons; after the loop it holds the last top-level node
		/// visited.
		/// </summary>
		private NavigationNode m_currentNavigationNode;
		private string m_gradeKey;
		private List<CategoryMapping> m_categoryMappings;
		private ActivityGroupInfoPayload m_groupPayload;
		public string gateKey => m_gateKey;

		public const string FREE_DRAW_FIRST_GRADE_ID       = "en-fi-free-draw";
		public const string FREE_DRAW_KINDERGARTEN_ID      = "en-tk-free-draw-kind";
		public const string FREE_DRAW_CHINESE_ID           = "zhs-tk-free-draw-uniq";
		public const string FREE_DRAW_PRESCHOOL_ID         = "en-tk-free-draw-pres";
		public const string FREE_DRAW_PREK_ID              = "en-tk-free-draw-prek";

		public const string MUSIC_KINDERGARTEN = "en-tk-mu-kind";
		public const string MUSIC_PRESCHOOL    = "en-tk-mu-pres";
		public const string MUSIC_PREK         = "en-tk-mu-prek";
		public const string MUSIC_FIRST_GRADE  = "en-fi-mu-firs";

		public const string KEYBOARD_FIRST_GRADE_ID = "en-fi-mu-kb-firs";
		public const string KEYBOARD_KINDERGARTEN_ID = "en-tk-mu-kb-kind";
		public const string KEYBOARD_PRESCHOOL_ID = "en-tk-mu-kb-pres";
		public const string KEYBOARD_PREK_ID = "en-tk-mu-kb-prek";
		public const string KEYBOARD_CHINESE_ID = "zhs-tk-mu-kb-uniq";

		public const string ART_AND_COLORS_KINDERGARTEN = "en-tk-ar-kind";
		public const string ART_AND_COLORS_CHINESE = "zhs-tk-ar-uniq";
		public const string ART_AND_COLORS_PRESCHOOL = "en-tk-ar-pres";
		public const string ART_AND_COLORS_PREK = "en-tk-ar-prek";

		public const string SPEAK_ENGLISH_CATEGORY = "zhs-tk-sp";
		public const string SPEAK_ENGLISH_ALL = "zhs-tk-sp-al-uniq";
		public const string MUSIC_AND_SONGS_CHINESE = "zhs-tk-mu";

		public const string ART_AND_MUSIC_FIRST_GRADE = "en-fi-ar-firs";

		/// <summary>
		/// Set in OnDestroy so the wait loop in DataLoaded exits.
		/// </summary>
		private bool m_destroyed = false;
		
		/// <summary>
		/// Classroom keys written to m_classroomKey in LoadPageText, based on the payload's grade
		/// strings.
		/// </summary>
		public const string KINDERGARTEN_CLASSROOM_ID = "T-K Classroom";
		public const string FIRST_GRADE_CLASSROOM_ID  = "1st & 2nd Grade Clasroom";
		public const string KINDERGARTEN_LIBRARY_ID   = "T-K Classroom Libraries";
		public const string FIRST_GRADE_LIBRARY_ID    = "1st & 2nd Grade Classroom Library";

		/// <summary>
		/// Substrings matched with a case-sensitive Contains against each m_gradeLevelInfo entry in
		/// LoadPageText.
		/// </summary>
		public const string PRESCHOOL_ID     = "Preschool";
		public const string PRE_K_ID         = "Pre-k";
		public const string KINDERGARTEN_ID  = "Kindergarten";
		public const string FIRST_GRADE_ID   = "1st Grade";

		public const string PRESCHOOL_PREFIX    = "pres";
		public const string PRE_K_PREFIX        = "prek";
		public const string KINDERGARTEN_PREFIX = "kind";
		public const string FIRST_GRADE_PREFIX  = "firs";

		/// <summary>
		/// Raised from LoadPageText with the navigation payload and the gate key, and only when the
		/// navigation response parsed with success.
		/// </summary>
		public event Action<SubjectPagesPayload, string> PageLoaded;
		/// <summary>
		/// DataLoaded calls Invoke on this directly, so a handler must be attached by the time all
		/// page downloads finish.
		/// </summary>
		public event Action UpdateActivities;

		/// <summary>
		/// LoadPageText waits on this flag. On the bundle path it is set only in the success
		/// callback for the sprite storage prefab.
		/// </summary>
		private bool m_uiPrefabLoaded = false;
		/// <summary>
		/// Page id picked in GetActivityIcons as the page to show first, based on the session
		/// selection.
		/// </summary>
		private string m_loadedPageID;
		private SessionManager m_sessionManager;

		private const string GET_PLAYS_KEY       = "stats_activity_plays";
		private const string GET_NAVIGATION_BUILD = "get_navigation_build";

		private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

		private const string APIDomainKey = "api_domains";
		private const string CDNContentRootURLKey = "cdn_content_root_url";
		private const string CDNRootURLkey = "cdn_root_url";

		/// <summary>
		/// Resources paths, given without file extension, to JSON text assets that LoadTextAssets
		/// parses.
		/// </summary>
		private const string SubjectPageCategoriesMapFile = "Categories/SubjectPageCategories";
		private const string SubjectPageSubCategoriesMapFile = "Categories/SubjectPageSubCategories";

		private const string CATEGORY_DEFINITIONS_FILE = "Categories/CategoryDefinitions";

		/// <summary>
		/// Parses three JSON text assets from Resources. The category definitions map an external
		/// navigation id to a db key and API parameters, and the category and subcategory arrays
		/// serve the Get...Data lookups. The two data files go through Regex.Unescape before
		/// parsing, which turns backslash escape sequences into their characters. A missing asset
		/// makes Resources.Load return null, and reading .text then throws.
		/// </summary>
		void LoadTextAssets()
		{
			TextAsset categoryMapFile = (TextAsset)Resources.Load(CATEGORY_DEFINITIONS_FILE, typeof(TextAsset));
			m_categoryMappings  = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CategoryMapping>>(categoryMapFile.text);
			TextAsset categoryMapData = (TextAsset)Resources.Load(SubjectPageCategoriesMapFile, typeof(TextAsset));
			string cMapData = Regex.Unescape(categoryMapData.text);
			m_subjectCategoryData = Newtonsoft.Json.JsonConvert.DeserializeObject<SubjectPageCategoryData[]>(cMapData);
			TextAsset subCategoryMapData = (TextAsset)Resources.Load(SubjectPageSubCategoriesMapFile, typeof(TextAsset));
			string scMapData = Regex.Unescape(subCategoryMapData.text);
			m_subjectSubcategoryData = Newtonsoft.Json.JsonConvert.DeserializeObject<SubjectPageSubcategoryData[]>(scMapData);
		}

		void Awake()
		{
			LoadTextAssets();
			m_loadingPageIDs = new List<string>();
			// ActivityManager is initialized before any group payloads are added to it by the page
			// callbacks.
			ActivityManager.Instance.Initalize();
			if (Client.instance == null)
			{
				m_client = Client.Create();
				// If no client can be created, Awake returns before starting LoadControlData, so
				// nothing else on this page loads.
				if (m_client == null)
				{
					Debug.LogError("Could not find a client instance.");
					return;
				}
			} else {
				m_client = Client.instance;
			}
			LoadTextAssets();
			// The rest of startup runs in this coroutine because it has to wait frames for the
			// client's CDN root.
			StartCoroutine(LoadControlData());
		}

		/// <summary>
		/// Sets the gate key from the pending navigation id, and the grade key from the pending
		/// JSON parameters, which must decode to a string array. Index 3 is read, so the array
		/// needs at least four entries; for example ["a","b","c","kind"] gives m_gradeKey "kind".
		/// </summary>
		void LoadSubjectArgs()
		{
			string[] args = null;
			m_gateKey = m_gate.navigationPendingId;
			args = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(m_gate.navigationPendingJsonParams);

			if (args != null)
			{
				m_gradeKey = args[3];
			} else
			{
				Debug.LogError("could not load args neither from gate or from local file.");
			}
		}

		/// <summary>
		/// Startup sequence. It gets a gate, waits for the client, maps external navigation ids to
		/// gate values, reads the subject args, then issues the navigation build, bundle and audio
		/// requests in that order, each one writing the shared gate fields before its call.
		/// </summary>
		IEnumerator LoadControlData()
		{
			
			m_gate = Gate.Find();
			if (m_gate == null)
			{
				m_gate = Gate.Create();
				if (m_gate == null)
				{
					Debug.LogError("Could not find gate. Remove ENABLE_GATE if you dont want gate around.");
					yield break;
				}
			} 

			// Polls once per frame; if the client never reports a content root, this coroutine
			// waits indefinitely.
			while (m_client.cdnContentRootUrl == null) { yield return null; }
			m_cdnContentRootURL = m_client.cdnContentRootUrl;

			m_cdnRootURL = m_gate.GetResource(APIDomainKey, CDNRootURLkey);

			// Navigation parameters passed in from outside. When they hold an "id", it is turned
			// into gate values through the category definitions.
			Dictionary<string, string> navigationData = m_gate.ConsumeNavigationParams();

			if (navigationData != null)
			{
				Debug.Log("Subject Pages: Attempting to load subject pages using external navigation data (probably from native side)");
				//Only one key is required to look up data in the category definitions file
				if (navigationData.ContainsKey("id"))
				{
					MarketLocation market;
					Language language;
					MarketAndLanguage.Initialize(out market, out language);
					// The lookup id is the external id plus "-" plus the market name in lower
					// case; for example id "math" and a market named Us give "math-us".
					string id = navigationData["id"] + "-" + market.ToString().ToLower();

					// Exists followed by Find means the first mapping with a matching id wins.
					if (m_categoryMappings.Exists(e => e.m_id == id))
					{
						CategoryMapping catMapping = m_categoryMappings.Find(e => e.m_id == id);
						// The mapping's db key and API parameters replace the pending navigation
						// values, and LoadSubjectArgs reads those values further down.
						m_gate.navigationPendingId = catMapping.m_dbKey;
						m_gate.navigationPendingJsonParams = catMapping.m_apiParameters;
						//Set data in gate as it was before
						m_gate.pendingId = m_gate.navigationPendingId;
						m_gate.pendingJsonParams = m_gate.navigationPendingJsonParams;
					} else
					{
						Debug.LogError("The id " + navigationData["id"] + " was not found in the category definitions. Cannot load subject page");
					}
				} else
				{
					Debug.LogWarning("The navigation params were missing required key: id");
				}
			}

			// Both URLs are read again from the gate resources here, and the gate's content root
			// replaces the value copied from the client above.
			m_cdnContentRootURL = m_gate.GetResource(APIDomainKey, CDNContentRootURLKey);
			m_cdnRootURL = m_gate.GetResource(APIDomainKey, CDNRootURLkey);

			ActivityManager.Instance.IconURLPath = m_cdnRootURL;
			ActivityManager.Instance.IconURLPath = m_cdnRootURL;

			// Runs after the mapping step, so an external id that was found decides the gate key
			// and grade key.
			LoadSubjectArgs();

			// Copies the navigation values into the generic pending fields that the navigation
			// build request is issued with next.
			m_gate.pendingId = m_gate.navigationPendingId;
			m_gate.pendingJsonParams = m_gate.navigationPendingJsonParams;

			// The callback waits on m_uiPrefabLoaded, so it doesn't matter whether this response
			// or the bundle arrives first.
			m_client.ApiRequest(GET_NAVIGATION_BUILD, OnNavigationDataLoaded, 1);

			m_sessionManager = FindObjectOfType<SessionManager>();

			if (m_sessionManager == null)
			{
				Debug.LogError("Session Manager referenece not found! GameObject: " + name);
			}

			// LoadUIFromBundle writes its own pendingJsonParams over the navigation parameters,
			// after the navigation build request has already been issued.
			LoadUIPrefab();

			//This is to update locales before everythhing is loaded. 
			if (m_language != Language.en_US) {
				TranslationManager.instance.SelectLanguage(m_language);
			}

			if (m_language == Language.en_US) {
				m_audioGroupKey = AUDIO_GROUP_KEY_EN;
			} else {
				m_audioGroupKey = AUDIO_GROUP_KEY_CN;
			}
			// RequestAudioInfo also rewrites pendingId and pendingJsonParams on the gate.
			RequestAudioInfo();
		}

		/// <summary>
		/// Made a function for this as it will become useful if the API changes to specify the English asset route
		/// </summary>
		/// <param name="language"></param>
		public void LanguageToggleAudio(Language language)
		{
			
			if (language == Language.en_US) {
				m_audioGroupKey = AUDIO_GROUP_KEY_EN;
			} else {
				m_audioGroupKey = AUDIO_GROUP_KEY_CN;
			}
			RequestAudioInfo();
		}

		void LoadUIPrefab()
		{
			LoadUIFromBundle();
		}

		/// <summary>
		/// Loads the two UI prefabs from Resources. If either prefab is missing it returns before
		/// m_uiPrefabLoaded is set, and LoadPageText then keeps waiting.
		/// </summary>
		void LoadUIFromResources()
		{
			GameObject uiPrefab = Resources.Load<GameObject>(SUBJECT_PAGE_PREFAB);
			if (uiPrefab == null)
			{
				Debug.LogError("Could not find SubjectPage prefab under resources folder.");
				return;
			}

			Instantiate(uiPrefab);

			GameObject storagePrefab = Resources.Load<GameObject>("SpriteStoragePrefab");
			
			if (storagePrefab == null)
			{
				Debug.LogError("Could not find SpriteStoragePrefab prefab under resources folder.");
				return;
			}
			Instantiate(storagePrefab);
			m_uiPrefabLoaded = true;
		}

		/// <summary>
		/// Builds bundle request parameters as an array inside an array holding one object; the
		/// doubled braces in the format string are literal braces. With these constants the result
		/// is [[{"bundle_key":"subject_page-ui-prefab","variant":"V4_1_4","platform":"android"}]].
		/// The platform is fixed to android.
		/// </summary>
		void LoadUIFromBundle()
		{
			string platform = string.Empty;
			platform = "android";

			string pendingJsonParams = string.Format("[[{{\"bundle_key\":\"{0}\",\"variant\":\"{1}\",\"platform\":\"{2}\"}}]]", SUBJECT_PAGES_ASSETS_BUNDLE_KEY, BUNDLE_VARIANT_KEY, platform);

			m_gate.pendingJsonParams = pendingJsonParams;
			m_client.ApiRequest(BUNDLE_PATH_ENDPOINT, OnBundlePathRequestComplete, 1);
		}

		/// <summary>
		/// Does nothing without a gate. For the English group the parameters become
		/// [["SBP_Audio_en"]], and the request goes through Client.instance rather than m_client.
		/// </summary>
		private void RequestAudioInfo()
		{
			if (m_gate != null)
			{
				m_gate.pendingId = REQUEST_API_AUDIO_ASSET_INFO;
				m_gate.pendingJsonParams = "[[\"" + m_audioGroupKey + "\"]]";
				Client.instance.ApiRequest(REQUEST_API_AUDIO_ASSET_INFO, OnRequestCompleteAudioAssetInfo, 1);
			}
		}

		private void OnRequestCompleteAudioAssetInfo(string jsonPayload)
		{
			// The response is URL-unescaped before JSON parsing; if parsing yields null, the
			// previously stored payload is used below.
			GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload> package = JsonConvert.DeserializeObject<GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload>>(WWW.UnEscapeURL(jsonPayload));
			if(package != null)
			{
				m_assetPathPayload = package.m_response.m_payload;
			}
			PrepareAudioPaths(m_assetPathPayload);
		}

		/// <summary>
		/// Copies the current group's entries into the shared dictionary. For example, info
		/// {"SBP_Audio_en": {"math": "/audio/math.mp3"}} under the English group gives
		/// m_audioPaths["math"] = "/audio/math.mp3". A null payload or a missing group leaves the
		/// dictionary as it was.
		/// </summary>
		private void PrepareAudioPaths(AssetPathPayload p_assetPathPayload)
		{
			if (p_assetPathPayload == null)
			{
				return;
			}

			Dictionary <string, Dictionary<string, string>> info = p_assetPathPayload.assetInfo;

			if(info != null && info.ContainsKey(m_audioGroupKey))
			{
				m_audioPaths.Clear();
				foreach (KeyValuePair<string, string> item in info[m_audioGroupKey])
				{
					m_audioPaths[item.Key] = item.Value;
				}
			}
		}

		/// <summary>
		/// Callback received after UI prefab is downloaded from CDN
		/// </summary>
		/// <param name="jsonPayload">Json payload.</param>
		void OnBundlePathRequestComplete(string jsonPayload)
		{
			ApiResponse<MultiBundlePathPayload> response = null;
			GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload> container = JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(WWW.UnEscapeURL(jsonPayload));
			if (container != null)
			{
				response = container.m_response;
			}
			else
			{
				Debug.Log("Could not load subject pages bundle");
				return;
			}

			// A failed response is only logged; m_uiPrefabLoaded stays false, so LoadPageText
			// keeps waiting.
			if(!response.m_success || response.m_payload == null)
			{
				Debug.LogError("OnBundlePathRequestComplete ==> DeserializeObject failed" + jsonPayload); 
			}
			else
			{
				string pendingBundlePath = Client.instance.cdnContentRootUrl + "/" + response.m_payload.m_bundlePaths[SUBJECT_PAGES_ASSETS_BUNDLE_KEY];

				Action uiPrefabLoadedAction = () =>
				{
					// The loaded bundle is looked up by the file name part of its URL, for example
					// "bundles/ui.pack" gives "ui.pack".
					BundlePackage bundle = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(Path.GetFileName(pendingBundlePath));
					bundle.GetAsset<GameObject>(SUBJECT_PAGE_PREFAB, (GameObject go) =>
					{
						Instantiate(go);
					}, (string fail) => 
					{
						Debug.LogError(fail);
					}, true);
					bundle.GetAsset<GameObject>("SpriteStoragePrefab", (GameObject go) =>
					{
						Instantiate(go);
						m_uiPrefabLoaded = true;
					}, (string fail) =>
					{
						Debug.LogError(fail);
					}, true);
				};

				BundledSystemContainer bundleContainer = response.m_payload.m_bundleInfo[SUBJECT_PAGES_ASSETS_BUNDLE_KEY];
				BundleLoadTool.instance.LoadBundle(bundleContainer, 
					pendingBundlePath,
					uiPrefabLoadedAction,
					() => { Debug.Log("Partial success"); },
					() => { Debug.LogError("Failed loading subject pages bundle."); });
				
			}
		}

		/// <summary>
		/// Waits until every pending page id is cleared, and stops early if the object was
		/// destroyed. It then requests play counts for all collected ids, raises UpdateActivities,
		/// reapplies a non-English language and hides the gate's progress indicator.
		/// </summary>
		IEnumerator DataLoaded()
		{
			if (m_loadingPageIDs != null)
			{
				while (m_loadingPageIDs.Count != 0)
				{
					if (m_destroyed) yield break;
					yield return null;
				}
				StartCoroutine(GetActivityPlayCount(m_idsForPlaycount.ToArray()));
				UpdateActivities.Invoke();
				Debug.Log("Download completed!");
				if (m_language != Language.en_US) {
					TranslationManager.instance.SelectLanguage(m_language);
				}

				m_gate.ToggleProgressIndicator(false);
			}
		}

		IEnumerator PlayCountQueue()
		{
			yield return null;
		}

		void OnDestroy()
		{
			m_destroyed = true;
			// Stops every coroutine started on this behaviour, including DataLoaded and any
			// AssignPlayCounts still running.
			StopAllCoroutines();
		}

		/// <summary>
		/// Starts the audio player. This audio player is NOT a base audio player in a subject page prefab
		/// </summary>
		void CreateAudioPlayer()
		{
			if (m_audioPlayer == null)
			{
				if ((m_audioPlayer = AudioPlayerController.Find()) == null) {
					m_audioPlayer = AudioPlayerController.Create();
				}
			}
		}

		/// <summary>
		/// The URL is the client content root followed directly by the stored path with no
		/// separator added, so stored paths need their own leading slash, for example root +
		/// "/audio/x.mp3".
		/// </summary>
		public void PlaySubCategorySound(SubjectPageSubCategory subCategory)
		{
			CreateAudioPlayer();
			if(subCategory == null)
			{
				Debug.LogError("Cannot play sound for null sub category.");
				return;
			}

			string cleanSoundPath = GetAudioAssetFromSubCategory(subCategory);
			if (string.IsNullOrEmpty(cleanSoundPath))
			{
				Debug.LogError("Could not retrieve sound name for category " + subCategory.SubcategoryName);
				return;
			}

			string audioPath = Client.instance.cdnContentRootUrl + cleanSoundPath;
			PlayAudioAtController(audioPath);
		}

		/// <summary>
		/// This sets the sound on the null source
		/// </summary>
		/// <param name="sound">Sound.</param>
		public void PlayAudio(string sound)
		{
			CreateAudioPlayer();
			if (string.IsNullOrEmpty(sound) || sound.Trim().Length == 0)
			{
				Debug.LogError("Cannot play sound with empty name");
				return;
			}

			string audioPath = m_cdnRootURL + "/artwork" + sound;
			PlayAudioAtController(audioPath);
		}

		/// <summary>
		/// Queues a Sound on the shared player, and OnAudioReady starts playback once the player
		/// reports the sound as ready.
		/// </summary>
		private void PlayAudioAtController(string audioPath)
		{
			if (string.IsNullOrEmpty(audioPath))
			{
				Debug.LogError("Cannot play sound for empty audio path.");
				return;
			}

			// note: Using the "ROLLOVER" category so this sound does NOT
			// try and sync w/ any music that is being played in the background from other channels
			playableSound = new Sound(OnAudioReady, audioPath, "ROLLOVER", false, false);
			m_audioPlayer.AddAudio(playableSound);
		}

		/// <summary>
		/// Same path as PlaySubCategorySound but keyed on the category name: the formatted name is
		/// looked up in m_audioPaths and the result is appended to the content root.
		/// </summary>
		public void PlayAudio(SubjectPageCategory category)
		{
			CreateAudioPlayer();
			if (category == null)
			{
				Debug.LogError("Cannot play sound for an empty category.");
				return;
			}

			string cleanSoundName = GetAudioAssetFromCategory(category);
			if (string.IsNullOrEmpty(cleanSoundName))
			{
				Debug.LogError("Could not retrieve sound name for category " + category.CategoryName);
				return;
			}

			string audioPath = Client.instance.cdnContentRootUrl + cleanSoundName;
			PlayAudioAtController(audioPath);
		}

		/// <summary>
		/// Plays the queued sound identified by the id the player passed back.
		/// </summary>
		private void OnAudioReady(string uniqueId)
		{
			m_audioPlayer.PlayAudio(uniqueId);
		}

		/// <summary>
		/// Normalizes a display name into an audio key. Newlines become '-', '&amp;' becomes "And",
		/// then lowercase; the regex drops non-word characters not followed by a letter and a word
		/// character, and spaces become '-'. "Art &amp;\nColors" becomes "art and-colors" and then
		/// "art-and-colors", and "Math!" becomes "math". A space before a one-letter word is
		/// dropped: "A &amp; B" gives "a-andb".
		/// </summary>
		private string FormatCategoryName(string name)
		{
			string cleanCategoryName = name.Replace('\n', '-').Replace("&", "And").ToLower();
			Regex regex = new Regex(@"\W(?![a-z]\w)");
			string secondCategoryName = regex.Replace(cleanCategoryName, string.Empty);

			return secondCategoryName.Replace(' ', '-');
		}

		/// <summary>
		/// Returns the mapped CDN-relative path for the category name, or null when the name is
		/// empty or not in m_audioPaths.
		/// </summary>
		public string GetAudioAssetFromCategory(SubjectPageCategory audioCategory)
		{
			if (string.IsNullOrEmpty(audioCategory.CategoryName))
			{
				Debug.LogError("Cannot retrive sound name on a null category name. " + audioCategory.AnalyticsID);
				return null;
			}

			string formattedName = FormatCategoryName(audioCategory.CategoryName);
			return RetrieveAudioNameFromDict(formattedName, audioCategory.APIKey);
		}

		public string GetAudioAssetFromSubCategory(SubjectPageSubCategory audioCategory)
		{
			if (string.IsNullOrEmpty(audioCategory.SubcategoryName))
			{
				Debug.LogError("Cannot retrive sound name on a null category name. " + audioCategory.AnalyticsID);
				return null;
			}

			string formattedName = FormatCategoryName(audioCategory.SubcategoryName);
			return RetrieveAudioNameFromDict(formattedName, audioCategory.APIKey);
		}

		/// <summary>
		/// Exact key match on the formatted name; null when the dictionary has no such key, which
		/// the callers log.
		/// </summary>
		private string RetrieveAudioNameFromDict(string audioKey, string apiKey)
		{
			if (m_audioPaths == null)
			{
				return null;
			}
			if (m_audioPaths != null && m_audioPaths.ContainsKey(audioKey))
			{
				return m_audioPaths[audioKey];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Uses the session's selected category and subcategory for the gate key, then walks the
		/// first top-level node whose key equals the gate key and has children. It picks
		/// m_loadedPageID and starts page downloads: grandchildren's pages when a child has them,
		/// otherwise the child's own page. The loop stops after that node.
		/// </summary>
		void GetActivityIcons()
		{
			if (m_subjectPagePayload == null)
			{
				return;
			}

			string selectedCategory = string.Empty;
			string selectedSubcategory = string.Empty;

			if (m_sessionManager != null)
			{
				SessionData sessionData = m_sessionManager.LoadSessionData(gateKey);
				if (sessionData != null)
				{
					selectedCategory = sessionData.SelectedCategory;
					selectedSubcategory = sessionData.SelectedSubcategory;
				}
			}

			if (m_subjectPagePayload.m_navigationNodes != null && m_subjectPagePayload.m_navigationNodes.Length > 0)
			{
				// iterate to see if any navigation nodes are selected
				for (int i = 0; i < m_subjectPagePayload.m_navigationNodes.Length; i++)
				{
					m_currentNavigationNode = m_subjectPagePayload.m_navigationNodes[i];
					if (m_currentNavigationNode != null && m_currentNavigationNode.m_childNodes != null)
					{

						if (m_currentNavigationNode.m_key == m_gateKey)
						{
							// if so - iterate through it's children
							for (int j = 0; j < m_currentNavigationNode.m_childNodes.Count; j++)
							{
								NavigationNode childNode = m_currentNavigationNode.m_childNodes[j];
								if (childNode != null)
								{
									string id = childNode.m_pageId;
									// With no session selection, the first child's page is chosen
									// and later children are skipped because m_loadedPageID is
									// already set. With a category selected, the child whose key
									// matches is chosen.
									if (string.IsNullOrEmpty(m_loadedPageID) ||
									    !string.IsNullOrEmpty(selectedSubcategory))
									{
										if (string.IsNullOrEmpty(selectedCategory) ||
										    childNode.m_key == selectedCategory)
										{
											m_loadedPageID = id;
										}
									}

									if (childNode.m_childNodes != null && childNode.m_childNodes.Count > 0)
									{
										for (int k = 0; k < childNode.m_childNodes.Count; k++)
										{
											NavigationNode subChildNode = childNode.m_childNodes[k];
											if (subChildNode != null)
											{
												string subChildId = subChildNode.m_pageId;
												// A matching subcategory overrides the child-level
												// choice made above.
												if (!string.IsNullOrEmpty(selectedSubcategory) &&
												    subChildNode.m_key == selectedSubcategory)
												{
													m_loadedPageID = subChildId;
												}

												// StartCoroutine runs FetchPageData right away up to
												// its yield, so each page id is already in
												// m_loadingPageIDs before this loop moves on.
												StartCoroutine(FetchPageData(subChildId, k));
											}
										}
									} else
									{
										StartCoroutine(FetchPageData(id, j));
									}
								}
							}
							// No page was picked, so the session selection matched no child or
							// grandchild key.
							if (string.IsNullOrEmpty(m_loadedPageID))
							{
								if (!string.IsNullOrEmpty(selectedSubcategory))
								{
									Debug.LogError("There was a subcategory selected but it was not found." + selectedSubcategory);
								} else if (!string.IsNullOrEmpty(selectedCategory))
								{
									Debug.LogError("There was a category selected but it was not found." + selectedCategory);
								}
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only ids present in m_pageFiles are added to the pending list. A missing id is only
		/// logged, so it never holds up DataLoaded. The request is tagged with the page id so
		/// OnPageDataFailed can remove it.
		/// </summary>
		IEnumerator FetchPageData(string pageId, int index)
		{
			if (!string.IsNullOrEmpty(pageId) && m_subjectCategoryData != null &&
			    m_subjectPagePayload.m_pageFiles != null && m_subjectPagePayload.m_pageFiles.ContainsKey(pageId))
			{
				PageFile pageFileInfo = m_subjectPagePayload.m_pageFiles[pageId];
				// Content root and page URL are joined with no separator, so m_pageUrl needs its
				// own leading slash.
				string url = m_cdnContentRootURL + pageFileInfo.m_pageUrl;
				string hash = pageFileInfo.m_pageHash;
				m_loadingPageIDs.Add(pageId);
				Debug.Log("Page Data URL: " + url);
				HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Get, OnPageDataLoaded);
				request.Tag = pageId;
				request.Send();
			} else {
				Debug.LogWarning("the page files did not contain id " + pageId);
			}

			yield return null;
		}

		/// <summary>
		/// Stores the node as JSON in PlayerPrefs and saves at once; GetSelectedNode reads it back,
		/// or returns null when the key is absent.
		/// </summary>
		public void SetSelectedNode(NavigationNode node)
		{
			string wtfFuckingNodeObject = JsonConvert.SerializeObject(node);
			PlayerPrefs.SetString(SELECTED_NODE_KEY, wtfFuckingNodeObject);
			PlayerPrefs.Save();
		}

		public NavigationNode GetSelectedNode()
		{
			NavigationNode outNode = null;

			if (PlayerPrefs.HasKey(SELECTED_NODE_KEY))
			{
				string wtfFuckingNode = PlayerPrefs.GetString(SELECTED_NODE_KEY);
				outNode = Newtonsoft.Json.JsonConvert.DeserializeObject<NavigationNode>(wtfFuckingNode);
			}
			return outNode;
		}

		/// <summary>
		/// Linear scan for the page file whose m_pageUrl equals the given string exactly; returns
		/// an empty string when none match.
		/// </summary>
		public string GetPageHash(string url)
		{
			string outHash = string.Empty;
			if (m_subjectPagePayload != null)
			{
				if(m_subjectPagePayload.m_pageFiles != null)
				{
					foreach (KeyValuePair<string, PageFile> pageElement in m_subjectPagePayload.m_pageFiles)
					{
						if (pageElement.Value.m_pageUrl == url)
						{
							outHash = pageElement.Value.m_pageHash;
							break;
						}
					}
				}
			}

			return outHash;
		}

		/// <summary>
		/// First category whose m_apiKeys equals apiKey gives its label; an empty string when none
		/// match or the data isn't loaded.
		/// </summary>
		public string GetCategoryName(string apiKey)
		{
			string outName = string.Empty;

			if (m_subjectCategoryData != null)
			{
				if (m_subjectCategoryData.Length > 0)
				{
					for (int i = 0; i < m_subjectCategoryData.Length; i++)
					{
						SubjectPageCategoryData element = m_subjectCategoryData[i];
						if (element != null)
						{
							if (element.m_apiKeys == apiKey)
							{
								outName = element.m_label;
								break;
							}
						}
					}
				}
			}
			return outName;
		}

		/// <summary>
		/// Same first-match lookup as GetCategoryName, returning the whole entry or null.
		/// </summary>
		public SubjectPageCategoryData GetCategoryData(string apiKey)
		{
			SubjectPageCategoryData outObj = null;

			if (m_subjectCategoryData != null)
			{
				if (m_subjectCategoryData.Length > 0)
				{
					for (int i = 0; i < m_subjectCategoryData.Length; i++)
					{
						SubjectPageCategoryData element = m_subjectCategoryData[i];
						if (element != null)
						{
							if (element.m_apiKeys == apiKey)
							{
								outObj = element;
								break;
							}
						}
					}
				}
			}
			return outObj;
		}

		/// <summary>
		/// First-match lookup over the subcategory data, returning the entry or null.
		/// </summary>
		public SubjectPageSubcategoryData GetSubCategoryData(string apiKey)
		{
			SubjectPageSubcategoryData outObj = null;

			if (m_subjectSubcategoryData != null)
			{
				if (m_subjectSubcategoryData.Length > 0)
				{
					for (int i = 0; i < m_subjectSubcategoryData.Length; i++)
					{
						SubjectPageSubcategoryData element = m_subjectSubcategoryData[i];
						if (element != null)
						{
							if (element.m_apiKeys == apiKey)
							{
								outObj = element;
								break;
							}
						}
					}
				}
			}
			return outObj;
		}

		void OnNavigationDataLoaded(string loadedPageText)
		{
			// Handled in a coroutine so parsing can wait for the UI prefab before anything is
			// applied.
			StartCoroutine(LoadPageText(loadedPageText));
		}

		/// <summary>
		/// Parses the navigation response, waits for m_uiPrefabLoaded, then stores the payload,
		/// sets the classroom key and raises PageLoaded. Grades containing a preschool, pre-k or
		/// kindergarten id win at once; for example ["1st Grade", "Kindergarten"] ends as the T-K
		/// classroom. An empty grade list clears the key, and a list with no matches leaves it
		/// unchanged.
		/// </summary>
		IEnumerator LoadPageText(string loadedPageText)
		{
			SubjectPagesApiResponse<SubjectPagesPayload> loadedNavigationData = null;
			GatePackage<SubjectPagesApiResponse<SubjectPagesPayload>, SubjectPagesPayload> package = JsonConvert.DeserializeObject<GatePackage<SubjectPagesApiResponse<SubjectPagesPayload>, SubjectPagesPayload>>(WWW.UnEscapeURL(loadedPageText));
			if(package != null)
			{
				loadedNavigationData = package.m_response;
			}
			while (!m_uiPrefabLoaded) { yield return null; }
			if (loadedNavigationData == null || loadedNavigationData.m_payload == null || !loadedNavigationData.m_success)
			{
				Debug.LogError("Navigation Data could not be loaded! GameObject: " + name);
			}
			else
			{
				m_subjectPagePayload = loadedNavigationData.m_payload;

				if (m_subjectPagePayload.m_gradeLevelInfo.Length > 0)
				{
					foreach (string grade in m_subjectPagePayload.m_gradeLevelInfo)
					{
						if (grade.Contains(PRESCHOOL_ID) || grade.Contains(PRE_K_ID) || grade.Contains(KINDERGARTEN_ID))
						{
							m_classroomKey = KINDERGARTEN_CLASSROOM_ID;
							break;
						} else
						{
							if (grade.Contains(FIRST_GRADE_ID))
							{
								m_classroomKey = FIRST_GRADE_CLASSROOM_ID;
							}
						}
					}
				} else
				{
					m_classroomKey = string.Empty;
				}

				if (PageLoaded != null)
				{
					PageLoaded(m_subjectPagePayload, m_gateKey);
				}
			}

			// Runs even when parsing failed; GetActivityIcons then returns early because
			// m_subjectPagePayload is still null.
			GetActivityIcons();
		}

		/// <summary>
		/// Applies an activity group payload given as a raw JSON string, using the same bookkeeping
		/// as the success branch of OnPageDataLoaded.
		/// </summary>
		void ProcessActivityGroupPayload(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				Debug.LogError("Could not process data");
				return;
			}

			m_groupPayload = JsonConvert.DeserializeObject<ActivityGroupInfoPayload>(data);
			if (m_groupPayload != null)
			{
				m_idsForPlaycount.AddRange(m_groupPayload.m_acitvityIds);
				if (m_loadingPageIDs.Contains(m_groupPayload.m_pageId))
				{
					m_loadingPageIDs.Remove(m_groupPayload.m_pageId);
				}
				Debug.Log("Group: " + m_groupPayload.m_pageId + " Loaded (" + m_groupPayload.m_acitvityIds.Length + ")");
				ActivityManager.Instance.ActivityGroupPayloads.Add(m_groupPayload);
				if (m_loadingRoutine == null)
				{
					m_loadingRoutine = StartCoroutine(DataLoaded());
				}
			}
			else
			{
				Debug.LogError("Could not get the Activity Group Info from the response! GameObject: " + name);
			}
		}

		/// <summary>
		/// A response counts as successful only when the request state is Finished, the response
		/// reports success and the pending list exists. Every failure that has a request goes
		/// through OnPageDataFailed, so its id is cleared and DataLoaded can still finish.
		/// </summary>
		void OnPageDataLoaded(HTTPRequest originalRequest, HTTPResponse response)
		{
			if (response == null)
			{
				Debug.LogError("Request is null! GameObject: " + name);
				OnPageDataFailed(originalRequest);
			}
			else
			{
				if (originalRequest != null)
				{
					string urlToRetrieveHash = originalRequest.Uri.AbsolutePath;
					string pageHash = GetPageHash(urlToRetrieveHash);

					print("Page data loaded Hash: " + pageHash + " URI: " + originalRequest.Uri.AbsolutePath);
					print("State: " + originalRequest.State + " ResponseSuccess: " + response.IsSuccess + " LoadingPageIDsCount: " + m_loadingPageIDs.Count);
					if (originalRequest.State == HTTPRequestStates.Finished &&
					    response.IsSuccess && m_loadingPageIDs != null)
					{
						m_groupPayload = JsonConvert.DeserializeObject<ActivityGroupInfoPayload>(response.DataAsText);
						if (m_groupPayload != null)
						{
							m_idsForPlaycount.AddRange(m_groupPayload.m_acitvityIds);
							// On success the id removed is the payload's m_pageId, not the request
							// tag, so the two must match for the wait in DataLoaded to end.
							if (m_loadingPageIDs.Contains(m_groupPayload.m_pageId))
							{
								m_loadingPageIDs.Remove(m_groupPayload.m_pageId);
							}
							Debug.Log("Group: " + m_groupPayload.m_pageId + " Loaded (" + m_groupPayload.m_acitvityIds.Length + ")");
							ActivityManager.Instance.ActivityGroupPayloads.Add(m_groupPayload);
							if (m_loadingRoutine == null)
							{
								m_loadingRoutine = StartCoroutine(DataLoaded());
							}
						}
						else
						{
							Debug.LogError("Could not get the Activity Group Info from the response! GameObject: " + name);
							OnPageDataFailed(originalRequest);
						}
					}
					else
					{
						Debug.LogError("Request state isn't valid! GameObject: " + name + " state: " + originalRequest.State + " code: " + response.StatusCode);
						OnPageDataFailed(originalRequest);
					}
				}
				else
				{
					Debug.LogError("original request is null! GameObject: " + name);
				}
			}
		}

		/// <summary>
		/// Removes the failed request's tagged page id, and starts DataLoaded if nothing has
		/// started it, so a load where every page failed still completes.
		/// </summary>
		private void OnPageDataFailed(HTTPRequest originalRequest)
		{
			if (originalRequest != null && m_loadingPageIDs != null)
			{
				m_loadingPageIDs.Remove(originalRequest.Tag as string);
			}
			if (m_loadingRoutine == null)
			{
				m_loadingRoutine = StartCoroutine(DataLoaded());
			}
		}

		/// <summary>
		/// Sends all ids as one nested array; ids 1, 2 and 3 become [[1,2,3]]. With no ids only a
		/// log line is written and no request is made.
		/// </summary>
		IEnumerator GetActivityPlayCount(int[] activityIDs)
		{
			if (activityIDs != null && activityIDs.Length > 0)
			{
				
				int[][] jsonParams = new int[][]
				{
					activityIDs
				};

				m_gate.pendingJsonParams = JsonConvert.SerializeObject(jsonParams);

				m_client.ApiRequest(GET_PLAYS_KEY, OnGetPlaysComplete, 1);
			}
			else
			{
				Debug.Log("Invalid activity ids when attempting to get play count!");
			}

			yield return null;
		}

		/// <summary>
		/// Play counts are assigned only when the parsed dictionary holds at least one entry.
		/// </summary>
		private void OnGetPlaysComplete(string payload)
		{
			var container = GetPlaysApiResponse<Dictionary<string, int>>.Deserialize(payload);
			if(container != null && container.m_payload != null && container.m_payload.Count > 0)
			{
				StartCoroutine(AssignPlayCounts(container.m_payload));
			}
		}

		/// <summary>
		/// Writes m_playCount on every activity, in every group payload held by ActivityManager,
		/// whose key appears in the response; activities with no count keep their current value.
		/// </summary>
		private IEnumerator AssignPlayCounts(Dictionary<string, int> playCounts)
		{
			for(int i = 0; i < ActivityManager.Instance.ActivityGroupPayloads.Count; i++)
			{
				var payload = ActivityManager.Instance.ActivityGroupPayloads[i];
				foreach(KeyValuePair<string,ActivityGroupInfo> activity in payload.m_activityInfo)
				{
					if(playCounts.ContainsKey(activity.Key))
					{
						payload.m_activityInfo[activity.Key].m_playCount = playCounts[activity.Key];
					}
				}
			}

			yield return null;
		}
	}
}
