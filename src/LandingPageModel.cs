/*
 * Holds landing page state and runs the start-up request chain. An asset request fills
 * MainController's audio and payload path maps, then one bundle request covers every key in
 * BUNDLE_KEYS, and its response is merged into MainController's bundle maps before AssetListLoaded
 * is set. Each step writes its parameters to the shared Gate fields before calling
 * Client.ApiRequest with the handler for the next step.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using System;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Utils;
using System.Text;
using Core.Localization.LinguaFranca.Runtime;

public class LandingPageModel : Model
{
	private const string AUDIO_GROUP_KEY_EN = "Landing_Subpages_Audio_en";
	private const string AUDIO_GROUP_KEY_CN = "Landing_Subpages_Audio_cn";
	private const string PAYLOAD_KEY = "basics_payload";
	private const string REQUEST_API_AUDIO_ASSET_INFO = "unity_get_assets";
	private Gate m_gate;
	private AssetPathPayload m_assetPathPayload;

	private string[] BUNDLE_KEYS = new string[] {
		"landingpage_basics",
		"sports_subpage_basics",
		"music_subpage_basics",
		"family_subpage_basics",
		"numbers_subpage_basics",
		"color_subpage_basics",
		"english_sounds_subpage_basics",
		"topics_subpage_basics",
		"games_subpage_basics",
		"animations_subpage_basics",
		"shapes_subpage_basics",
		"books_subpage_basics",
		"sightwords_advanced_subpage_basics",
		"sightwords_intermediate_subpage_basics",
		"sightwords_beginner_subpage_basics",
		"sightwords_subpage_basics",
		"wordfamilies_subpage_basics",
		"alphabet_subpage_basics"
	};
	private bool m_paused = true;


	public LandingPageModel(){
	}

	/// <summary>
	/// The string must match an enum name exactly, case included, or ArgumentException is thrown,
	/// which LandingPageIC catches to fall back to navigation.
	/// </summary>
	public BasicSubpageManagerMVC.BasicsSubpageTypes LoadSubpagePrefab(string p_pageToLoad){
		var type = (BasicSubpageManagerMVC.BasicsSubpageTypes)Enum.Parse(typeof(BasicSubpageManagerMVC.BasicsSubpageTypes), p_pageToLoad);
		return type;
	}

	/// <summary>
	/// m_paused starts true, so the first call returns false and the second true.
	/// </summary>
	public bool PlayPauseBackSoung(){
		m_paused = !m_paused;
		return m_paused;
	}

	public override List<OutputCommand> GetStartModelCommands()
	{
		Debug.Log("GetStartModelCommands");
		List<OutputCommand> outputCommands = base.GetStartModelCommands();
		
		// Ask for audios using gate
		InitAssetsList();
		
		return outputCommands;
	}

	public void InitAssetsList()
	{
 		Debug.Log("InitAudioAssets");
		
		m_gate = Gate.Find();
		// Without a Gate no request goes out and AssetListLoaded is never set;
		// MainController.Awake creates one before building this model.
		if (m_gate != null)
		{
			Gate.Find().pendingId = REQUEST_API_AUDIO_ASSET_INFO;

			// One outer array holding the two audio group keys and the payload key.
			Gate.Find ().pendingJsonParams = "[[\"" + AUDIO_GROUP_KEY_EN + "\",\"" + AUDIO_GROUP_KEY_CN + "\",\"" + PAYLOAD_KEY + "\"]]";
			Client.instance.ApiRequest(REQUEST_API_AUDIO_ASSET_INFO, OnRequestCompleteAudioAssetInfo);
		}
	}
	
	private void OnRequestCompleteAudioAssetInfo(string jsonPayload)
	{
		Debug.Log("OnRequestCompleteAudiosAssetInfo:" + jsonPayload);
		
		var obj = JsonConvert.DeserializeObject<GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload>>(WWW.UnEscapeURL(jsonPayload));
		// If parsing yields null, m_assetPathPayload stays null on a first run and both Prepare
		// methods return at once, but the bundle request still goes out.
		if (obj != null)
		{
			m_assetPathPayload = obj.m_response.m_payload;
		}
		PrepareAudioPaths(m_assetPathPayload);
		PreparePayloadPaths(m_assetPathPayload);
		LoadBundles();
		
	}

	void LoadBundles(){
		string p_platform = string.Empty;
		p_platform = "android";
		var s = new StringBuilder("[[");
		for (var i = 0; i < BUNDLE_KEYS.Length; i++) {
			// A comma follows each entry except the last; with keys a and b the result is
			// [[{...a...},{...b...}]].
			string symbol = i < BUNDLE_KEYS.Length - 1 ? "," : string.Empty;
			// Doubled braces in the format string become literal braces in the JSON.
			s.Append (string.Format ("{{\"bundle_key\":\"{0}\",\"variant\":\"{1}\",\"platform\":\"{2}\"}}{3}", BUNDLE_KEYS [i], MainController.m_variant, p_platform,symbol));
		}

		s.Append ("]]");
		Gate.Find().pendingJsonParams = s.ToString();
		Debug.Log("Gate.Find().pendingJsonParams = " + Gate.Find().pendingJsonParams);
		Client.instance.ApiRequest("unity_get_bundles", LoadBundlesCompleted);
	}

	void LoadBundlesCompleted(string p_bundlesList){
		Debug.Log("LoadBundlesCompleted = " + p_bundlesList);
		// Returning here leaves AssetListLoaded false, so MainController keeps waiting.
		if (p_bundlesList == null) {
			return;
		}
		var gamePackage = JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(WWW.UnEscapeURL(p_bundlesList));
		ApiResponse<MultiBundlePathPayload> resp = gamePackage.m_response;
		
		if (resp.m_payload != null) {
			if(resp.m_payload.m_bundleInfo != null) {
				foreach(KeyValuePair<string, BundledSystemContainer> pair in resp.m_payload.m_bundleInfo) {
					MainController.instance.BundleInfo[pair.Key] = pair.Value;
				}
			}
			
			if(resp.m_payload.m_bundlePaths != null) {
				foreach(KeyValuePair<string, string> pair in resp.m_payload.m_bundlePaths) {
					MainController.instance.BundlePath[pair.Key] = pair.Value;
				}
			}
		}
		// Set even when the payload was empty, which releases MainController's coroutine.
		MainController.instance.AssetListLoaded = true;
	}

	private void PrepareAudioPaths(AssetPathPayload p_assetPathPayload)
	{
		if (p_assetPathPayload == null) {
			return;
		}
		
		Dictionary<string, Dictionary<string, string>> assetInfo = p_assetPathPayload.assetInfo;
		if (assetInfo == null)
		{
			Debug.LogError ("There was no audio paths in the payload.");
			return;
		}

		// US gets only the EN group; other markets get EN then CN, so a key in both ends with the
		// CN value. This runs before LoadUI assigns the market, so it reads whatever the field
		// holds then.
		if (MainController.instance.m_currentMarketLocation == MarketLocation.US) {
			if (assetInfo.ContainsKey (AUDIO_GROUP_KEY_EN)) {
				foreach (KeyValuePair<string, string> pair in assetInfo[AUDIO_GROUP_KEY_EN]) {
					MainController.instance.AudioPaths [pair.Key] = pair.Value;
				}
			}
		} else {
			if (assetInfo.ContainsKey (AUDIO_GROUP_KEY_EN)) {
				foreach (KeyValuePair<string, string> pair in assetInfo[AUDIO_GROUP_KEY_EN]) {
					MainController.instance.AudioPaths [pair.Key] = pair.Value;
				}
			}
			if (assetInfo.ContainsKey (AUDIO_GROUP_KEY_CN)) {
				foreach (KeyValuePair<string, string> pair in assetInfo[AUDIO_GROUP_KEY_CN]) {
					MainController.instance.AudioPaths [pair.Key] = pair.Value;
				}
			}
		}
	}
	
	private void PreparePayloadPaths(AssetPathPayload p_assetPathPayload)
	{
		if (p_assetPathPayload == null) {
			return;
		}
		Dictionary<string, Dictionary<string, string>> assetInfo = p_assetPathPayload.assetInfo;
		if (assetInfo != null && assetInfo.ContainsKey (PAYLOAD_KEY)) {
			foreach (KeyValuePair<string, string> pair in assetInfo[PAYLOAD_KEY]) {
				MainController.instance.PayloadPaths [pair.Key] = pair.Value;
			}
		}
	}
}
