// Stand-in for the Unity engine (not the engine): sound sources that play clips in simulated time.
// Nothing is heard.
namespace UnityEngine
{
    public class AudioBehaviour : Behaviour { }

    public sealed class AudioSource : AudioBehaviour
    {
        float m_startedAt = -1, m_pausedAt = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        [System.Obsolete] public float pan { get { return panStereo; } set { panStereo = value; } }
        [System.Obsolete] public float panLevel { get { return spatialBlend; } set { spatialBlend = value; } }
        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { if (clip != null) time = (float)value / clip.frequency; }
        }

        public bool isPlaying
        {
            get
            {
                if (m_startedAt < 0 || m_pausedAt >= 0 || clip == null) return false;
                return loop || Time.time - m_startedAt < clip.length;
            }
        }
        /// <summary>The play position in seconds.</summary>
        public float time
        {
            get
            {
                if (m_startedAt < 0 || clip == null) return 0f;
                var t = (m_pausedAt >= 0 ? m_pausedAt : Time.time) - m_startedAt;
                if (loop && clip.length > 0) t %= clip.length;
                return Mathf.Min(t, clip.length);
            }
            set { m_startedAt = (m_pausedAt >= 0 ? m_pausedAt : Time.time) - value; }
        }
        public void Play() { m_startedAt = Time.time; m_pausedAt = -1; }
        /// <summary>
        /// The delay is ignored.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { m_startedAt = Time.time + delay; m_pausedAt = -1; }
        /// <summary>
        /// Replaces clip and restarts playback, unlike Unity, which leaves clip and any playing
        /// sound alone; the volumeScale overload below ignores its scale.
        /// </summary>
        public void PlayOneShot(AudioClip c) { clip = c; Play(); }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        public void Pause() { if (isPlaying) m_pausedAt = Time.time; }
        public void UnPause() { if (m_pausedAt >= 0) { m_startedAt += Time.time - m_pausedAt; m_pausedAt = -1; } }
        public void Stop() { m_startedAt = -1; m_pausedAt = -1; }
        /// <summary>
        /// Does nothing, unlike Unity, which plays the clip from a temporary object at the
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
