/*
 * Drives start-up of the landing page scene. On Awake it makes sure an audio player and a Gate
 * exist, then creates a LandingPageModel whose requests fill this controller's audio, payload and
 * bundle dictionaries, and it checks every frame until the model sets AssetListLoaded. It then
 * requests the landing page bundle path, loads that bundle through BundleLoadTool, hands the model
 * and View to Facade, and builds the page for the market MarketAndLanguage reports. The static
 * instance is how the model and the audio helpers reach this shared state.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK;
using System.Collections;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.Bundles.V1B;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Utils;
using System.IO;
using Core.Localization.LinguaFranca.Runtime;
using System.Collections.Generic;

namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
	public class MainController : SceneController
	{		
		public static readonly string m_variant = "V4_1_4";

		private static readonly string BUNDLE_PATH_PAYLOAD = "unity_get_bundles";
		private static readonly string BUNDLE_KEY = "landingpage_basics";
		
		/// <summary>
		/// LandingPageModel.LoadBundlesCompleted fills this and BundlePath, overwriting entries key
		/// by key.
		/// </summary>
		public Dictionary<string, BundledSystemContainer> BundleInfo { get { return m_bundleInfo; } set { m_bundleInfo = value; } }
		public Dictionary<string, string> BundlePath { get { return m_bundlePath; } set { m_bundlePath = value; } }
		public bool AssetListLoaded { get { return m_assetListLoaded; } set { m_assetListLoaded = value; } }
		public Language Language { get { return m_language; } }
		public Dictionary<string, string> PayloadPaths { get { return m_payloadPaths; } }
		public Dictionary<string, string> AudioPaths { get { return m_audioPaths; } }
		public static MainController instance { get; private set; }

		private Language m_language;
		/// <summary>
		/// Starts as INTERNATIONAL and is reassigned in LoadUI; LandingPageModel.PrepareAudioPaths
		/// reads it to pick audio groups.
		/// </summary>
		public MarketLocation m_currentMarketLocation = MarketLocation.INTERNATIONAL;
		private MultiBundlePathPayload m_bundlePayload;
		private Dictionary<string, string> m_audioPaths = new Dictionary<string, string>();
		private Dictionary<string, string> m_payloadPaths = new Dictionary<string, string>();
		private bool m_assetListLoaded = false;
		private string m_bundleName;
		private Dictionary<string, BundledSystemContainer> m_bundleInfo = new Dictionary<string, BundledSystemContainer>();
		private Dictionary<string, string> m_bundlePath = new Dictionary<string, string>();
		private BundlePackage m_bundlePackage;
		private LandingPageModel model;
		/**
		 * Model is found in the Awake method
		 * 
		 */
		void Awake(){
			Init ();
			// Must be set before ClientLoggedIn, because the model's response handlers write into
			// MainController.instance.
			instance = this;
			// check for a sound player in the scene
			// we need a sound player instantiated before creating other
			// scene specific objects in the scene
			if( AudioPlayerController.Find() == null ){
				AudioPlayerController.Create();	
			}
			// look for Gate in the scene ... we need for 
			// translations
			if( Gate.Find() == null ){
				Gate.Create(); 
			}
			ClientLoggedIn(true);
			// OnDestroy removes this handler again, so TranslationManager stops calling into a
			// destroyed controller.
			TranslationManager.instance.m_observerDelegates += ToggleTranslation;
		}
		
		public void OnDestroy(){
			TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
		}

		void ToggleTranslation(Language obj){
			m_language = obj;
		}
		private void ClientLoggedIn(bool obj){
			Debug.Log("NEW MODEL!!!");
			model=new LandingPageModel(); 
			model.GetStartModelCommands();
			StartCoroutine (WaitAssetListBeLoaded());
		}

		/// <summary>
		/// Yields one frame at a time; if the model never sets the flag, for example on a null
		/// bundle list response, no landing page bundle is requested.
		/// </summary>
		private IEnumerator WaitAssetListBeLoaded(){
			while (!m_assetListLoaded) {
				yield return null;
			}
			// Gate.pendingJsonParams is shared with the model's requests and is only written here
			// after AssetListLoaded, when those have finished; it asks for the single
			// landingpage_basics entry on android.
			Gate.Find().pendingJsonParams = "[[{\"bundle_key\":\"" + BUNDLE_KEY + "\",\"variant\":\"" + m_variant + "\",\"platform\":\"android\"}]]";
			Client.instance.ApiRequest (BUNDLE_PATH_PAYLOAD, OnBundlePathRequestComplete);
		}
		
		private void OnBundlePathRequestComplete(string jsonPayload)
		{
			string decompiledPath;
			// The response arrives URL-escaped and is unescaped before JSON parsing.
			var obj = JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(WWW.UnEscapeURL(jsonPayload));
			if ( obj != null )
			{
				if ( obj.m_response != null && obj.m_response.m_payload != null )
				{
					m_bundlePayload =  obj.m_response.m_payload;
				}				
			}
			else{
				Debug.Log ("OnBundlePathRequestComplete ==> DeserializeObject failed");
			}

			var inPayload = m_bundlePayload.m_bundleInfo [BUNDLE_KEY];
			// The URL is the CDN root from Gate resources, a slash, then the path listed for
			// BUNDLE_KEY; its file name becomes the key that OnBundleLoaded passes to
			// GetBundlePackage.
			decompiledPath = Gate.Find().GetResource("api_domains", "cdn_content_root_url") + "/" + m_bundlePayload.m_bundlePaths[BUNDLE_KEY];
			m_bundleName = Path.GetFileName (decompiledPath); 
			Debug.Log ("m_bundlePath = " + decompiledPath);
			Debug.Log ("m_bundleName = " + m_bundleName);
			BundleLoadTool.instance.LoadBundle(inPayload, decompiledPath, OnBundleLoaded, null, OnBundleFail);
		}

		private void OnBundleLoaded(){
			m_bundlePackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(m_bundleName);
			LoadUI();
		}

		private void OnBundleFail(){
			Debug.Log("Failed to load landing page bundle!");
		}
		 
		public void LoadUI(){
			Facade.instance.SetNewModel(model);
			Facade.instance.SetNewView(GetComponent<View>());
			// Both market and language are overwritten here, and any market other than US goes
			// through International.
			MarketAndLanguage.Initialize(out m_currentMarketLocation, out m_language);
			if (m_currentMarketLocation == MarketLocation.US) {
				Us();
			} else {
				International();
			}
		}

		public void International()
		{
			m_currentMarketLocation = MarketLocation.INTERNATIONAL;
			CreatePrefab ();
		}

		public void Us()
		{
			m_currentMarketLocation = MarketLocation.US;
			CreatePrefab ();
		}

		private void CreatePrefab(){
			BasicLandingPageManagerMVC.Create(m_currentMarketLocation, m_bundlePackage);
		}

		/// <summary>
		/// Every ".mp3" is removed before lookup, so "hover.mp3" and "hover" find the same entry;
		/// null means no entry.
		/// </summary>
		public string GetAudioAsset(string audioKey){
			if(audioKey.Contains(".mp3")){
				audioKey = audioKey.Replace (".mp3", string.Empty);
			}
			if (m_audioPaths != null && m_audioPaths.ContainsKey (audioKey)) {
				return m_audioPaths [audioKey];
			}
			return null;
		}
		
		public string GetPayloadPath(string p_payloadKey)
		{
			if (m_payloadPaths != null && m_payloadPaths.ContainsKey (p_payloadKey)) {
				return m_payloadPaths [p_payloadKey];
			}
			return null;
		}
	}
}
