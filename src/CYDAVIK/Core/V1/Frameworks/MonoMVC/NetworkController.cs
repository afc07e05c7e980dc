using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Audio;




namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class NetworkController : MonoBehaviour
	{

		/// <summary>
		/// Keyed by module name; Add throws if the same name is registered twice.
		/// </summary>
		private Dictionary<string, NetworkModule> modules = new Dictionary<string, NetworkModule> ();

		private static NetworkController _instance;
		public static NetworkController instance
		{
			get { return _instance; }
		}

		public string hostName { get; set; }

		private void Awake ()
		{
			hostName = "http://content-host.example/StreamingAssets";

			// The last NetworkController to run Awake becomes the instance that NetworkModule
			// forwards to.
			_instance = this;
			RegisterModules ();
		}

		private void RegisterModules ()
		{
			modules.Add ("Files", new FilesNetworkModule ());
		}





		/// <summary>
		/// Sends the Config request.
		/// - url - The URL this request should send to, relative to hostName
		///  </summary>
		public void SendConfigRequest (string url, Action<string> externaLcallback, Action<string> externalCallbackFail, Action<string> internalCallback)
		{
			{
                // Plain concatenation with no separator added: url "/Config/a.json" becomes
                // hostName + "/Config/a.json".
                url = hostName + url;
				Debug.Log ("url = " + url);
			}

            var www = new WWW(url);
			// The scene name at send time is passed to the coroutine so completion can detect a
			// scene change. Coroutines started here stop if this object is destroyed.
			StartCoroutine (WaitForConfigRequest (www, Application.loadedLevelName, externaLcallback, externalCallbackFail, internalCallback));
		}
		/// <summary>
		/// Waits for WWW to finish and invokes the callbacks.
		/// </summary>
		private IEnumerator WaitForConfigRequest (WWW www, string senderSceneName, Action<string> externalCallback, Action<string> externalCallbackFail, Action<string> internalCallback)
		{
			yield return www;

			// check for errors
			if (www.error == null)
			{
				// A scene change is only logged as an error; both success callbacks still run.
				if (senderSceneName != Application.loadedLevelName)
				{
					Debug.LogError ("Get text request from old senderSceneName =" + senderSceneName + "Application.loadedLevelName text=" + www.text);
				}

				if (internalCallback != null)
				{
					internalCallback (www.text);
				}
				if (externalCallback != null)
				{
					externalCallback (www.text);
				}

				Debug.Log ("WWW Ok!: ");
			}
			else
			{
				// On failure the internal callback is skipped, so only externalCallbackFail
				// receives the error text.
				if (externalCallbackFail != null)
				{
					externalCallbackFail (www.error);

				}
				Debug.Log ("WWW Error: " + www.error);
			}
		}

		public void SendBytesRequest (string url, Action<byte[]> externaLcallback, Action<string> externalCallbackFail, Action<byte[]> internalCallback)
		{
			{
                url = hostName + url;
				Debug.Log ("url = " + url);
			}

			var www = new WWW (url);
			StartCoroutine (WaitForBytesRequest (www, Application.loadedLevelName, externaLcallback, externalCallbackFail, internalCallback));
		}
		/// <summary>
		/// Waits for WWW to finish and invokes the callbacks.
		/// </summary>
		private IEnumerator WaitForBytesRequest (WWW www, string senderSceneName, Action<byte[]> externalCallback, Action<string> externalCallbackFail, Action<byte[]> internalCallback)
		{
			yield return www;

			// check for errors
			if (www.error == null)
			{
				if (senderSceneName != Application.loadedLevelName)
				{
					Debug.LogError ("Get byte request from old senderSceneName =" + senderSceneName + "Application.loadedLevelName");
				}

				if (internalCallback != null)
				{
					internalCallback (www.bytes);
				}
				if (externalCallback != null)
				{
					externalCallback (www.bytes);
				}

				Debug.Log ("WWW Ok!: ");
			}
			else
			{
				if (externalCallbackFail != null)
				{
					externalCallbackFail (www.error);
				}
				Debug.Log ("WWW Error: " + www.error);
			}
		}

		public void SendAudioRequest (string path, Sound.PlaySoundDelegate externalCallbackOk, Sound.PlaySoundDelegate externalCallbackFail, Action<AudioClip> internalCallBack)
		{

			StartCoroutine (WaitForLoadAudio(path,externalCallbackOk, externalCallbackFail, internalCallBack));
		}

		private IEnumerator WaitForLoadAudio (string path,Sound.PlaySoundDelegate externalCallbackOk, Sound.PlaySoundDelegate externalCallbackFail, Action<AudioClip> internalCallBack)
		{

			var fullPath =  WebServices.Client.instance.resources.m_apiDomains ["real_cdn_root_url"] +path;
			var www = new WWW(fullPath);
			yield return www;
			// Decodes the download as MPEG with the 3D flag set and streaming off.
			var clip = www.GetAudioClip(true, false,  AudioType.MPEG);
			// The clip is named after the last path segment: "sfx/click.mp3" gives "click.mp3". A
			// path with no '/' keeps its full text, because LastIndexOf returns -1.
			clip.name = path.Substring(path.LastIndexOf('/') + 1);
			// this call back  used for save this clip for removion in future
			internalCallBack.Invoke(clip);
			// Only a MissingReferenceException thrown from the result callbacks is caught; it is
			// logged as a warning together with the path.
			try
			{
				// check for errors
				if (www.error == null)
				{
					if (externalCallbackOk != null)
						externalCallbackOk(path);
				}
				else
				{
					if (externalCallbackFail != null)
					{
						externalCallbackFail(path);
					}
					Debug.Log("WWW Error: " + www.error);
				}
			}
			catch (MissingReferenceException e)
			{
				Debug.LogWarning("To Avoid this error we need replase this test audio ssytem  to new audio system an drcide what we need to do whe nobject destroyed on scenee = " + e +" path = e" + path);
			}
		}

	}

}
