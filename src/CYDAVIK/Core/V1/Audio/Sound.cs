/*
 * Describes one playable sound: a unique ID, source URL, type string, and autostart and looping
 * flags. All of these are fixed at construction and read through getters. It also holds a settable
 * AudioClip and a stored play callback. One constructor takes the ID from the caller, and the
 * other makes a random one.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Audio
{
    public class Sound
    {
        private string m_uniqueId;
        public string uniqueId
        {
            get { return m_uniqueId; }
        }

        private string m_url;
        public string url
        {
            get { return m_url; }
        }

        private string m_type;
        public string type
        {
            get { return m_type; }
        }

        private bool m_autostart;
        public bool autostart
        {
            get { return m_autostart; }
        }

        private bool m_looping;
        public bool looping
        {
            get{ return m_looping; }
        }

        [NoSerialization]
        public AudioClip clip { get; set; }

        public delegate void PlaySoundDelegate(string uniqueId);
        /// <summary>
        /// Stored for callers; nothing in this class invokes it.
        /// </summary>
        public PlaySoundDelegate m_playSound;

        public Sound(PlaySoundDelegate onPlaySound, string url, string type, bool autostart = false, bool looping = false)
        {
            m_playSound = onPlaySound;

            // Random.Range with ints excludes the upper bound, so uid runs from 0 to 999999998. D9
            // pads it to nine digits, so 42 becomes "000000042".
            int uid = Random.Range(0, 999999999);
            m_uniqueId = uid.ToString("D9");

            m_url = url;
            m_type = type;
            m_autostart = autostart;
            m_looping = looping;
        }

        public Sound(PlaySoundDelegate onPlaySound, string uniqueId, string url, string type, bool autostart = false, bool looping = false)
        {
            m_playSound = onPlaySound;

            m_uniqueId = uniqueId;

            m_url = url;
            m_type = type;
            m_autostart = autostart;
            m_looping = looping;
        }
    }
}
