using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Audio;

using CYDAVIK.SubjectPagesKeyboard.V1.Utils;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

/// <summary>
/// View class for handling keyboard input and output.
/// </summary>
public class SongButtonsView : BindedObject, IAnalyticsItem, IMonoListener<PlayTuneOC>
{
	/// <summary>
	/// Notes for the song that is still loading, used to set up highlighting once the sound
	/// actually starts.
	/// </summary>
	JsonNote[] m_curNotes = null;
		//register for commands
	public void Initialize()
	{
		SubcribeButons (null,null,true); // subscribe to all buttons, no switch data source for singleton controller
	}

	/// <summary>
	/// Handles the PlayTuneOC output command. Plays the tune sent with the output command.
	/// </summary>
	/// <param name="command">PlayTuneOC command to handle.</param>
	public float HandleOC(PlayTuneOC command)
	{

		PlayTuneWithAudioCore (command.MusicEntry);
		return 0;
	}



	/// <summary>
	/// Handles all button presses in the key view.
	/// </summary>
	[BindedHandlerForButton("SongButton")]
	public void SongButtonPressed()
	{
		JsonSongInfo info =  UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<MusicPlayButton>().MusicEntry;	
		HandleAnalytics (info);

		Facade.instance.Run(new PlayTuneIC(info));
	}


	private void PlayTuneFromResources(JsonSongInfo songInfo)
	{
		// Drops a four-character extension, because Resources.Load takes paths without one. For
		// example, "songs/a.mp3" becomes "songs/a".
		string patchToLoadFromResources = songInfo.musicPath.Substring (0, songInfo.musicPath.Length - 4);
		AudioClip clip = Resources.Load<AudioClip> (patchToLoadFromResources);
		AudioPlayer.Instance.m_highlightPlayer.Initialize(songInfo.notes);
		AudioPlayer.Instance.Load(clip);
		AudioPlayer.Instance.Play();
	}


	private void PlayTuneWithAudioCore(JsonSongInfo songInfo)
	{
		// The sound is loaded on its own schedule, and OnPlaySound runs when it is ready.
		Sound sound = new Sound (OnPlaySound, songInfo.musicPath, "CONTENT", false, false);

		// Creates the controller on demand the first time a tune is played.
		if (AudioPlayerController.Find () == null) {
			AudioPlayerController.Create ();
		}

		// Saved before AddAudio in case the callback fires right away.
		m_curNotes = songInfo.notes;
		AudioPlayerController.Find ().AddAudio (sound);
	}
		

	private void HandleAnalytics(JsonSongInfo info)
	{
		if (!string.IsNullOrEmpty (Keyboard.CURRENT_GATE_KEY)) {

			if (Keyboard.CURRENT_GATE_KEY.Contains ("zhs")) {
				// The song name is lowercased to build the analytics id for each song.
				analyticsId = "native subject hub:native music:keyboard:" + info.name.ToLower ();
			} else if (Keyboard.CURRENT_GATE_KEY.Contains ("-fi-")) {
				analyticsId = "native subject hub:native first grade art and music:keyboard:" + info.name.ToLower ();
			} else {
				analyticsId = "native subject hub:native music and songs:keyboard:" + info.name.ToLower ();
			}
				

			TrackAnalyticsEvent();
		}
	}

	#region AudioCore

	private void OnPlaySound(string id)
	{
		Debug.Log ("Playing sound: " + id);

		// The notes are cleared after use, so a later callback without a new tune keeps the
		// current highlighting.
		if (m_curNotes != null) {
			AudioPlayer.Instance.m_highlightPlayer.Initialize (m_curNotes);
			m_curNotes = null;
		}
			
		AudioPlayer.Instance.PlayWithCore (id);
	}
	#endregion

	#region /********** ANALYTICS SECTION **********/

	public AnalyticsEventTypeEnum eventType
	{
		get
		{
			return AnalyticsEventTypeEnum.CLICK;
		}
	}

	public string analyticsId
	{
		get;
		set;
	}

	/// <summary>
	/// Shortcut for tracking this item's analytics event.
	/// </summary>
	public void TrackAnalyticsEvent()
	{
		AnalyticsReporter.TrackItem(this);
	}

	#endregion

}
