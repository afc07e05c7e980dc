/*
 * Plays audio through two routes on one object. The editor-map route stores Sound objects by url.
 * It plays the chosen one on the single AudioSource during the next FixedUpdate, and can pause or
 * stop that source. The command route passes AddAudioIC, PlayAudioIC, PauseAudioIC and StopAudioIC
 * to MonoFacade. It also keeps two uniqueId-keyed tables of callbacks, and ExecuteSoundEvent and
 * ExecuteSoundCompleteEvent each fire an entry once and then remove it. Awake publishes the static
 * instance and gives MonoFacade a test model. Start then replaces that model with a plain Model
 * and asks for a new document.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Audio
{
    /// <summary>
    /// The required AudioSource lets FixedUpdate fetch it with GetComponent without a null result.
    /// </summary>
    [RequireComponent(typeof (AudioSource))]
    public class AudioPlayerController : SceneController
    {
        private const string CONTAINER_NAME = "Boombox";
        private AudioSource audioSource;
        private Sound soundToPlay;
        /// <summary>
        /// Sounds keyed by uniqueId; an entry stays until ExecuteSoundEvent fires it or
        /// RemoveFromQueue drops it.
        /// </summary>
        private Dictionary<string, Sound> m_audioQueue = new Dictionary<string, Sound>();

        /// <summary>
        /// Completion callbacks keyed by uniqueId, each fired at most once by
        /// ExecuteSoundCompleteEvent.
        /// </summary>
        private Dictionary<string, AudioCompleteDelegate> m_audioCompleteQueue = new Dictionary<string, AudioCompleteDelegate>();

        // for playing from editor
        private Dictionary<string, Sound> m_editorSoundMap = new Dictionary<string, Sound>();



        /// <summary>
        /// The new Sound goes through AddAudio, so it is queued and announced to MonoFacade like
        /// any other sound.
        /// </summary>
        public void PlayOrLoadAndPlay(string audioPath)
        {
            Sound sound = new Sound(null, audioPath, "CONTENT", true, false);
            AddAudio(sound);
        }


        // --- public API -----


        //--- playing with loading ---

        public void AddToEditorSoundMap(Sound sound)
        {
            // A duplicate url is only logged; the first Sound stored under it is kept.
            if (m_editorSoundMap.ContainsKey(sound.url))
            {
                Debug.Log("!!!You load this sound twice uniqueId = " + sound.url);
            }
            else
            {
                m_editorSoundMap.Add(sound.url, sound);
            }
        }

        /// <summary>
        /// Nothing plays here: the Sound is parked in soundToPlay for the next FixedUpdate. An
        /// unknown url is logged and leaves any pending sound unchanged.
        /// </summary>
        public void PlayFromEditorSoundMap(string url)
        {
            if (!m_editorSoundMap.ContainsKey(url))
            {
                Debug.Log("!!!You need load this sound berore play uniqueId = " + url);
            }
            else
            {
                soundToPlay = m_editorSoundMap[url];
            }
        }

        /// <summary>
        /// Each pending sound is played once and then cleared. A clip that is not ready is only
        /// logged, and playback is still attempted.
        /// </summary>
        private void FixedUpdate()
        {
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }

            if (soundToPlay != null)
            {
               
                if (!soundToPlay.clip.isReadyToPlay)
                {
                    Debug.Log("SOUND NOT READY TO PLAY = " + soundToPlay.url);
                }

                
                audioSource.clip = soundToPlay.clip;
                audioSource.loop = soundToPlay.looping;
                audioSource.Play();
                soundToPlay = null;
            }
        }

        /// <summary>
        /// The url is only checked for presence; the pause applies to the single shared
        /// AudioSource, whatever clip it holds. If FixedUpdate has not yet fetched the source,
        /// nothing is paused.
        /// </summary>
        public void PauseFromEditorSoundMap(string url)
        {
           
            if (!m_editorSoundMap.ContainsKey(url))
            {
                Debug.LogError("!!!You need load this sound berore play uniqueId = " + url);
            }
            else if (audioSource != null)
            {
          
                audioSource.Pause();
              


            }

        }

        /// <summary>
        /// The argument is not used; the single AudioSource is stopped if it has been fetched.
        /// </summary>
        public void StopFromEditorSoundMap(string m_uniqueId)
        {
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }




        // --- static constructors ---

        public static AudioPlayerController Create()
        {
            // A new "Boombox" object is always built, even when a controller already exists; its
            // Awake then makes it the static instance.
            AudioPlayerController soundController = null;
            GameObject container = new GameObject(CONTAINER_NAME);
            soundController = container.AddComponent<AudioPlayerController>();

            return soundController;
        }

        /// <summary>
        /// Find a single <c>AudioPlayerController</c> after a game level has been initialized.
        /// </summary>
        /// <returns>The found <c>AudioPlayerController</c>, or null.</returns>
        public static AudioPlayerController Find()
        {
            // Returns null when no active controller is loaded.
            AudioPlayerController soundController = FindObjectOfType(typeof (AudioPlayerController)) as AudioPlayerController;

            return soundController;
        }


        /// <summary>
        /// Searches the scene on every call, rather than reading the instance property set in
        /// Awake.
        /// </summary>
        public static AudioPlayerController Instance()
        {
            AudioPlayerController soundController = Find();

            return soundController;
        }

        /// <summary>
        /// Set in Awake, so it refers to the controller that woke most recently.
        /// </summary>
        public static AudioPlayerController instance { get; private set; }

        // --- fundamental Unity MonoBehaviour functions ---

        private void Awake()
        {

            // Create the application level document
            instance = this;
            // The test model holds an AudioPlayerDocument; Start replaces it with a plain Model.
            MonoFacade.Create();

            MonoFacade.instance.CurrentModel = AudioPlayerModel.Test_Create();
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            // Commands evaluated after this point run against the plain Model created here, not
            // the Awake test model.
            MonoFacade.instance.CurrentModel = new Model();
            MonoFacade.instance.EvaluateInputCommand(new CreateNewDocumentIC());
        }


        /// <summary>
        /// An unknown id does nothing.
        /// </summary>
        public void RemoveFromQueue(string uniqueId)
        {
            if (m_audioQueue.ContainsKey(uniqueId))
            {
                m_audioQueue.Remove(uniqueId);
            }
        }

        /// <summary>
        /// The entry is removed whether or not it had a play callback, so a second call with the
        /// same id does nothing.
        /// </summary>
        public void ExecuteSoundEvent(string uniqueId)
        {
            if (m_audioQueue.ContainsKey(uniqueId))
            {
                if (m_audioQueue[uniqueId].m_playSound != null)
                {
                    m_audioQueue[uniqueId].m_playSound(uniqueId);
                }
                m_audioQueue.Remove(uniqueId);
            }
        }

        /// <summary>
        /// Same one-shot rule as ExecuteSoundEvent: the entry is invoked if non-null, then removed.
        /// </summary>
        public void ExecuteSoundCompleteEvent(string uniqueId)
        {
            if (m_audioCompleteQueue.ContainsKey(uniqueId))
            {
                if (m_audioCompleteQueue[uniqueId]!=null)
                {
                    m_audioCompleteQueue[uniqueId](uniqueId);
                }
                m_audioCompleteQueue.Remove(uniqueId);
            }
        }

        /// <summary>
        /// A second Sound with the same uniqueId does not replace the queued one. AddAudioIC is
        /// still evaluated on every call, duplicates included.
        /// </summary>
        public void AddAudio(Sound sound)
        {
            if (!m_audioQueue.ContainsKey(sound.uniqueId))
            {
                m_audioQueue.Add(sound.uniqueId, sound);
            }
            MonoFacade.instance.EvaluateInputCommand(new AddAudioIC(sound));

        }

        /// <summary>
        /// The first callback registered for an id wins until it fires; later ones are ignored.
        /// </summary>
        public void AddAudioComplete(string uniqueId, AudioCompleteDelegate audioComplete)
        {
            if (!m_audioCompleteQueue.ContainsKey(uniqueId))
            {
                m_audioCompleteQueue.Add(uniqueId, audioComplete);
            }
        }

        /// <summary>
        /// These only issue commands to MonoFacade and do not touch the AudioSource, unlike the
        /// editor-map methods.
        /// </summary>
        public void PlayAudio(string uniqueId)
        {
            MonoFacade.instance.EvaluateInputCommand(new PlayAudioIC(uniqueId));
        }

        public void PauseAudio(string uniqueId)
        {
            MonoFacade.instance.EvaluateInputCommand(new PauseAudioIC(uniqueId));
        }

        public void StopAudio(string uniqueId)
        {
            MonoFacade.instance.EvaluateInputCommand(new StopAudioIC(uniqueId));
        }

        public delegate void AudioCompleteDelegate(string uniqueId);
    }
}
