/*
 * Wraps one AudioSource on its own GameObject so that a 2D sound can be created, played, paused,
 * muted and destroyed, and can fire UnityEvents when playback crosses set times. The static Play
 * and Preload factories name and build the object and set up its AudioSource through
 * SetSound2dParams. They then either start the sound or, for a streamed clip, mark it to start
 * once Update sees the clip ready, and SetChannel parents it under a channel object or the audio
 * controller. Update also retries a start that has not taken effect and destroys the object once a
 * non-looped, unpaused sound has finished. FixedUpdate drives timestamp checks, which read the
 * sorted key array built when timestamps are assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class Sound2D : MonoBehaviour
	{
		//----------------------- 
		private GameObject m_parent;
		/// <summary>
		/// Also used as the GameObject name, which is what ChannelController.GetSound matches
		/// against.
		/// </summary>
		private string m_name;
		/// <summary>
		/// Set only by the string-path Play overload, after the sound has been created.
		/// </summary>
		private string m_path;
		//-------------
		private bool m_isCheckingTimestamps;
		private bool m_isLooped;
		private bool m_isMute;
		private bool m_isPlayedOnAwake;
		private bool m_isPlaying;
		private bool m_isPaused;
		private bool m_isStreamed;
		/// <summary>
		/// Set by the Play factory for streamed sounds; while true, Update polls the clip's
		/// readiness and holds off destroying the object.
		/// </summary>
		private bool m_isWaitingForStreamDownload;
		private bool m_isReadyToPlay;
		private bool m_isDestroyed;
		/// <summary>
		/// Makes Update start playback once the streamed clip is ready, unless the sound has been
		/// paused in the meantime.
		/// </summary>
		private bool m_playWhenReady;
		/// <summary>
		/// True when Play was asked for but the AudioSource did not yet report playing; Update
		/// keeps calling AudioSource.Play and will not destroy the sound until it does.
		/// </summary>
		private bool m_isWaitingPlayingToStart;
		/// <summary>
		/// Remembered by Pause only when a playing sound is paused as part of a scene pause;
		/// ResumeAfterScenePause reads it.
		/// </summary>
		private bool m_resumeAfterScenePause;
		//-------------
		private float m_panStereo;
		/// <summary>
		/// Clip length in seconds, taken at setup or when a stream becomes ready; it stays zero
		/// while no clip data is known.
		/// </summary>
		private float m_duration;
		/// <summary>
		/// Index into m_timestampKeys of the next key expected to be crossed; the search in
		/// SetLastPassedTimestamp starts from here.
		/// </summary>
		private int m_nextTimestampNum;
		private int m_totalSamples;
		//-------------------------
		private AudioSource m_audioSrc;
		private AudioClip m_clip;
		//-------------------------
		private SortedDictionary<float, Timestamp> m_timestamps; // 1º float: time on time slot. 2º Timestamp: (class) Time and Event
		/// <summary>
		/// Ascending copy of the dictionary keys, so that timestamps can be addressed by index.
		/// </summary>
		private float[] m_timestampKeys; // Array to store sequenced timestamp keys
		/// <summary>
		/// The timestamp whose event fired last; null until the first check runs.
		/// </summary>
		private Timestamp m_lastPassedTimestamp;
        /// <summary>
        /// Null means no channel, in which case the channel property reports NO_CHANNEL.
        /// </summary>
        private Sound2dChannelController m_channel = null;

        /// <summary>
        /// Invoked once from DestroySound, before the GameObject is destroyed.
        /// </summary>
        public Action OnStop;
		//-------------
		//-------------
		public AudioSource audioSrc
		{ 
			get { return m_audioSrc; }
		}
		public float volume
		{ 
			get { return m_audioSrc.volume; }
			set{ m_audioSrc.volume = value; }
		}
		public float pitch
		{ 
			get { return m_audioSrc.pitch; }
			set{ m_audioSrc.pitch = value; }
		}

        // [24/05/2019] 
        public ChannelType channel
        {
            get { return m_channel != null ? m_channel.channelType : ChannelType.NO_CHANNEL; }
            set { SetChannel(value); }
        }

        public float duration
		{ 
			get { return m_duration; }
		}
        public float currentPosition
        {
            get { return GetCurrentPosition(); }
            set
            {
                // Converts seconds to a sample index proportionally: for a 2 s clip of 88200
                // samples, setting 0.5 gives (0.5 / 2) * 88200 = 22050.
                int samples = (int)((value / m_duration) * m_totalSamples);
                SetCurrentPosition(samples);
            }
        }
		public float panStereo
		{ 
			get { return m_panStereo; }
			set
			{ 
				m_panStereo = value;
				m_audioSrc.pan = m_panStereo;
			}
		}
		public float samplingRate
		{ 
			get { return m_clip.frequency; }
		}
		public int priority
		{ 
			get { return m_audioSrc.priority; }
			set{ m_audioSrc.priority = value; }
		}
		public bool isCheckingTimestamps
		{ 
			get { return m_isCheckingTimestamps; }
			set
			{ 
				// Checking is switched on only for a non-empty dictionary. Passing true with a
				// null dictionary, or passing false, clears the flag, while passing true with an
				// empty dictionary leaves it unchanged.
				if (value && m_timestamps != null)
				{
					if (m_timestamps.Count > 0)
						m_isCheckingTimestamps = true;
				}
				else
					m_isCheckingTimestamps = false;
			}
		}
		public bool isLooped
		{ 
			get { return m_isLooped; }
			set{ 
				m_isLooped = value;
				m_audioSrc.loop = m_isLooped;
			}
		}
		public bool isMute
		{ 
			get { return m_isMute; }
		}
		public bool isPaused
		{ 
			get { return m_isPaused; }
		}
        public bool isPlaying
		{ 
			get { return m_isPlaying; }
		}
		public bool isPlayedOnAwake
		{ 
			get { return m_isPlayedOnAwake; }
			set{ 
				m_isPlayedOnAwake = value;
				m_audioSrc.playOnAwake = m_isPlayedOnAwake;
			}
		}
		public bool isStreamed
		{ 
			get { return m_isStreamed; }
		}
		public bool isReadyToPlay
		{ 
			get { return m_isReadyToPlay; }
		}
		public string soundName
		{ 
			get { return m_name; }
		}
		public string path
		{ 
			get { return m_path; }
		}
		public SortedDictionary<float, Timestamp> timestamps
		{ 
			get { return m_timestamps; }
			set{ 
				m_timestamps = value;
				// The key array is built right after checking is enabled; CheckTimestamps reads
				// both on the next FixedUpdate, so they have to be set together.
				isCheckingTimestamps = true;
				if (m_timestamps != null)
					GetTimestampKeys();
			}
		}
		public Timestamp lastPassedTimestamp
		{ 
			get { return m_lastPassedTimestamp; }
		}


        // =======================================
        public static Sound2D Play(AudioClip clip,
                                     ChannelType channel = ChannelType.NO_CHANNEL,
                                     float volumeVal = 1,
                                     bool setStreamed = false,
                                     float pitchVal = 1, bool setLooped = false,
                                     string uniqueName = null)
        {
            string soundName = null;

            // Naming order: an explicit uniqueName wins, then the clip's name if it is not blank
            // once trimmed, and otherwise a random integer string.
            if (!string.IsNullOrEmpty(uniqueName))
            {
                soundName = uniqueName;
            }
            else
            {
                bool noName = true;

                // The trim is used only for the blank test; the untrimmed clip name is what gets
                // stored.
                if (clip != null && !string.IsNullOrEmpty(clip.name.Trim()))
                {
                    soundName = clip.name;
                    noName = false;
                }

                if (noName == true)
                {
                    soundName = UnityEngine.Random.Range(0, 9999999).ToString();
                }
            }

            GameObject go = new GameObject(soundName);
            Sound2D snd = go.AddComponent<Sound2D>();

            // The AudioSource has to exist before Play, which calls into it.
            snd.SetSound2dParams(go, clip, volumeVal, pitchVal, setLooped, soundName, setStreamed);

            // A non-streamed sound starts at once; a streamed one is left to Update, which waits
            // for clip.isReadyToPlay.
            if (snd.m_isStreamed == false)
            {
                snd.Play();
            }
            else
            {
                snd.m_isWaitingForStreamDownload = true;
                snd.m_playWhenReady = true;
            }

            // Parenting happens after playback is requested and only moves the object in the
            // hierarchy.
            snd.SetChannel(channel);

            return snd;
        }

        // =======================================
        public static Sound2D Play(string pathToClip,
                                    ChannelType channel = ChannelType.NO_CHANNEL,
                                    float volumeVal = 1,
                                    bool setStreamed = false,
                                    float pitchVal = 1, bool setLooped = false,
                                    string uniqueName = null)
        {
            AudioClip clip = null;

            // The lowercase copy is used only for the scheme test; WWW and Resources.Load receive
            // the original string.
            string path = pathToClip.ToLower();

            // Any path beginning with those letters, https included, is fetched through WWW; every
            // other path goes to Resources.Load, which yields null when nothing matches, and the
            // sound then gets a random name.
            if (path.StartsWith("http") || path.StartsWith("file"))
            {
                WWW soundStream = new WWW(pathToClip);
                clip = soundStream.GetAudioClip(false);
            }
            else
            {
                clip = Resources.Load<AudioClip>(pathToClip);
            }

            Sound2D snd = Play(clip, channel, volumeVal, setStreamed, pitchVal, setLooped, uniqueName);
            snd.m_path = pathToClip;

 
            return snd; 
        }

        // =======================================
        public static Sound2D CreateSound2D()
        {
            // D9 pads to nine digits, so 42 becomes 000000042. Only the GameObject name carries
            // the prefix; m_name does not. No clip is set, so duration and sample count stay zero.
            string soundName = UnityEngine.Random.Range(0, 999999999).ToString("D9");
            GameObject go = new GameObject("[~Sound2D] " + soundName);
            Sound2D snd = go.AddComponent<Sound2D>();

            snd.SetSound2dParams(go, null, 1, 1f, false, soundName, false);

            return snd;
        }

        // =======================================
        public static Sound2D Preload(AudioClip clip,
                                     ChannelType channel = ChannelType.NO_CHANNEL,
                                     float volumeVal = 1,
                                     bool setStreamed = false,
                                     float pitchVal = 1, bool setLooped = false,
                                     string uniqueName = null )
        {

            // Preload builds the sound through Play and pauses it at once. For a streamed clip,
            // m_isPaused also stops Update from auto-starting it and from destroying it once it is
            // ready.
            Sound2D snd = Sound2D.Play(clip, channel, volumeVal, setStreamed, pitchVal, setLooped, uniqueName);
            snd.Pause();
            return snd;
        }

        // =======================================
        public static Sound2D Preload(string pathToClip,
										ChannelType channel = ChannelType.NO_CHANNEL,
										float volumeVal = 1,
										bool setStreamed = false,
										float pitchVal = 1, bool setLooped = false,
										string uniqueName = null)
        {

            Sound2D snd = Sound2D.Play(pathToClip, channel, volumeVal, setStreamed, pitchVal, setLooped, uniqueName);
            snd.Pause();
            return snd;
        }

        // =======================================
        public void Play()
        {
            // m_isWaitingPlayingToStart is only ever raised here, never lowered; it becomes true
            // when the source does not report playing right after Play, and Update then retries.
            m_isPlaying = true;
            m_isPaused = false;
            m_audioSrc.Play();

            if (m_isWaitingPlayingToStart == false)
				m_isWaitingPlayingToStart = !m_audioSrc.isPlaying;
        }

        // =======================================
        public void Pause( bool isScenePause = false)
		{
			m_audioSrc.Pause();

            // Only pausing a playing sound during a scene pause is remembered. Any other Pause
            // clears the flag, so a sound that was already paused stays paused when the scene
            // resumes.
            m_resumeAfterScenePause = (m_isPlaying == true && isScenePause == true);
            m_isPlaying = false;
            m_isPaused = true;
        }

        // [24/05/2019] 
        public void ResumeAfterScenePause()
        {
            if (m_resumeAfterScenePause)
            {
                Play();
            }
        }

        // =======================================
        public void Mute()
        {
            m_isMute = true;

            m_audioSrc.mute = m_isMute;
        }

        // =======================================
        public void UnMute()
        {
            m_isMute = false;
            m_audioSrc.mute = m_isMute;
        }

        // =======================================
        public void Stop()
        {
            // Stopping destroys the whole GameObject rather than just halting the source.
            DestroySound();
        }

        // [24/05/2019]
        #region Channels

        //---------------------------------------
        // The Channel defines the group an Audio Source was assigned
        public void SetChannel(ChannelType channelType)
        {
            // Looks the channel up and creates it on first use, then reparents this sound under
            // it.
            if (channelType != ChannelType.NO_CHANNEL)
            {
                m_channel = Sound2dChannelsList.GetChannel(channelType);
                if (m_channel == null)
                {
                    m_channel = Sound2dChannelsList.CreateChannel(channelType);
                }

                if (m_channel != null)
                    transform.parent = m_channel.transform;
            }
            else
            {
                // NO_CHANNEL parents the sound under the audio controller held by the channels
                // list and leaves m_channel as it was.
                var gameAudioController = Sound2dChannelsList.Find();
                transform.parent = gameAudioController.audioController.transform;
            }


        }
        #endregion

        // =======================================
        public void SetLastPassedTimestamp(float time)
		{ 
			// arrayLength holds the last index, not the count: keys 1, 3, 5 give 2.
			int arrayLength = m_timestampKeys.Length-1;
			int arrayPosition = 0;
			float maxTime = m_timestampKeys[arrayLength];
			// A time before the first key still selects, and fires, the first timestamp.
			if (time < m_timestampKeys[ 0 ])
				m_lastPassedTimestamp = m_timestamps[ m_timestampKeys[ 0 ] ];
			else if (time >= maxTime)
			{
				m_lastPassedTimestamp = m_timestamps[maxTime];
				arrayPosition = arrayLength;
			}
			else
			{
				//Searching the sorted keys for the last timestamp passed
				//Often the next timestamp is the one that passes  
				//therefore the first test is made there.
				for(int i=m_nextTimestampNum; i<arrayLength ; i++)
				{ 
					// Key i counts as passed when time lies in [key i, key i+1): with keys 1, 3, 5
					// and a time of 3.5, the loop picks key 3 at i = 1 and moves the next index to
					// 2.
					if (time >= m_timestampKeys[ i ] && time < m_timestampKeys[ i + 1 ])
					{
						m_lastPassedTimestamp = m_timestamps[m_timestampKeys[ i ] ];
						arrayPosition = i;
						break;
					}
				}
			}
			// The next index points just past the passed key but never beyond the last index; with
			// keys 1, 3, 5 and a time of 6 it stays at 2.
			if (arrayPosition < arrayLength)
				m_nextTimestampNum = arrayPosition + 1;
			else
				m_nextTimestampNum = arrayLength;
			
			// One event fires per call, so several keys crossed between two checks fire only the
			// event of the last one.
			m_lastPassedTimestamp.unityEvent.Invoke();

		}

        // =======================================
        private float GetCurrentPosition()
        {
            // Scales the source's sample position by duration: 22050 of 88200 samples in a 2 s
            // clip gives 0.5 s. A clip with zero samples yields infinity or NaN here, which
            // CheckTimestamps screens out.
            return ((float)m_audioSrc.timeSamples / (float)m_clip.samples) * m_duration;
        }

        // =======================================
        private void SetCurrentPosition(int position)
        {
            // The seek is done while paused, and the source restarts only if this wrapper
            // considers itself playing, so a paused sound stays paused at its new position.
            m_audioSrc.Pause();
            m_audioSrc.timeSamples = position;

            if (m_isPlaying)
                m_audioSrc.Play();
        }


        // =======================================
        private void SetSound2dParams(GameObject parentObj,
                                        AudioClip clip, 
                                        float volume, float pitch, 
                                        bool setLooped, string sndName,
                                        bool setStreamed)
        {

            m_name = sndName;
			m_isLooped = setLooped;

            m_parent = parentObj;
            // Each call adds a new AudioSource; each factory calls this once, on a freshly created
            // object.
            m_audioSrc = m_parent.AddComponent<AudioSource>();
            m_clip = clip;
            m_audioSrc.clip = m_clip;
            m_audioSrc.loop = m_isLooped;
            m_audioSrc.volume = volume;
            m_audioSrc.pitch = pitch;
            m_isStreamed = setStreamed;

            // With no clip yet, duration and sample count stay zero; for a streamed sound, Update
            // fills them in once the clip is ready.
            if (m_clip != null)
            {
                m_duration = m_clip.length;
                m_audioSrc.playOnAwake = m_isPlayedOnAwake;
                m_totalSamples = m_clip.samples;
            }

        }

        // =======================================
        void DestroySound()
        {
			// This guard lets OnStop run at most once even when Stop and Update both arrive here,
			// since Unity's Destroy takes effect only at the end of the frame.
			if(m_isDestroyed)
				return;
            else
                m_isDestroyed = true;
            
			if(OnStop != null)
            	OnStop();

            Destroy( gameObject );
        }

        // =======================================
        //---------------------------------------
        void Update()
        {
            // Once the clip is ready, the flag is cleared in the same pass, so the ready-handling
            // and the auto-play below run a single time.
            if ( m_isWaitingForStreamDownload )
            {
                if ( m_audioSrc.clip != null )
                {
                    if ( m_audioSrc.clip.isReadyToPlay )
                    {
                        m_isReadyToPlay = true;
                        m_isWaitingForStreamDownload = false;

                        m_duration = m_clip.length;
                        m_totalSamples = m_clip.samples;

                        // Records whether the source has really started, so that the block below
                        // keeps retrying until it has.
                        m_isWaitingPlayingToStart = !m_audioSrc.isPlaying;
                    }

                    if (m_isReadyToPlay && m_playWhenReady && !m_isPaused )
                        Play();
                }
            }

            // While the source is silent, a pending start is retried. Otherwise a finished sound
            // is destroyed unless it loops, is paused, the global AudioListener is paused or a
            // stream is still pending.
            if ( !m_audioSrc.isPlaying )
            {
                if ( m_isWaitingPlayingToStart )
                    m_audioSrc.Play();

                if ( m_isWaitingPlayingToStart == false && 
						m_isLooped == false && 
						!m_isPaused && 
						!AudioListener.pause &&
						m_isWaitingForStreamDownload == false)
                {
                    DestroySound();
                }
            }
            else if ( m_isWaitingPlayingToStart )
                m_isWaitingPlayingToStart = !m_audioSrc.isPlaying;
        } // ::: void Update() :::

        //---------------------------------------
        private void FixedUpdate()
        {
            // Checks run at the fixed timestep, so crossings are detected with that resolution.
            if (m_isCheckingTimestamps)
            { 
                CheckTimestamps(); //private void under
            }
        }

        //---------------------------------------
		private void CheckTimestamps()
		{
            // Position comes from the sample index, so it is measured in clip seconds, and keys
            // are compared in those same units.
            float sampleTime = currentPosition;
            if (float.IsInfinity(sampleTime) || float.IsNaN(sampleTime))
                return;


			// The first check places the timestamp cursor from whatever the current position is.
			if(m_lastPassedTimestamp == null)
			{
				SetLastPassedTimestamp(sampleTime);
			}
			else
			{
				// The check for the next crossing also covers the last key, until the final
				// timestamp has been passed.
				if ((m_timestampKeys.Length-1 > m_nextTimestampNum || m_lastPassedTimestamp != m_timestamps[ m_timestampKeys[ m_nextTimestampNum ] ]) && (sampleTime >= m_timestampKeys[ m_nextTimestampNum ]))
				{
					// With keys 1, 3, 5, the last passed key 3 and a next index of 2, a position
					// of 5.2 fires key 5; after that both tests fail, so nothing more fires.
					SetLastPassedTimestamp(sampleTime);
				}
			}
		}
        // -------------------------------------------
		private void GetTimestampKeys()
		{
			// SortedDictionary enumerates its keys in ascending order, so the array comes out
			// sorted.
			SortedDictionary<float, Timestamp>.KeyCollection timestampKeys = m_timestamps.Keys;
			int count = 0;
			m_timestampKeys = new float[timestampKeys.Count];
			foreach(float key in timestampKeys)
			{
				m_timestampKeys[count] = key;
                count++;
			}
		}
        // -------------------------------------------
    } // ::: class Sound2D :::
}
