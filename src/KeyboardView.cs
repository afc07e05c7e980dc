using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using Core.Localization.LinguaFranca.Runtime;
using Core.Localization.LinguaFranca.Runtime.Core.Localization.LinguaFranca.Unity.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// View class for handling keyboard input and output.
/// </summary>
public class KeyboardView : BindedObject, IMonoListener<PlayNoteOC>
{
	/// <summary>
	/// Plays note presses through the gate's audio controller and sends one keyboard interaction
	/// analytics event for each Start.
	/// </summary>
	public AudioSource m_audioSource = null;

	[Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector]
	public Text m_tunesLabel = null;

	/// <summary>
	/// Market location for use in localization and analytics.
	/// </summary>
	private MarketLocation m_location;

	/// <summary>
	/// Language for use when localizing in code and reporting analytics.
	/// </summary>
	private Language m_language = Language.en_US;

	/// <summary>
	/// Flag for if the analytics event has already gone out.
	/// </summary>
	private static bool s_analyticsHasBeenSent = false;

	public NotesLoader m_NotesLoader;

	private readonly string NOTE_PREFIX = "Note_";

	//register for commands
	public void Start()
	{	
		SubcribeButons ();// don't subscribe to any button in particular, subscrbing to all buttons found in view
		LocalizeTunesLabel();
		// Resets the static flag, so each new keyboard sends one interaction event again.
		s_analyticsHasBeenSent = false;
	}

	/// <summary>
	/// Handles the PlayNoteOC output command. Plays the note sent with the output command.
	/// </summary>
	/// <param name="command">PlayNoteOC command to handle.</param>
	public float HandleOC(PlayNoteOC command)
	{
		PlayNote(command.SoundId);
		return 0;
	}

	/// <summary>
	/// Handles all button presses in the key view.
	/// </summary>
	[BindedHandlerForButton("KeyButton")]
	public void KeyButtonPressed()
	{		
		string note = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UIKeyButton>().m_note;
		// The note from the key is lowercased and given the prefix. For example, "C4" becomes
		// "Note_c4".
		string noteParsed = NOTE_PREFIX + note.ToLower ();

		NoteAudio noteAudio = null;

		if (m_NotesLoader.KeyboardModel.SoundNotes.TryGetValue (noteParsed, out noteAudio)) {
			if (noteAudio != null) {
				PlayNote (noteAudio.GetAvailableSoundId ());
			} else {
				Debug.LogError ("Error on retrieving note audio from dictionary. Key name: " + noteParsed);
			}
		} else {
			Debug.LogError ("No key with name " + noteParsed + " was found in the sound notes dictionary.");
		}
	}

	private void PlayNote(string id)
	{
		// stop other sounds from overlapping
		if (id != null) {
			Debug.Log ("Playing sound note: " + id);
			// Stops the tune player first so a key press cuts off the song.
			AudioPlayer.Instance.Stop ();

			// Sets the sound's position through the gate just before it plays.
			Gate.Find().SetPosition(id, 0.001f);
			AudioPlayerController.Find ().PlayAudio (id);

			SendPlayNoteAnalytics ();
		}
	}

	/// <summary>
	/// Sends the keyboard interaction analytics event the first time a note is played.
	/// </summary>
	private void SendPlayNoteAnalytics()
	{
		// Handle analytics event
		if (!s_analyticsHasBeenSent)
		{
			// The flag is set before the checks, so a missing or empty event string stops any
			// retry.
			s_analyticsHasBeenSent = true;

			// Do analytics.
			if (AnalyticsReporter.ANALYTICS_EVENT_STRINGS != null && AnalyticsReporter.ANALYTICS_EVENT_STRINGS.ContainsKey (AnalyticsEventTypeEnum.KEYBOARD_INTERACTION)) {
				string analyticsKeyboardInteraction = AnalyticsReporter.ANALYTICS_EVENT_STRINGS [AnalyticsEventTypeEnum.KEYBOARD_INTERACTION];

				if (string.IsNullOrEmpty (analyticsKeyboardInteraction)) {
					Debug.LogError ("KEYBOARD_INTERACTION event type has empty action name.");
					return;
				} else {
					Dictionary<string, string> eventDetails = new Dictionary<string, string> ();
					eventDetails.Add ("actionName", analyticsKeyboardInteraction);

					AnalyticsReporter.instance.TrackEvent (JsonConvert.SerializeObject (eventDetails));
				}
			} else {
				Debug.LogError ("Could not find KEYBOARD_INTERACTION in event strings on AnalyticsReporter.");
			}
		}
	}

	/// <summary>
	/// An overload that takes a clip and plays it on the local AudioSource.
	/// </summary>
	private void PlayNote(AudioClip audioClip)
	{
		AudioPlayer.Instance.Stop ();
		m_audioSource.PlayOneShot(audioClip);
		m_audioSource.panLevel = 0;
	}


	/// <summary>
	/// Makes all of the buttons in the view subscribed to in editor call the KeyButtonPressed method.
	/// </summary>
	private void SubcribeButons()
	{
		UIKeyButton[] keyButtonArray = transform.GetComponentsInChildren<UIKeyButton>();

		foreach (UIKeyButton keyButton in keyButtonArray) 
		{
			// Adds a new EventTrigger on each call, so calling this again would stack duplicate
			// triggers.
			EventTrigger trigger = keyButton.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			// PointerDown makes the note sound on press instead of on release.
			entry.callback.AddListener((data) => 
				{
					KeyButtonPressed();
				});

			// Replaces any existing entries, so this handler is the only one on the trigger.
			trigger.delegates = new List<EventTrigger.Entry>();
			trigger.delegates.Add(entry);
		}
	}

	/// <summary>
	/// Initializes the market location and language used for localization.
	/// </summary>
	private void LocalizeTunesLabel()
	{		
		MarketAndLanguage.Initialize(out m_location, out m_language);
	}

	/// <summary>
	/// Small class to pair UIKeyButton script with the Button script.
	/// </summary>
	private class KeyButtonInfo
	{
		public UIKeyButton KeyButton;
		public Button Button;
	}
}
