/*
 * Base behaviour for the zoo and farm landing pages. It finds or creates the audio controller,
 * tracks analytics on re-enable, reports readiness to a parent container, and loads sounds. Start
 * gets or creates the audio controller singleton. OnEnable calls TrackAnalyticsEvent on every
 * enable after the first. SetReady refreshes every scale modifier and then informs the parent
 * PersistentContainerChild. LoadSoundAndPlay builds a Sound whose load callback goes through
 * OnPlaySound.
 */
using UnityEngine;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Scenes;
using System;
using CYDAVIK.Core.V1.Analytics;

public class LandingPageBase : MonoBehaviour, IAnalyticsItem
{
    protected AudioPlayerController m_audioController;

    protected bool wasAlreadyLoaded;

    public AnalyticsEventTypeEnum eventType { get; set; }

    public string analyticsId { get; set; }

    protected virtual void Start()
    {
        //Get the Audio Controller singleton
        m_audioController = AudioPlayerController.Instance();

        //Create the Audio Controller singleton instance if we don't find it
        if (m_audioController == null)
        {
            m_audioController = AudioPlayerController.Create();
        }
    }

    protected virtual void OnEnable()
    {
        // The first OnEnable only sets the flag; enable, disable, enable gives exactly one
        // TrackAnalyticsEvent call.
        if (wasAlreadyLoaded)
        {
            TrackAnalyticsEvent();
        }
        wasAlreadyLoaded = true;
    }

    //Set a flag to advise that scene is ready to show
    public void SetReady(bool isSuccess)
    {
        // The component is read from the parent, so the page must sit under a parent transform.
        PersistentContainerChild child = transform.parent.GetComponent<PersistentContainerChild>();
        
        // Every CanvasScaleDirectionModifier in the scene is refreshed before readiness is
        // reported, even when no container child is found.
        var modifiers = FindObjectsOfType(typeof(CanvasScaleDirectionModifier)) as CanvasScaleDirectionModifier[];
        foreach(var modifier in modifiers)
        {
            modifier.Refresh();
        }
        
        if (child != null)
        {
            child.SetReady(isSuccess);
        }
    }
    
    //Create a sound object and store into the snd argument
    //Requires the 'type' and the 'load/play flags' as the only ones will be Content and Repeating
    public void LoadSoundAndPlay(ref Sound snd, string url,
		string type, bool loadImmediately, bool playOnLoad, bool loop, System.Action<string> callbackOnReady = null)
    {
        Debug.Log("LandingPageBase LoadSoundAndPlay snd " + (snd == null ? "=" : "!") + "= null url = " + url);
        // Because snd is passed by ref, an existing Sound is reused as is, so playOnLoad, loop and
        // callbackOnReady from this call apply only when a new Sound is built.
        if (snd == null)
        {
            snd = new Sound(
                (string loadedAudioId) => {
                    OnPlaySound(loadedAudioId, playOnLoad, callbackOnReady);
                },
                url,
                type,
                playOnLoad,
                loop);
        }

        if (loadImmediately)
        {
            // Uses the static instance field rather than m_audioController.
            AudioPlayerController.instance.AddAudio(snd);
        }
    }

    private void OnPlaySound(string loadedAudioId, bool playOnLoad, System.Action<string> callbackOnReady)
    {
        // A null or empty id skips both playing and the ready callback.
        if (loadedAudioId != null && loadedAudioId != string.Empty)
        {
            if (playOnLoad)
            {
                // Play is skipped on an inactive page, but callbackOnReady still runs.
                if (gameObject.activeInHierarchy)
                {
                    AudioPlayerController.instance.PlayAudio(loadedAudioId);
                }
                else
                {
                    Debug.LogError("?????? LandingPageBase sound with playOnLoad = true was loaded but object not active in hierarchy so skip play");
                }
            }
            if (callbackOnReady != null)
            {
                callbackOnReady(loadedAudioId);
            }
        }
    }

    /// <summary>
    /// Default only logs; subclasses override it to send their own analytics event.
    /// </summary>
    public virtual void TrackAnalyticsEvent()
    {
        Debug.LogWarning("Did not implement SendTrackReport");
    }
}
