/*
 * Plays a language-specific intro animation with a matching voiceover on the student homepage when
 * the visit is a first visit. OnEnable picks the version from the current language and, on the
 * qualifying enable, queues a voiceover. The voiceover's ready callback starts playback, either at
 * once or after the GAF clip finishes loading. Play starts the tutorial, the chosen sequence and
 * the audio together and sets the static playedIntro flag. OnDisable stops the animation and the
 * audio and removes any queued sound.
 */
using UnityEngine;
using System.Collections;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.Synapse.V1;
using GAF.Core;
using CYDAVIK.Core.V1.WebServices;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Audio;

namespace CYDAVIK.StudentHomepage.V1
{
	public class DalneTiaGaf : MonoBehaviour
	{
		public string m_inGafSequence;
		public string m_outGafSequence;

		[HideInInspector]
		public string[] m_gafSequences;
		[HideInInspector]
		public string[] m_voiceovers;


		private GAFMovieClip m_animation;
		private float m_animationLength;
		private float m_currentAnimationLength;

		private AudioPlayerController m_audioPlayer;
		private Sound m_voiceoverSound;
		private string m_audioID = string.Empty;

		private int m_currentIndex;
        public static bool playedIntro = false;

		/// <summary>
		/// Counts OnEnable calls on this instance. The voiceover is considered only when it reads
		/// 1, which is the second enable, because the first enable sees 0.
		/// </summary>
		private int timesEnabled = 0;

		void Awake()
		{
			m_animation = this.GetComponent<GAFMovieClip>();
		}

		void OnEnable ()
		{
			StudentHomepageControl module = StudentHomepageControl.Find();

			// The language enum's underlying value indexes m_gafSequences and m_voiceovers
			// directly, so both arrays must follow the enum's order.
			m_currentIndex = SelectVersion();

			if (timesEnabled == 1 && SHPPrefs.GetIsFirstVisit ())
			{
				SHPPrefs.LogVisited ();
				CreateSound (module);
			}
			timesEnabled++;
        }

		private void CreateSound(StudentHomepageControl control)
		{
			m_audioPlayer = AudioPlayerController.Find();
			// A voiceover with no asset path requests no sound.
			string path = control.GetAsset(m_voiceovers[m_currentIndex]);
			if (string.IsNullOrEmpty(path))
				return;
			// The asset path is relative, so the CDN content root is prefixed to form the download
			// address.
			path = Client.instance.cdnContentRootUrl + path;

			// OnAudioReady runs once the sound is ready and receives the ID later used to play and
			// stop it.
			m_voiceoverSound = new Sound(OnAudioReady, path, "CONTENT", false, false);
			m_audioPlayer.AddAudio(m_voiceoverSound);
		}

        void OnDisable()
        {
            if (m_animation != null)
            {
                m_animation.stop();
            }

            // m_audioID stays empty until OnAudioReady runs, so nothing is stopped if the
            // voiceover never became ready.
            if (m_audioID != string.Empty)
            {
				m_audioPlayer.StopAudio(m_audioID);
            }

			if (m_voiceoverSound != null)
			{
				m_audioPlayer.RemoveFromQueue(m_voiceoverSound.uniqueId);
			}
        }

		private int SelectVersion()
		{
			return (int)TranslationManager.instance.currentLanguage;
		}

        private void OnAudioReady(string uniqueId)
        {
			m_audioID = uniqueId;

			if (m_animation.isLoaded)
				StartCoroutine(Play());
			else
				StartCoroutine(WaitForAnimationLoaded());
                
        }

		private IEnumerator WaitForAnimationLoaded()
        {
            while (!m_animation.isLoaded)
            {
                yield return null;
            }

            yield return StartCoroutine(Play());
        }

		private IEnumerator Play ()
		{
			yield return null;

			if (StudentHomepageTutorial.instance != null)
				StudentHomepageTutorial.instance.Play ();

			// The selected language's sequence is set and restarted from frame 0 just before the
			// voiceover plays, which keeps the two in step.
			m_animation.setSequence(m_gafSequences[m_currentIndex], false);
			m_animation.gotoAndPlay(0);

            m_audioPlayer.PlayAudio(m_audioID);
            playedIntro = true;
		}
    }
}
