using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Global;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;


namespace CYDAVIK.StudentHomepage.V1
{
	/// <summary>
	/// Drives the homepage: requests the scene and audio data, builds the page, and refreshes it
	/// when settings are saved.
	/// </summary>
	public class StudentHomepageControl : MonoBehaviour, ISynapseListener<SettingsSavedSC>
	{
		/// <summary>
		/// Name applied to the game object to aid in being found.
		/// </summary>
        const string CONTAINER_NAME = "StudentHomepageControl";

		/// <summary>
		/// This is the pending path used by the gate with the bundle information.
		/// </summary>
		const string BUNDLE_PENDING_ID = "unity_get_bundles";

        /// <summary>
        /// The path name for MultiBundlePathInfo page
        /// </summary>
        private const string EDITOR_INFO_PATH_BUNDLE = "MultiBundlePathInfoSHP";

        /// <summary>
        /// The path name for Page Info json.
        /// </summary>
		private const string EDITOR_INFO_PATH_SCENE = "StudentHomepageInfo";
		/// <summary>
		/// Bundled fallback data for non-US markets.
		/// </summary>
		private const string EDITOR_INFO_PATH_SCENE_INT = "StudentHomepageInfoINT";

		// Api statics
		const string REQUEST_API_BUNDLE_INFO = "unity_get_bundles";
		const string REQUEST_API_AUDIO_ASSET_INFO = "unity_get_assets";
	    const string REQUEST_API_SCENE_INFO = "homepage_build";

		// jsons
		const string SHP_LOCAL_ROOT = "http://dev.example/UnityBundle/StudentHomepage/";
		const string BUNDLE_PENDING_JSON_AND = "[[{\"bundle_key\":\"StudentHomepage\",\"variant\":\"V4_1_4\",\"platform\":\"android\"}]]";
		const string BUNDLE_URL = "https://content.example/UnityBundle/student_homepage/android/sdpi/V4_1_4/StudentHomepage.unity3d";
		const string BUNDLE_JSON_URL = "https://content.example/UnityBundle/student_homepage/android/sdpi/V4_1_4/StudentHomepage.unity3d_output.json";

		/// <summary>
		/// With a value of 1, the first failed scene request goes straight to the bundled JSON,
		/// with no retry.
		/// </summary>
		const int MAX_FAILURES = 1;

		public Language m_language = Language.en_US;
		public MarketLocation m_homepageLocation;
		public StudentHomepage.School m_homepageType;
		public bool m_useLocalPayloadInfo;

		private string m_bundlePath;
		private string m_bundleJsonPath;
		private bool m_isBundleReady;

		private AssetPathPayload        m_assetPathPayload   = null;

		/// <summary>
		/// Static, so the built page and its payload outlive this component; OnEnable uses this to
		/// tell a first build from a re-entry.
		/// </summary>
		private static StudentHomepage  m_homepage = null;
		private static StudentHomepageInfoPayload m_payload = null;
		private int                     failures;

		/// <summary>
		/// Static and never cleared, so keys from earlier responses remain and a repeated key keeps
		/// its first value.
		/// </summary>
		private static Dictionary <string, string>  m_audioPaths = new Dictionary<string, string>();
		public Dictionary <string, string> audioPaths{
			get{ 
				return m_audioPaths;
			}
		}
		public bool audioPathsPrepared = false;

        public static StudentHomepage homepageInstance
        {
            get
            {
                return m_homepage;
            }
        }

        public static StudentHomepageInfoPayload homepagePayload
        {
            get
            {
                return m_payload;
            }
        }

        /// <summary>
        /// Finds the instance of this class via its container game object name.
        /// </summary>
        /// <returns>The instance of this class.</returns>
		public static StudentHomepageControl Find()
		{
			// Looks the instance up by type, not by the container name.
			StudentHomepageControl hpc = FindObjectOfType<StudentHomepageControl>();
			if (hpc == null) {
				Debug.LogWarning ("Classroom control container (the game object) with name StudentHomepageControl was not found!");
			}
			return hpc;
		}

		void Awake(){
			gameObject.name = CONTAINER_NAME;
            // Fills the market and language before OnEnable starts any request.
            MarketAndLanguage.Initialize(out m_homepageLocation, out m_language);
		}

	    private void StartRequest()
	    {
			MobileInitializeGate();
			RequestBundleInfo();
	    }

		/// <summary>
		/// Initializes this instance by validation if there is the client existent or not
		/// If there is not a client an attempt of creation will initiate.
		/// Waits for it to be possible to proceed after the instantiation
		/// </summary>
		IEnumerator InitializeWebServices(){
			Client client = Client.instance;
			if(client == null){
				Client.Create ();
			}

			// The requests below need the client, so the wait also applies in local payload mode
			// while the client does not exist yet.
			if (!m_useLocalPayloadInfo || Client.instance == null) {
				while (Client.instance == null) {
					yield return null;
				}
			} 
			StartRequest();
		}

		private void OnBundleLoadComplete(){
            Debug.Log("%%%%%%%%%%%%%%%%%% StudentHomepageControl -> OnBundleLoadComplete");
			m_isBundleReady = true;
		}

		private void OnBundleLoadCompletePartial(){
            Debug.Log("StudentHomepageControl -> OnBundleLoadCompletePartial");
		}

		private void OnBundleLoadFail(){
            Debug.LogError("StudentHomepageControl -> OnBundleLoadFail ");
            Debug.Log("StudentHomepageControl -> Reloading studenthomepage");
			// On a failed bundle load, the whole current scene is reloaded.
			Application.LoadLevel(Application.loadedLevel);
		}

		/// <summary>
		/// Callback for the Unity Bundle Info request.
		/// Switches loading to local resources and requests the scene info.
		/// </summary>
		/// <param name="jsonPayload">Json payload.</param>
		private void OnRequestCompleteBundlePathInfo(string jsonPayload)
		{
			// Every resource load after this comes from Resources, not from a bundle, whatever the
			// payload says.
			ResourceLoader.loadingMode = ResourceLoader.LoadingMode.RESOURCES;
			m_isBundleReady = true;

			// --------onto the scene---------
			RequestSceneInfo();
		}

		/// <summary>
		/// Callbacked from request complete Audios for banks and Call Outs
		/// </summary>
		/// <param name="jsonPayload">Json payload.</param>
		private void OnRequestCompleteAudioAssetInfo(string jsonPayload)
		{
			// A destroyed MonoBehaviour compares equal to null in Unity, so this guards callbacks
			// that arrive after the scene has been torn down.
			if(this == null || gameObject == null){
				Debug.LogError ("OnRequestCompleteAudioAssetInfo: missing object on callback");
				return;
			}
			Debug.Log ("OnRequestCompleteAudiosAssetInfo:" + jsonPayload);
            GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload> gatePackage = JsonConvert.DeserializeObject<GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload>>(WWW.UnEscapeURL(jsonPayload));

			// A failed or unparsed response leaves any earlier asset payload in place.
			if (gatePackage != null && gatePackage.m_response != null && gatePackage.m_response.m_success) {
				m_assetPathPayload = gatePackage.m_response.m_payload;
			}
		}

		private void HandleApiFailure(){
			failures++;
			// Example: the first failure makes failures 1, and 1 is not below 1, so the local path
			// is used. The counter is never reset.
			if (failures < MAX_FAILURES) {
				RequestSceneInfo();
			} else {
				RequestLocalSceneInfo();
			}
		}

		private void RequestLocalSceneInfo(){
			Debug.LogWarning ("Api BuildChild failed too many times. Requesting local JSON");
			TextAsset json = null;

			if(m_homepageLocation == MarketLocation.US)
				json = Resources.Load (EDITOR_INFO_PATH_SCENE, typeof (TextAsset)) as TextAsset;
			else
				json = Resources.Load (EDITOR_INFO_PATH_SCENE_INT, typeof (TextAsset)) as TextAsset;

			// With no bundled file, no homepage is built and the progress indicator stays on.
			if (json == null) {
				Debug.LogError ("Cannot locate local StudentHomepage data. Aborting process");
				return;
			}

			string payload = json.ToString (); 

			StartCoroutine( OnEditorRequestCompleteSceneInfo(payload) );
		}

		/// <summary>
		/// Callback for the scene info request.
		/// Creates the homepage from the response or handles the failure.
		/// </summary>
		/// <param name="jsonPayload">Json payload.</param>
		private IEnumerator OnRequestCompleteSceneInfo(string jsonPayload){
			 
			if (this == null || gameObject == null) {
				Debug.LogError ("OnRequestCompleteSceneInfo: missing object on callback");
				yield break;
			}

            // The audio request goes out before the scene payload is parsed, so both are in flight
            // together; the yield lets it start first.
            RequestAssetsInfo ();
            yield return null;

			StudentHomepageApiResponse<StudentHomepageInfoPayload> response = null;
            GatePackage<StudentHomepageApiResponse<StudentHomepageInfoPayload>, StudentHomepageInfoPayload> gatePackage = 
				JsonConvert.DeserializeObject<GatePackage<StudentHomepageApiResponse<StudentHomepageInfoPayload>, StudentHomepageInfoPayload>>(WWW.UnEscapeURL(jsonPayload));

			if (gatePackage != null) {
				response = gatePackage.m_response;
			}

			if(response != null && response.m_success){
                m_payload = response.m_payload;   
                if (response.m_payload != null)
                    GetVariablesValueFromServerResponse(response.m_payload);
                if (response.m_layout != null)
                    PrepareAudioPathsFromServerResponse(response.m_layout.m_storeFile);

                // Create is called after the payload sets m_homepageType, so the level from the
                // server applies.
                CreateStudentHomepage ();
			} else {
				HandleApiFailure ();
			}
		}

		//-----------editor----------

		private void EditorRequestBundleInfo()
		{
			OnRequestCompleteBundlePathInfo(string.Empty);
		}

		private void EditorRequestSceneInfo()
		{
            TextAsset json = null;
            if (m_homepageLocation == MarketLocation.US)
                json = Resources.Load(EDITOR_INFO_PATH_SCENE, typeof(TextAsset)) as TextAsset;
            else
                json = Resources.Load(EDITOR_INFO_PATH_SCENE_INT, typeof(TextAsset)) as TextAsset;

			string payload = json != null ? json.ToString () : string.Empty;
			Debug.Log ("StudentHomepageControl -> Editor_RequestSceneInfo " + payload);
			StartCoroutine(OnEditorRequestCompleteSceneInfo(payload));
		}

		private IEnumerator OnEditorRequestCompleteSceneInfo(string jsonPayload){
            RequestAssetsInfo ();
            yield return null;

            StudentHomepageApiResponse<StudentHomepageInfoPayload> response = null; 

			// The bundled file holds a bare response, not wrapped in a GatePackage as server
			// replies are.
			response = JsonConvert.DeserializeObject<StudentHomepageApiResponse<StudentHomepageInfoPayload>>(WWW.UnEscapeURL(jsonPayload));


			// A failed local parse builds nothing and never retries.
			if(response != null && response.m_success){
				m_payload = response.m_payload;
                if (response.m_payload != null)
                    GetVariablesValueFromServerResponse(response.m_payload);
                if (response.m_layout != null)
                    PrepareAudioPathsFromServerResponse(response.m_layout.m_storeFile);
				CreateStudentHomepage ();
			}

		}

        void MobileInitializeGate()
		{
			Gate gate = GetGate();
			// Gate pending fields act as the parameters of the next request, so they must be set
			// right before each ApiRequest.
			gate.pendingId = BUNDLE_PENDING_ID;
			gate.pendingJsonParams = BUNDLE_PENDING_JSON_AND;
		}

		void RequestBundleInfo()
		{
			// Does not call the server; it reports completion at once with an empty payload.
			OnRequestCompleteBundlePathInfo(string.Empty);
		}

        void RequestAssetsInfo()
        {
            GetGate().pendingId = REQUEST_API_AUDIO_ASSET_INFO;
            GetGate().pendingJsonParams = "[[\"SHP_Audio_en\",\"SHP_Audio_cn\"]]";
            Client client = Client.instance;

            // Client.instance is assumed to exist; InitializeWebServices waits for it except in
            // local mode.
            int numRetries = 1;
            // Keyed by its own id: the classroom asks the same endpoint at the same time, and a
            // request keyed by the endpoint would take the other's reply.
            client.ApiRequest(REQUEST_API_AUDIO_ASSET_INFO, OnRequestCompleteAudioAssetInfo, "homepage_assets", numRetries);
        }

		void ToggleGateProgressIndicator(bool value)
		{
			GetGate().ToggleProgressIndicator(value);
		}

		void RequestSceneInfo()
		{
			// Sets the parameters after the audio request may have set its own, so the order of
			// these calls decides which parameters each request takes.
			Gate.Find().pendingJsonParams = "[\"4.1\"]";

			Client client = Client.instance;
            
			int failureRecoveryAttemptsCount = 1;
			// The callback runs as a coroutine because handling yields once before parsing.
			client.ApiRequest(REQUEST_API_SCENE_INFO, (string jsonPayload) => { StartCoroutine(OnRequestCompleteSceneInfo(jsonPayload)); }, failureRecoveryAttemptsCount);
		}

		void GetBundlePathFromRequest(MultiBundlePathPayload bundlePathPayload)
		{
			string cdnContentRootUrl = Client.instance.cdnContentRootUrl;
			m_bundlePath = cdnContentRootUrl + "/" + bundlePathPayload.m_bundlePaths["StudentHomepage"];
            Debug.Log("m_bundlePath "+ m_bundlePath);
		}

		void CreateStudentHomepage()
		{
			m_homepage = StudentHomepage.Create(m_homepageLocation, m_homepageType, m_language);
			// The page is made a child of this control, so disabling the control also disables the
			// page.
			m_homepage.transform.SetParent (transform);
			ToggleGateProgressIndicator(false);
		}

		/// <summary>
		/// Gets the variables value from server response json
        /// Find Level and source is completely reliant on 
        /// the Scenery payload
		/// </summary>
		/// <param name="payload">Payload.</param>
		void GetVariablesValueFromServerResponse(StudentHomepageInfoPayload payload){
			//School
			if (payload.m_pathInfo != null) {
                // A level above 6 means first grade; 6 or below, or a missing path info, means
                // pre-K. Example: 7 gives FIRST_GRADE, 6 gives PRE_K.
                m_homepageType = payload.m_pathInfo.m_level > 6 ? StudentHomepage.School.FIRST_GRADE : StudentHomepage.School.PRE_K;
			} else {
				m_homepageType = StudentHomepage.School.PRE_K;
			}
		}

		/// <summary>
		/// Prepares the audio paths from server response Json
		/// </summary>
		/// <param name="storeFile">Store file.</param>
		void PrepareAudioPathsFromServerResponse(AudioStorefile storeFile){
			if (storeFile != null) {
				foreach (AudioStorefile.AudioEntry entry in storeFile.m_audioEntries) {
					if (!m_audioPaths.ContainsKey (entry.key)) {
						m_audioPaths.Add (entry.key, entry.value);
          					}
				}
				// Set even when the entry list added nothing new.
				audioPathsPrepared = true;
			} else {
				Debug.LogError ("No audio files inside server responce data");
			}
		}

	    private Gate GetGate()
	    {
	        Gate gate = Gate.Find();
	        if (gate == null)
	        {
	            gate = Gate.Create();
	        }
	        return gate;
	    }

		int m_timesEnabled = 0;

		void OnEnable(){
			//close category popup if open
			CategoryPopUp popUp = CategoryPopUp.Find ();
			if (popUp != null)
				DestroyImmediate (popUp.gameObject);
			
			// Entering the homepage forgets the last classroom and teacher.
			ClassroomSaveState.Clear ();

			// Page views are reported only on re-entry; the first view reports nothing here.
			if (m_timesEnabled > 0 && m_homepage != null) {
				m_homepage.TrackAnalyticsEvent ();
			} 

			if (m_homepage == null) {
				StartCoroutine(InitializeWebServices ());
			} else {				
				// Only the US market refreshes the payload on re-entry.
				if (m_homepageLocation == MarketLocation.US && m_timesEnabled > 0) {
					RecheckPayload ();
				}
			}
			m_timesEnabled++;
		}

		public void HandleSC (SettingsSavedSC command) {
			// Settings saved while the homepage is inactive are ignored, and OnEnable does not
			// refresh non-US pages, so those changes show only after a new build.
			if(this.gameObject.activeInHierarchy) {
				RecheckPayload();
			}
		}

		/// <summary>
		/// This is named recheck because it is used to both get fresh data about the hommepage and to check if the 
		/// Settings has changed been saved so it checked what to do with school level
		/// Request for the payload in the api and compares it to what is being seen to see if affects the gui.
		/// </summary>
		void RecheckPayload() {
			Gate.Find ().pendingJsonParams = "[\"4.1\"]";
			Client.instance.ApiRequest (REQUEST_API_SCENE_INFO, RecheckSceneInfo, 1);
		}

		public void RecheckSceneInfo(string jsonPayload) {
			StudentHomepageApiResponse<StudentHomepageInfoPayload> response = null; 
            GatePackage<StudentHomepageApiResponse<StudentHomepageInfoPayload>, StudentHomepageInfoPayload> gatePackage = JsonConvert.DeserializeObject<GatePackage<StudentHomepageApiResponse<StudentHomepageInfoPayload>, StudentHomepageInfoPayload>>(WWW.UnEscapeURL(jsonPayload));
			if (gatePackage != null) {
				response = gatePackage.m_response;
			}

			// Buttons depending on trial or membership state are re-initialised here, since the
			// page is not rebuilt.
			if (response != null && response.m_success) {
				m_payload = response.m_payload;

				// ---------- updating features in the scene. This is done because the homepage doesn't get completely recreated when the values about MOMS/free trial changed.
				MultiplyConditionsButtonBehaviour[] mcButtons = FindObjectsOfType<MultiplyConditionsButtonBehaviour> ();
				if (mcButtons != null) {
					foreach (MultiplyConditionsButtonBehaviour button in mcButtons)
						button.Init (m_homepageLocation);
				}

				FeaturedActivitiesButtonBehaviour faButton = FindObjectOfType<FeaturedActivitiesButtonBehaviour>();
                if (faButton != null)
					faButton.Init (m_homepageLocation);
			}

            // The level is updated even when m_success is false, as long as the path info is
            // present.
            if (response != null && response.m_payload != null && response.m_payload.m_pathInfo != null)
            {
                m_homepageType = response.m_payload.m_pathInfo.m_level > 6 ? StudentHomepage.School.FIRST_GRADE : StudentHomepage.School.PRE_K;

				// ---------- updating features in the Classroom Fade Button. 
				StudentHomepageButtonViewController classroomButtonViewController = StudentHomepageButtonViewController.Find (StudentHomepageButtonType.CLASSROOM);
				if (classroomButtonViewController != null) {
					classroomButtonViewController.UpdateSprites (m_homepageType);
				}
            }else{
                Debug.LogError("StudentHomepageControl.RecheckSceneInfo: Something went wrong retrieving the payload");
            }
		}

		public void OnDestroy() {
			// Frees assets the torn-down page no longer references.
			Resources.UnloadUnusedAssets ();
		}

		public string GetAsset(string key){
			string bankName;
			// Any language other than en_US uses the second bank.
			if(TranslationManager.instance.currentLanguage == Language.en_US)
				bankName = "SHP_Audio_en";
			else
				bankName = "SHP_Audio_cn";
			
			if(m_assetPathPayload != null && m_assetPathPayload.assetInfo != null && m_assetPathPayload.assetInfo.ContainsKey(bankName) && m_assetPathPayload.assetInfo[bankName].ContainsKey(key)){
				return m_assetPathPayload.assetInfo[bankName][key];
			}

			// Null when the asset payload has not arrived yet or the key is absent.
			return null;
		}
	}
}
