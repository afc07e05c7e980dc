/*
 * Plays a subpage's title narration: SetAudio resolves the path through
 * MainController.GetAudioAsset, prefixes the CDN root and registers a CONTENT Sound whose callback
 * plays it, and Play and Pause act on it by uniqueId.
 */
using System.Collections;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Gate;
using UnityEngine;

namespace CYDAVIK.BasicsSubpages.Utils
{
	public class SubpageTitleSound : MonoBehaviour
	{
		private Sound m_sound;
		private Coroutine m_coroutine;

		public void SetAudio(string audioUrl){
			var auxAudio = MainController.instance.GetAudioAsset(audioUrl);
			// With no path for the key, m_sound keeps its earlier value, and while it is null Play
			// and Pause do nothing.
			if (!string.IsNullOrEmpty(auxAudio)) {
				string cdnApiUrl = Gate.Find().GetResource("api_domains", "cdn_content_root_url");
				m_sound = new Sound( OnPlaySound, cdnApiUrl + auxAudio, "CONTENT", false, false);
				AudioPlayerController.Find().AddAudio(m_sound);				
			}
		}

		public void Play(){
			if (m_sound != null) {
				AudioPlayerController.Find().PlayAudio(m_sound.uniqueId);
			}
		}
		
		private IEnumerator StartPlaySoundUnity(){
			AudioSource audioSource = GetComponent<AudioSource>();
			string cdnContentUrl = Gate.Find().GetResource("api_domains", "cdn_content_root_url");
			WWW audioDownload = new WWW(cdnContentUrl + "/" + m_sound.url);
			yield return audioDownload;
			audioSource.PlayOneShot(audioDownload.GetAudioClip(false));
		}

		public void Pause() {
			if (m_sound != null)
			{
				AudioPlayerController.Find().StopAudio(m_sound.uniqueId);
			}
		}
		
		
		private void OnPlaySound(string uniqueId)
		{
			// Playing from the callback means registering in SetAudio leads to playback without a
			// separate Play call.
			Play();
			Debug.Log("OnPlaySound, m_sound = " + m_sound.uniqueId);
		}
	}
}
