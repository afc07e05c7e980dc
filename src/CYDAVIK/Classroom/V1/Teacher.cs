/*
 * Drives one classroom teacher. Init turns the voiceover request id into an index, shows the
 * matching GAF sequence and builds the voiceover and background Sounds. When the voiceover is
 * ready, the animation and voice start together. The background track is held back until the
 * clip's on_stop_play event marks the animation finished. After that, each new touch that raycasts
 * onto the teacher replays the animation while the clip is idle. The static m_waitingOnSounds list
 * is shared by every Teacher instance and decides which ready callbacks are acted on.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;
using GAF.Animation.Playback;
using GAFInternal.Core;
using GAF;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Audio;
using GAF.Timeline;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Encapsulates control/access to a teacher prefab
    /// </summary>
    public sealed class Teacher : MonoBehaviour {

        /// <summary>
        /// GAF_SEQUENCES and TEACHER_VOS are indexed by the position found in TEACHER_VO_REQUESTS,
        /// so both must be at least as long as that array.
        /// </summary>
        [SerializeField] private string[] GAF_SEQUENCES; // key in order of expected voicer audio, stops, etc.
        [SerializeField] private string[] TEACHER_VOS;  // sent from server, using to identify the voice request id
        /// <summary>
        /// The order of these ids fixes the index: for example CONTINUE_LESSON gives index 1, which
        /// selects GAF_SEQUENCES[1] and TEACHER_VOS[1].
        /// </summary>
        [SerializeField] private string[] TEACHER_VO_REQUESTS = new string[] {
	        "START_FIRST_LESSON",
			"CONTINUE_LESSON",
			"START_NEXT_LESSON",
			"WELCOME_START_FIRST_LESSON",
			"WELCOME_CONTINUE_LESSON",
			"WELCOME_START_NEXT_LESSON",
		};
		private string m_teacherAudioID = string.Empty;
        private const string BG_AUDIO_URL = "/artwork/snd/basics/scenes/classroom/classroom_music.mp3";
		private const string CHARACTER_SOUND_KEY = "character";
		private const string BACKGROUND_SOUND_KEY = "background";
		private string m_teacherVORequestID = string.Empty;
        private GAFMovieClip m_teacherGafClip;
        private float m_animationLength = 0.0f;
        private Sound m_teacherVoSound;
        private bool m_isReadyForTap = false;
        private int m_currentAudioIndex = 0;
        private Collider m_topLevelCollider;
		private Sound m_classroomBgSound;
		private bool m_isAnimationPlaying;
		private bool m_isAnimationFinished;

		/// <summary>
		/// Because the list is static, one list serves all teachers, and OnEnable on any teacher
		/// clears it. A ready callback acts only while its key is listed, and it removes the key,
		/// so each listing allows one playback.
		/// </summary>
		private static List<string> m_waitingOnSounds = new List<string> ();

		private TeacherManager.TeacherType m_teacherType;
		public TeacherManager.TeacherType TeacherType { get { return m_teacherType; } }

		// This is how we get the teacher to speak their text.
		public void Init(string voRequestId)
		{
			// This is the VoiceRequestIDLoader what determines this VO.
			m_teacherVORequestID = voRequestId;

			// This is how we know which of the assets to load.
			m_currentAudioIndex = SelectAudio();

			// Play the correct animation
			m_teacherGafClip.setSequence(GAF_SEQUENCES[m_currentAudioIndex], false);

			// Set audio for use
			SetAudio();
		}

		// Same as above, but allows us to "cache" the teacher type for future session instantiations.
		public void Init(string voRequestId, TeacherManager.TeacherType teacherType)
		{
			// Init relies on Awake having already set m_teacherGafClip, since Init uses the clip
			// without a null check.
			Init (voRequestId);
			m_teacherType = teacherType;
		}

        void Awake()
		{
			m_teacherGafClip = GetComponent<GAFMovieClip>();

            AttachColliders();
		}

        void OnSoundReady(string id)
        {
            Debug.Log(id);
            AudioPlayerController.instance.PlayAudio(id);
        }

        void OnEnable()
		{
			// Taps stay ignored until PlayCharacterAnimation has run once.
			m_isReadyForTap = false;
			m_waitingOnSounds.Clear ();
			// This subscription is paired with the unsubscribe in OnDisable, so re-enabling does
			// not add the handler twice.
			m_teacherGafClip.on_stop_play += OnAnimationStopped;
		}

        private void SetAudio()
        {
            ClassroomControl classroom = ClassroomControl.Find();

            // Nothing is loaded when no ClassroomControl exists or while its firstTimeEnabled flag
            // is set. The teacher then never gets an audio id, and PlayCharacterAnimation returns
            // at once.
            if (classroom != null && !classroom.firstTimeEnabled)
            {
                // A voiceover key with no path requests no sound (not the bare CDN root).
                string voiceoverPath = classroom.GetAudioAsset (TEACHER_VOS [m_currentAudioIndex], false);
                string newSoundPath = Client.instance.cdnContentRootUrl + voiceoverPath;

                m_teacherVoSound = new Sound(OnCharacterAudioReady, newSoundPath, "CONTENT", false, false);
                m_classroomBgSound = new Sound (OnBGAudioReady, BG_AUDIO_URL, "BACKGROUND", false, true);

				if (!string.IsNullOrEmpty(voiceoverPath)) {
				AudioPlayerController.instance.AddAudio(m_teacherVoSound);
				// StartCoroutine runs RetryAddSound up to its first yield immediately, so the key
				// is in m_waitingOnSounds before SetAudio returns.
				StartCoroutine (RetryAddSound (m_teacherVoSound, CHARACTER_SOUND_KEY));
				}
				AudioPlayerController.instance.AddAudio(m_classroomBgSound);
				StartCoroutine (RetryAddSound (m_classroomBgSound, BACKGROUND_SOUND_KEY));
            }
        }

        private int SelectAudio()
        {
            // An unassigned or empty request list selects index 0.
            if (TEACHER_VO_REQUESTS == null || TEACHER_VO_REQUESTS.Length == 0)
                return 0;

            for (int i = 0; i < TEACHER_VO_REQUESTS.Length; i++)
            {
                if (m_teacherVORequestID == TEACHER_VO_REQUESTS[i])
                    return i;
            }

            // Unknown ids are logged and fall back to index 0, so the first sequence and voiceover
            // are used.
            Debug.LogError("Voiceover does not exist for voiceover request " + m_teacherVORequestID + " on teacher " + gameObject.name + ". Defaulting to 0");
			return 0;
        }

        public void PlayCharacterAnimation()
        {
            // The method returns before changing any state until OnCharacterAudioReady has stored
            // an audio id, and also while the teacher's grandparent object is inactive.
            if (m_teacherAudioID == string.Empty || !transform.parent.parent.active)
                return;

			m_isAnimationPlaying = true;

			// Resetting animation to ensure proper audio audio by setting the sequence again (workaround until unity/GAF better connects with fmod to allow for reporting audioQueue status)
			m_teacherGafClip.setSequence(GAF_SEQUENCES[m_currentAudioIndex], false);

			// Teacher's audio
			AudioPlayerController.instance.PlayAudio(m_teacherAudioID);

			// Animation, start from beginning 
			m_teacherGafClip.gotoAndPlay(0);
            // From here on, Update replays the animation on touch whenever the clip has stopped.
            m_isReadyForTap = true;
        }

        void OnDisable()
		{
			if (m_teacherGafClip != null)
			{
				m_teacherGafClip.stop ();
				m_teacherGafClip.on_stop_play -= OnAnimationStopped;
			}
			m_isAnimationPlaying = false;
			// Clearing the finished flag means a later enable holds the background track back
			// again until the next animation stops.
			m_isAnimationFinished = false;

			if (AudioPlayerController.instance != null)
			{
				if (m_classroomBgSound != null)
					AudioPlayerController.instance.StopAudio (m_classroomBgSound.uniqueId);

				if (m_teacherVoSound != null)
					AudioPlayerController.instance.StopAudio (m_teacherVoSound.uniqueId);
			}
        }

        IEnumerator WaitAnimationReady()
        {
            int waitCycles = 0;
            // The loop polls once per frame until the clip reports isLoaded; the log fires at 100,
            // 200 and so on waited frames.
            while (!m_teacherGafClip.isLoaded)
            {
                waitCycles++;
                if(waitCycles%100==0)
                {
                    Debug.Log("We're still waiting for the animation after " + waitCycles + " update cycles.");
                }
                yield return null;
            }

            PlayCharacterAnimation();
        }

		private IEnumerator RetryAddSound(Sound sound, string key)
		{
			// This registers the key that the matching ready callback requires.
			m_waitingOnSounds.Add (key);
			yield return new WaitForSeconds (1);
		}

		private void OnCharacterAudioReady(string uniqueId)
		{
			if (m_waitingOnSounds.Contains (CHARACTER_SOUND_KEY))
			{
				// The key is removed first, so later ready calls for the character sound do
				// nothing until SetAudio lists it again.
				m_waitingOnSounds.RemoveAll (MatchesCharacter);

				// An inactive teacher drops the sound: the key is already gone and no id is
				// stored.
				if (gameObject.activeInHierarchy)
				{
					m_teacherAudioID = uniqueId;

					if (m_teacherGafClip.isLoaded)
					{
						PlayCharacterAnimation ();
					}
					else 
					{
						StartCoroutine (WaitAnimationReady ());
					}
				}
			}
		}

		private bool MatchesCharacter(string str)
		{
			return str == CHARACTER_SOUND_KEY;
		}

		private void OnAnimationStopped (IGAFMovieClip clip)
		{
			m_isAnimationPlaying = false;
			// This flag releases the background track held by OnBGAudioReady or
			// WaitAnimationFinished.
			m_isAnimationFinished = true;
		}

		private void OnBGAudioReady(string uniqueId)
		{
			if (m_waitingOnSounds.Contains (BACKGROUND_SOUND_KEY)) 
			{
				m_waitingOnSounds.RemoveAll (MatchesBackground);

				if (this.isActiveAndEnabled)
				{
					// If the animation already finished, the track plays at once; otherwise a
					// coroutine waits for on_stop_play.
					if (m_isAnimationFinished)
					{
						if (uniqueId != string.Empty)
						{
							AudioPlayerController.instance.PlayAudio (uniqueId);
						}
					} 
					else 
					{
						StartCoroutine (WaitAnimationFinished (uniqueId));
					}
				}
			}
		}

		private bool MatchesBackground(string str)
		{
			return str == BACKGROUND_SOUND_KEY;
		}

		private IEnumerator WaitAnimationFinished(string uniqueId)
		{
			// The loop checks every frame until OnAnimationStopped sets the flag; if the clip
			// never stops, the background never plays.
			while (!m_isAnimationFinished)
			{
				yield return null;
			}

			if (uniqueId != string.Empty)
			{
				AudioPlayerController.instance.PlayAudio (uniqueId);
			}
		}

        void Update() {
            // Touches are only considered while the clip is idle, so a tap never restarts a
            // playing animation.
            if (!m_teacherGafClip.isPlaying()) {
                // Each touch that began this frame is tested.
                Touch[] beganTouches = Input.touches.Where(t => (t.phase == TouchPhase.Began)).ToArray();
                for (var i = 0; i < beganTouches.Length; i++) {
                    // A touch counts only after the first PlayCharacterAnimation has enabled taps.
                    if (IsHit (beganTouches[i].position) && m_isReadyForTap) {
                        PlayCharacterAnimation ();
                    }
                }
            }
        }

        bool IsHit(Vector3 position)
        {
            #region code for inputone touch on the teacher for loop
            // While a CategoryPopUp is present, every touch misses.
            if (CategoryPopUp.Find () == null)
            {
                Camera cam = ClassroomControl.instance.cam;
                Ray ray = cam.ScreenPointToRay (position);
                RaycastHit hitInfo;
                // A hit counts when the struck object or its parent has the Teacher tag, which
                // lets the child MeshColliders added by AttachColliders register.
                return Physics.Raycast (ray, out hitInfo) && (hitInfo.transform.parent.tag.ToString () == "Teacher" || hitInfo.transform.tag.ToString () == "Teacher");
            }
            return false;
            #endregion
        }

        void AttachColliders()
        {
            m_topLevelCollider = GetComponent<Collider>();

            // Colliders are generated only when the root has none of its own: one convex
            // MeshCollider for each direct child with an enabled MeshRenderer. Deeper descendants
            // get none.
            if (m_topLevelCollider == null)
            {
                foreach (Transform child in transform)
                {
                    MeshRenderer mr = child.GetComponent<MeshRenderer>();

                    if (mr != null && mr.enabled)
                    {
                        MeshCollider mc = child.gameObject.AddComponent<MeshCollider>();
                        mc.convex = true;
                    }
                }
            }
        }
	}
}
