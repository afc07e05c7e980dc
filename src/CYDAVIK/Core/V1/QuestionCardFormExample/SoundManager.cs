/*
 * Plays named clips from a serialized list through the GameObject's audio, and exposes a static
 * instance that each Awake overwrites. A lookup compares each clip's name to the given string and
 * stops at the first match. Pause and UnPause act on both the cached AudioSource and the
 * component's audio property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.QuestionCardFormExample
{
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager m_instance;

        [SerializeField]
        protected List<AudioClip> m_sounds;

        private AudioSource audioSource;
        private bool startLoadingFromWeb;

        public static SoundManager instance
        {
            get
            {
                return m_instance;
            }
        }

        private void Awake()
        {
            m_instance = this;
            audioSource = gameObject.GetComponent<AudioSource>();
        }

        /// <summary>
        /// Stops whatever is playing, then plays the first clip in m_sounds whose name equals
        /// soundName as a one-shot. If no name matches, playback stays stopped.
        /// </summary>
        public void PalySoundByNameFromScene(string soundName)
        {
            startLoadingFromWeb = false;
            this.audio.Stop();

            foreach (AudioClip aClip in m_sounds)
            {
                if (aClip.name == soundName)
                {
                    this.audio.PlayOneShot(aClip);
                    return;
                }
            }
        }

        public void PlaySoundByNameFromWeb(string soundName)
        {
            
        }

        public void PlaySoundByNameFromSA(string soundName)
        {
            
        }

        private void Update()
        {
            
        }

        public void Pause()
        {
            audioSource.Pause();
            this.audio.Pause();
            
        }

        /// <summary>
        /// Resumes both the cached AudioSource and the component's audio property.
        /// </summary>
        public void UnPause()
        {
            audioSource.UnPause();
            this.audio.UnPause();
        }

        /// <summary>
        /// Returns the first matching clip's length in seconds. When no clip has that name it
        /// returns 1, so a miss still gives callers a nonzero duration.
        /// </summary>
        public float GetSoundLenghtByName(string soundName)
        {
            foreach (AudioClip aClip in m_sounds)
            {
                if (aClip.name == soundName)
                {
                    return aClip.length;
                }
            }
            return 1f;
        }
    }
}
