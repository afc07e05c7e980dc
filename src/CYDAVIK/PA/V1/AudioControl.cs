/*
 * Drives the screen-audio panel. It hides the panel when the current screen has no audio.
 * Otherwise it builds the audio URL from the CDN root plus a mapped asset path and registers a
 * Sound with the shared AudioPlayerController. When the sound reports ready, playback starts on
 * its own. A repeating once-per-second call then moves the time label and slider from Gate's
 * playback position. The play button toggles pause and resume. isPlaying is the state shared by
 * the button handler and the ready, complete and stop paths, and SetPlayIcon reads it to pick the
 * icon. Initialize relies on the root path and UI references that Start caches, so Start must have
 * run first.
 */
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.UI;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.PA.V1
{
    
    public class AudioControl : MonoBehaviour
    {
        /// <summary>
        /// CDN root prefix cached in Start; Initialize puts it in front of the path looked up in
        /// the asset map.
        /// </summary>
        string m_audioRootPath;
        string m_audioPath;
        string m_audioName;
        float m_duration;
        AudioPlayerController m_audioPlayerController;
        Sound m_sound;
        /// <summary>
        /// Set by PlayPauseAudio, OnAudioReady, OnAudioComplete and StopAudio; it decides both the
        /// next button action and which icon is visible.
        /// </summary>
        bool isPlaying = false;
        

        Button m_playButton;
        Slider m_audioTimeSlider;
        TextMeshProUGUI m_currentTimeLabel;
        TextMeshProUGUI m_endTimeLabel;

        public string m_audioFileName { get; set; }

        Image m_playSprite;
        Image m_stopSprite;

        // Use this for initialization
        void Start()
        {
            m_audioRootPath = Client.instance.cdnContentRootUrl;
            

            // These child names must exist under this object; if one is missing, GetComponent is
            // called on null.
            m_playButton = transform.FindChild("PlayButton").GetComponent<Button>();
            m_playSprite = transform.FindChild("PlayButton").FindChild("PlayIcon").GetComponent<Image>();
            m_stopSprite = transform.FindChild("PlayButton").FindChild("StopIcon").GetComponent<Image>();
            // Hidden up front so the play icon shows until playback actually begins.
            m_stopSprite.gameObject.SetActive(false);
            m_audioTimeSlider = transform.FindChild("TimeSlider").GetComponent<Slider>();
            m_currentTimeLabel = transform.FindChild("AudioTime").GetComponent<TextMeshProUGUI>();
            m_endTimeLabel = transform.FindChild("AudioEndTime").GetComponent<TextMeshProUGUI>();

            // Clears runtime listeners before adding, so one click reaches PlayPauseAudio only
            // once.
            m_playButton.onClick.RemoveAllListeners();
            m_playButton.onClick.AddListener(() => { PlayPauseAudio(); });
        }

        public void Initialize()
        {
            // Visibility is set before the early return, so a screen without audio still gets its
            // panel hidden.
            AudioPanelVisibility();

            if (string.IsNullOrEmpty(AssessmentPayloadData.Instance.ScreenAudio))
                return;
            
            // Drops the last four characters to form the asset-map key, e.g. "intro.mp3" becomes
            // "intro". A value shorter than four characters makes Substring throw.
            m_audioName = AssessmentPayloadData.Instance.ScreenAudio.Substring(0, AssessmentPayloadData.Instance.ScreenAudio.Length - 4).Trim();
            m_audioPath = m_audioRootPath + ParentAssessmentControl.m_engineAssetsMap[m_audioName];
            
            // Reuses an existing controller if one is found; otherwise one is created.
            m_audioPlayerController = AudioPlayerController.Find();

            if (m_audioPlayerController == null)
            {
                m_audioPlayerController = AudioPlayerController.Create();
            }

            // OnAudioReady is handed to the Sound as its ready callback; that callback starts
            // playback and the label timer.
            m_sound = new Sound(OnAudioReady, m_audioPath, "CONTENT");

            m_audioPlayerController.AddAudio(m_sound);

            m_currentTimeLabel.text = "0:00";
            m_audioTimeSlider.value = 0;
        }

        public void PlayOrLoadAudio()
        {
            // Looks the controller up again and plays by path instead of by sound id. isPlaying,
            // the icon and the time label are not touched here.
            AudioPlayerController.Find().PlayOrLoadAndPlay(m_audioPath);
        }

        public void StopAudio()
        {
            // The controller is null when Initialize returned early for a screen without audio.
            // The label timer is cancelled either way.
            if (m_audioPlayerController != null)
            {
                m_audioPlayerController.StopAudio(m_sound.uniqueId);
            }
            CancelInvoke("UpdateSoundLabel");
            isPlaying = false;

            SetPlayIcon();
        }

        void PlayPauseAudio()
        {
            // Pausing keeps the position inside the player. Resuming re-registers the completion
            // handler, plays, and restarts the label timer with no delay and a one-second period.
            if (isPlaying)
            {
                m_audioPlayerController.PauseAudio(m_sound.uniqueId);
                CancelInvoke("UpdateSoundLabel");
                isPlaying = false;
                
                SetPlayIcon();
            }
            else
            { 
                m_audioPlayerController.AddAudioComplete(m_sound.uniqueId, OnAudioComplete);
                m_audioPlayerController.PlayAudio(m_sound.uniqueId);
                InvokeRepeating("UpdateSoundLabel", 0, 1);
                isPlaying = true;

                SetPlayIcon();
            }
        }

        void UpdateSoundLabel()
        {
            // Position is read from Gate in seconds by sound id. For example, 75.6 gives 75/60 = 1
            // and 15.6 truncated to 15, so the label reads "1:15" and the slider is set to 75.6.
            float seconds = Gate.Find().GetPosition(m_sound.uniqueId);
            m_currentTimeLabel.text = (string.Format("{0}:{1:00}", (int)seconds / 60, (int)(seconds % 60)));
            m_audioTimeSlider.value = seconds;
        }

        void AudioPanelVisibility()
        {
            // Uses the CanvasGroup so the object stays active and keeps running while invisible; a
            // CanvasGroup must sit on this same object.
            if (string.IsNullOrEmpty(AssessmentPayloadData.Instance.ScreenAudio))
            {
                transform.GetComponent<CanvasGroup>().alpha = 0f;
                transform.GetComponent<CanvasGroup>().interactable = false;
                transform.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            else
            {
                transform.GetComponent<CanvasGroup>().alpha = 1;
                transform.GetComponent<CanvasGroup>().interactable = true;
                transform.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }

        void PlayAudio()
        {
        }

        /// <summary>
        /// Loads the clip with WWW, yielding until it is ready to play. It then stops any clip
        /// already playing, writes the end-time label from the clip length and plays the new clip.
        /// </summary>
        IEnumerator PlayEditorAudio()
        {
            WWW www = new WWW(m_audioPath);
            AudioClip clip = www.GetAudioClip(false);

            while (!clip.isReadyToPlay)
                yield return www;

            if (audio.isPlaying)
            {
                audio.Stop();
            }

            m_endTimeLabel.text = (string.Format("{0}:{1:00}", (int)clip.length / 60, (int)(clip.length % 60)));

            audio.clip = clip;
            audio.Play();
            isPlaying = true;

            SetPlayIcon();
        }

        /// <summary>
        /// Runs when the sound has loaded. Duration comes from Gate and becomes the slider's
        /// maximum, so slider values are plain seconds. For example, 125 seconds shows "2:05".
        /// Playback then starts without a button press.
        /// </summary>
        void OnAudioReady(string id)
        {
            m_duration = Gate.Find().GetDuration(m_sound.uniqueId);

            m_endTimeLabel.text = (string.Format("{0}:{1:00}", (int)m_duration / 60, (int)(m_duration % 60)));

            m_audioTimeSlider.maxValue = m_duration;

            m_audioPlayerController.PlayAudio(id);

            m_audioPlayerController.AddAudioComplete(id, OnAudioComplete);

            isPlaying = true;
            SetPlayIcon();

            InvokeRepeating("UpdateSoundLabel", 0, 1);
        }

        /// <summary>
        /// The slider is pinned to its maximum because the last one-second tick may have landed up
        /// to a second before the end.
        /// </summary>
        void OnAudioComplete(string id)
        {
            CancelInvoke("UpdateSoundLabel");
            m_audioTimeSlider.value = m_audioTimeSlider.maxValue;

            isPlaying = false;
            
            SetPlayIcon();
        }

        /// <summary>
        /// While playing, the stop icon shows and the play icon is hidden; otherwise the reverse.
        /// </summary>
        void SetPlayIcon()
        {
            print("Set play icon to:" + isPlaying);
            if (isPlaying)
            {
                m_playSprite.gameObject.SetActive(false);
                m_stopSprite.gameObject.SetActive(true);
            }
            else
            {
                m_playSprite.gameObject.SetActive(true);
                m_stopSprite.gameObject.SetActive(false);
            }
        }
    }
}
