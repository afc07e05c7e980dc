/*
 * Plays narration either from a local AudioSource clip set by Load or through the shared audio
 * core by sound id. Each frame it passes the playback position to a HighlightPlayer so keys light
 * up in time. audioCoreOn records which path is active, so Stop and Update use the right source.
 * Playback ends when the accumulated frame time reaches the duration taken at start, and Stop then
 * clears every highlight.
 */
using UnityEngine;

using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.SubjectPagesKeyboard.V1.Highlight;

namespace CYDAVIK.SubjectPagesKeyboard.V1.Audio {
  public class AudioPlayer : MonoBehaviour {

    /// <summary>
    /// The last AudioPlayer to run Awake; when a new one wakes, the previous instance's component
    /// is destroyed.
    /// </summary>
    public static AudioPlayer Instance {
      get;
      private set;
    }

    public HighlightPlayer m_highlightPlayer;

    private AudioClip m_audioClip;
    private AudioSource m_audioSource;
    private bool audioCoreOn;
    private bool playing;
    private string currentSoundId;
    private float m_duration;
    private float m_time;

    public void Awake () {
      if (Instance != null) {
        Destroy (Instance);
      }

      Instance = this;
      m_audioSource = GetComponent<AudioSource> ();
      audioCoreOn = false;
      playing = false;
    }

    public void Load(string path) {
      m_audioClip = Resources.Load<AudioClip>(path);
      m_audioSource.clip = m_audioClip;
    }

    public void Load(AudioClip audioClip) {
      m_audioClip = audioClip;
      m_audioSource.clip = audioClip;
    }

    /// <summary>
    /// Stops a core sound only if the last play went through the core, then takes the local clip's
    /// length as the duration.
    /// </summary>
    public void Play() {
      if (audioCoreOn && currentSoundId != null) {
        AudioPlayerController.Find().StopAudio(currentSoundId);
      }
      audioCoreOn = false;
      playing = true;
      AudioSource audioSource = GetComponent<AudioSource>();
      audioSource.Play ();
      m_duration = audioSource.clip.length;
      m_time = 0.0f;
    }

    public void PlayWithCore(string id) {
      // Any remembered core id is stopped whichever path ran last, because Play leaves
      // currentSoundId set.
      if (currentSoundId != null) {
        AudioPlayerController.Find().StopAudio(currentSoundId);
      }
      audioCoreOn = true;
      playing = true;
      currentSoundId = id;
      AudioPlayerController.Find().PlayAudio (id);
      m_duration = Gate.Find().GetDuration(id);
      m_time = 0.0f;
    }

    public void Stop() {
      m_highlightPlayer.Clear();
      playing = false;
      if (audioCoreOn) {
        AudioPlayerController.Find().StopAudio(currentSoundId);
      } else {
        GetComponent<AudioSource> ().Stop ();
      }
    }

    public void Update() {

      if (playing) {
        float position = audioCoreOn ? Gate.Find().GetPosition(currentSoundId) : m_audioSource.time;

        m_highlightPlayer.UpdateHighlights (position);

        // Playback ends by accumulated frame time, not reported position: with a 2.0 s duration at
        // 60 fps, Stop runs on about the 120th frame.
        m_time += Time.deltaTime;
        if (m_time >= m_duration) {
          Stop ();
        }
      }
    }

  }
}
