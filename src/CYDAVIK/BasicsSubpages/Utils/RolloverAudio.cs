/*
 * Gives a UI element press-and-hold audio. Pressing enlarges it and shows an optional child named
 * glow, and holding for at least MAX_TAP_DURATION seconds plays its sound; releasing or leaving
 * pauses and rewinds it. SetAudio resolves the URL through MainController.GetAudioAsset, and the
 * Sound is created on the first long press, then reused by uniqueId.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;


namespace CYDAVIK.BasicsSubpages.Utils {
	public class RolloverAudio : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{	
		private const float MAX_TAP_DURATION = 0.5f;
		
		/// <summary>
		/// True once a hold has passed MAX_TAP_DURATION; cleared on the next press.
		/// </summary>
		public bool RollOverState { get { return m_rollOverState; } }

		private float 		   m_pressBegin;
		private bool 		   m_pressed;
		private bool 		   m_rollOverState;
		private GameObject     m_glow;
		private Sound 		   m_sound;
		private Coroutine 	   m_coroutine;
		private string 		   m_audioPath;
		private bool 		   m_playOnAwake;
		
		public void Awake() {
			m_pressed = false;
			m_rollOverState = false;
			Transform glow = gameObject.transform.Find( "glow" );
			if(glow != null)
			{
				m_glow = glow.gameObject;
			}
		}

		/// <summary>
		/// The CDN root and asset path are joined without a separator. A matching URL keeps the
		/// current Sound; otherwise m_sound is dropped so the next PlayAudio builds a new one.
		/// </summary>
		public void SetAudio(string audioUrl){
			Debug.Log("audioUrl = " + audioUrl);
			string contentAPI = Gate.Find().GetResource("api_domains", "cdn_content_root_url");
			if (!string.IsNullOrEmpty(contentAPI)) {
				var auxAudio = MainController.instance.GetAudioAsset(audioUrl);
				if (!string.IsNullOrEmpty(auxAudio)) {
					contentAPI = contentAPI + auxAudio;

					if (m_sound != null && m_sound.url == contentAPI) {
						return;
					}
					m_audioPath = contentAPI;
					m_sound = null;
				}
				else{
					Debug.LogError("Could not retrieve audio asset url from MainController.");
				}
			}
			else{
				Debug.LogError("Could not retrieve cdn_content_root_url.");
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_pressBegin = Time.timeSinceLevelLoad; m_pressed = true;
			m_rollOverState = false;

			GetComponent<RectTransform>().localScale = new Vector3(1.08f, 1.08f, 1.0f);
			if (m_glow != null) {
				m_glow.SetActive (true);
			}
		}
		
		public void OnPointerUp(PointerEventData eventData)
		{
			if (m_pressed) {
				m_pressed = false;
				Stop ();
			}
			if (m_glow != null) {
				m_glow.SetActive (false);
			}

			GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		
		public void OnPointerExit(PointerEventData eventData)
		{
			m_pressed = false;
			Stop ();
		}

		public void Update() {
			if (m_pressed && !m_rollOverState) {
				// Example: pressed at 3.2 s, the first frame at or after 3.7 s plays; releasing
				// earlier plays nothing.
				if (Time.timeSinceLevelLoad - m_pressBegin >= MAX_TAP_DURATION) {
					m_rollOverState = true;
					PlayAudio();
				}
			}
		}


		public void PlayAudio(){
			if (m_sound != null) {
				Debug.Log ("play audio = " + m_sound.url);
				AudioPlayerController.Find().PlayAudio(m_sound.uniqueId);
			} else {
				// The first play only registers the Sound; m_playOnAwake lets OnPlaySound start it
				// if the press is still held.
				m_sound = new Sound (OnPlaySound, m_audioPath, "ROLLOVER", false, false);
				m_playOnAwake = true;
				AudioPlayerController.Find().AddAudio(m_sound);
			}
		}


		private IEnumerator StartPlaySoundUnity(){
			AudioSource audioSource = GetComponent<AudioSource>();
			string cdnContentUrl = Gate.Find().GetResource("api_domains", "cdn_content_root_url");
			WWW audioDownload = new WWW(cdnContentUrl + "/" + m_sound.url);
			yield return audioDownload;
			audioSource.PlayOneShot(audioDownload.GetAudioClip(false));
		}

		private void Stop() {
			if (m_sound != null)
			{
				// Rewinding to 0 makes the next play start from the beginning.
				Gate.Find().PauseSound(m_sound.uniqueId);
				Gate.Find().SetPosition(m_sound.uniqueId, 0);
			}
		}
		
		
		private void OnPlaySound(string uniqueId)
		{
			if (m_playOnAwake) {
				m_playOnAwake = false;
				if (m_pressed) {
					PlayAudio ();
				}
			}
			Debug.Log("OnPlaySound, uniqueId = " + uniqueId);
		}
	}
}
