/*
 * Requests the asset list for the "Keyboard_Songs_en" group, downloads every song JSON it names
 * and hands the parsed song infos to MusicButtonManager. Initialize issues the API request,
 * OnDownloadJsons checks the response and starts the download coroutine, and that coroutine fills
 * the shared song list and builds the buttons once. Each song's music path is rewritten relative
 * to the location its JSON came from.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using System;
using CYDAVIK.Core.V1.WebServices;
using System.Collections;
using CYDAVIK.Core.V1.Gate;

public class SongsLoader : MonoBehaviour {

	public MusicButtonManager m_musicButtonManager;

	List<JsonSongInfo> m_songInfoList;

	public void Initialize() {

		// Reset on each call, so songs from an earlier load are not added twice.
		m_songInfoList = new List<JsonSongInfo>();
		
		Gate.Find ().pendingJsonParams = "[[\"Keyboard_Songs_en\"]]";

		Client.instance.ApiRequest ("unity_get_assets", OnDownloadJsons);
	}

	private void DownloadJsonsFromResources(string path) {

		string jsonText = Resources.Load<TextAsset>(path).text;
		JsonGetAsset assetPayload = JsonConvert.DeserializeObject<JsonGetAsset>(jsonText);

		Dictionary<string, string> dict = assetPayload.payload.asset_info ["Keyboard_Songs_en"];
		 
		foreach (KeyValuePair<string, string> entry in dict) {

			string songInfoContent = Resources.Load<TextAsset>(entry.Value).text;

			JsonSongInfo songInfo = JsonConvert.DeserializeObject<JsonSongInfo>(songInfoContent);

			// Prefixes the song JSON's folder: entry "Songs/rain" with musicPath "rain.mp3" gives
			// "Songs/rain.mp3".
			songInfo.musicPath = System.IO.Path.GetDirectoryName(entry.Value) + '/' +  songInfo.musicPath;

			m_songInfoList.Add(songInfo);
		}

		m_musicButtonManager.Initialize (m_songInfoList);
	}


	void OnDownloadJsons(string jsonPayload) {

		Debug.Log ("OnDownloadJsons: " + jsonPayload);

		ApiResponse<AssetPathPayload> assetPayload = null;

		GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload> gatePackage = 
			JsonConvert.DeserializeObject <GatePackage<
			ApiResponse<AssetPathPayload>, AssetPathPayload>
				> (WWW.UnEscapeURL (jsonPayload));


		if (gatePackage != null && gatePackage.m_response.m_success) {
			assetPayload = gatePackage.m_response;
		} else {
			Debug.LogError ("Error downloading notes");
		}

		// Unity reports a destroyed component as equal to null, so a response arriving after this
		// loader was destroyed stops here instead of starting a coroutine on it.
		if (this == null) {
			return;
		}

		if (assetPayload == null)
			Debug.LogError ("Error downloading song jsons");
		else if (!assetPayload.m_success)
			Debug.LogError ("Error downloading song jsons");
		else {
			StartCoroutine (DownloadJsons (assetPayload.m_payload));
		}
	}


	IEnumerator DownloadJsons(AssetPathPayload payload)
	{

		Dictionary<string, string> dict = payload.assetInfo ["Keyboard_Songs_en"];
		Dictionary<string, WWW> wwwDict = new Dictionary<string, WWW>();

		foreach (KeyValuePair<string, string> entry in dict) {

			string url = string.Empty;

			url = Gate.Find ().GetResource ("api_domains", "cdn_content_root_url") + entry.Value;

			Debug.Log ("DownloadJsons: " + url);

			// Every request is started before any is awaited, so the downloads run concurrently.
			WWW www = new WWW(url);
			wwwDict.Add (entry.Key, www);

		}

		foreach (KeyValuePair<string, WWW> entry in wwwDict) {
			// Yielding a WWW resumes once that request has finished, successfully or not.
			yield return entry.Value;

			if (!string.IsNullOrEmpty (entry.Value.error)) {
				Debug.LogError ("Error downloading song json: " + entry.Value.error);
				continue;
			}

			JsonSongInfo songInfo = JsonConvert.DeserializeObject<JsonSongInfo>(entry.Value.text);

			if (songInfo == null) {
				Debug.LogError ("Error reading song json: " + entry.Value.url);
				continue;
			}

			// Makes the music path relative to the JSON's folder: url ".../songs/rain.json" with
			// musicPath "rain.mp3" gives ".../songs/rain.mp3".
			songInfo.musicPath = entry.Value.url.Substring (0, entry.Value.url.LastIndexOf('/')+1) +  songInfo.musicPath;

			Debug.Log ("songInfo.musicPath: " + songInfo.musicPath);

			m_songInfoList.Add(songInfo);
		}

		// This runs only after every request has been awaited; a failed or empty request is
		// skipped.
		m_musicButtonManager.Initialize (m_songInfoList);
	}
}
