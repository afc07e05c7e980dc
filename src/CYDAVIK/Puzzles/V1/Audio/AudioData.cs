/*
 * Plays one clip on an AudioSource it adds in Awake and fires events in step with playback. Update
 * adds frame time to a play-time counter only while the source plays. Once that counter reaches
 * the timestamp at the current index, the matching UnityEvent in TimestampsEvent is invoked and
 * the index moves on. Events added through AddTimestampEvent also advance the CaptionText to its
 * next word. Start plays the clip and enables timestamp checks only when both lists are non-empty.
 * InitializeAudioData reconfigures everything through InitializeAudioSource, which uses the source
 * added in Awake, so it must be called after Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CYDAVIK.Puzzles.V1.Audio
{
    public class AudioData : MonoBehaviour
    {
        private const string EVENTS_TIMESTAMPS_NOT_SPECIFIED =
            "Timestamps time markers or events are not specified at all!";

        private const string NOT_EQUAL = "The number of timestamps and events are not equal!";
        private const string CLIP_NOT_SPECIFIED = "Clip is not specified!";

        [SerializeField]
        private AudioClip m_clip;

        [SerializeField]
        private CaptionText m_captionText;

        /// <summary>
        /// Seconds of accumulated play time. Entries are checked strictly in list order, so an
        /// entry smaller than its predecessor fires on the frame right after it.
        /// </summary>
        [SerializeField]
        private List<float> m_timestamps;

        /// <summary>
        /// Paired with m_timestamps by index.
        /// </summary>
        [SerializeField]
        private List<UnityEvent> TimestampsEvent;

        /// <summary>
        /// Not assigned anywhere in this class, so Awake passes null and InitializeTimestamps
        /// returns at once.
        /// </summary>
        private UnityAction[] actions;

        private AudioSource m_aSource;

        /// <summary>
        /// Never reset, and it does not advance while the source is paused or stopped.
        /// </summary>
        private float m_playTime;
        /// <summary>
        /// Index of the next timestamp to check.
        /// </summary>
        private int m_timestampsCounter;
        private bool m_timestampsAvailable;

        private void Awake()
        {
            m_aSource = gameObject.AddComponent<AudioSource>();

            InitializeAudioSource();
            InitializeTimestamps(actions);
        }

        private void Start()
        {
            // A mismatch in list lengths is only warned about; checks are still enabled when both
            // lists are non-empty.
            PlayClip();

            // Output warning messages if the time markers or events are not specified, or if the number of timestamps
            // and actions are not equal;

            if (m_timestamps.Count > 0 && TimestampsEvent.Count > 0)
            {
                m_timestampsAvailable = true;
            }
            else
            {
                Debug.LogWarning(EVENTS_TIMESTAMPS_NOT_SPECIFIED);
            }

            if (m_timestamps.Count != TimestampsEvent.Count)
            {
                Debug.LogWarning(NOT_EQUAL);
            }
        }

        /// <summary>
        /// Initialize the time markers to call an events at specified time.
        /// </summary>
        public void InitializeTimestamps(params UnityAction[] timestampEvents)
        {
            if (timestampEvents == null || timestampEvents.Length == 0)
            {
                return;
            }

            foreach (var action in timestampEvents)
            {
                AddTimestampEvent(action);
            }
        }

        private void Update()
        {
            // Example with timestamps [1.0, 2.5]: after 1.0 s of playback the first event fires
            // and the index becomes 1. At 2.5 s the second fires, the index reaches 2 and the
            // checks stop. At most one timestamp fires per frame, so two passed in one frame fire
            // on consecutive frames.
            if (m_aSource.isActiveAndEnabled && m_aSource.isPlaying)
            {
                m_playTime += Time.deltaTime;
            }

            if (m_timestampsAvailable)
            {
                if (m_playTime >= m_timestamps[m_timestampsCounter])
                {
                    TriggerEventAtTimestamp();
                }
            }
        }

        /// <summary>
        /// Calls an event depending on the audio segment that is played.
        /// </summary>
        private void TriggerEventAtTimestamp()
        {
            // Call events while audio is playing.

            if (m_timestampsCounter < TimestampsEvent.Count)
            {
                TimestampsEvent[m_timestampsCounter].Invoke();
            }

            m_timestampsCounter++;

            // If audio is over make audio timestamps unavailable.
            if (m_timestampsCounter == m_timestamps.Count)
            {
                m_timestampsAvailable = false;
            }
        }

        /// <summary>
        /// Appends a new event after any existing ones, so it pairs with the timestamp at the same
        /// index. Every such event also calls m_captionText.Next, so a caption must be assigned
        /// first.
        /// </summary>
        public void AddTimestampEvent(UnityAction listener)
        {
            TimestampsEvent.Add(new UnityEvent());
            TimestampsEvent[TimestampsEvent.Count - 1].AddListener(listener);
            TimestampsEvent[TimestampsEvent.Count - 1].AddListener(m_captionText.Next);
        }

        /// <summary>
        /// Warns instead of playing when the source has no clip.
        /// </summary>
        private void PlayClip()
        {
            if (m_aSource != null && m_aSource.clip != null)
            {
                m_aSource.Play();
            }
            else
            {
                Debug.LogWarning(CLIP_NOT_SPECIFIED);
            }
        }

        /// <summary>
        /// Only the source's clip changes, not m_clip, so a later InitializeAudioSource puts m_clip
        /// back.
        /// </summary>
        private void SetClip(AudioClip clip)
        {
            m_aSource.clip = clip;
        }

        /// <summary>
        /// Each of these fixed actions writes one line of text through HelperScript.ChangeText.
        /// </summary>
        public void OnTimestampActionOne()
        {
            HelperScript.ChangeText("C is Candle");
        }

        public void OnTimestampActionTwo()
        {
            HelperScript.ChangeText("D is Drink");
        }
        public void OnTimestampActionThree()
        {
            HelperScript.ChangeText("E is Eagle");
        }
        public void OnTimestampActionFour()
        {
            HelperScript.ChangeText("F is Finger");
        }
        public void OnTimestampActionFive()
        {
            HelperScript.ChangeText("G is Glory");
        }

        /// <summary>
        /// Initialize audio source parameters
        /// </summary>
        private void InitializeAudioSource()
        {
            // With playOnAwake off, playback starts only from PlayClip in Start.
            m_aSource.playOnAwake = false;
            m_aSource.clip = m_clip;
            m_aSource.volume = 0.25f;
        }

        /// <summary>
        /// The lists are stored as passed, not copied. The play time, index and
        /// m_timestampsAvailable are left as they are, so calling this after Start does not
        /// re-enable timestamp checks.
        /// </summary>
        public void InitializeAudioData(AudioClip clip, CaptionText text, List<float> timestamps,
            List<UnityEvent> timestampsEvents)
        {
            m_clip = clip;
            m_timestamps = timestamps;
            m_captionText = text;
            TimestampsEvent = new List<UnityEvent>();
            TimestampsEvent = timestampsEvents;
            InitializeAudioSource();
        }
    }
}
