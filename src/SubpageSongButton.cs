/*
 * On Start this builds a song URL by appending MainController's audio asset path for m_subpageSong
 * to the Gate's CDN content root. It then registers a Sound with AudioPlayerController. A click
 * sends SubpageSongIC with m_subpageSong only when it is non-empty.
 */
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;

public class SubpageSongButton : BindedObject, IMonoListener<SubpageSongOC>
{
    private Sound m_sound;
    public string m_subpageSong;

    private void Start()
    {
        this.SubcribeButons(base.transform, null, true);

        string resourceUrl = string.Empty;
        resourceUrl = Gate.Find().GetResource("api_domains", "cdn_content_root_url");

        resourceUrl += MainController.instance.GetAudioAsset(m_subpageSong);

        m_sound = new Sound(this.OnPlaySound, resourceUrl, "CONTENT", false, true);
        AudioPlayerController.Find().AddAudio(this.m_sound);
    }

    public float HandleOC(SubpageSongOC command)
    {
        return 0f;
    }

    /// <summary>
    /// The Sound callback overwrites m_subpageSong with the unique id it receives, so later clicks
    /// send that id.
    /// </summary>
    private void OnPlaySound(string uniqueId)
    {
        m_subpageSong = uniqueId;
    }

    [BindedHandlerForButton("Song")]
    public void OnButtonClicked()
    {
        if (!string.IsNullOrEmpty(m_subpageSong)) {
            Facade.instance.Run(new SubpageSongIC(this.m_subpageSong));
        }    
    }
}
