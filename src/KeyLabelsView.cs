using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.State.V1;
using CYDAVIK.SubjectPagesKeyboard.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using Core.Localization.LinguaFranca.Runtime.Core.Localization.LinguaFranca.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Utils;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Events;

/// <summary>
/// Reacts to the show and hide names buttons by sending a ShowLabelsIC, and logs an analytics click
/// when the names change.
/// </summary>
public class KeyLabelsView : BindedObject, IAnalyticsItem, IMonoListener<ShowLabelsOC>
{

	//register for commands
	public void Start()
	{
		SubcribeButons(null,null,true); //only subscribe to buttons here
		// The off state is shown at start. That lets the first ToogleNotes(true) pass its
		// activeSelf check.
		this.GetComponent<UIToogleNotes>().m_notesOnObject.SetActive(false);
	}

	/// <summary>
	/// Handles the ShowLabelsOC output command. Shows or hides the note names.
	/// </summary>
	/// <param name="command">ShowLabelsOC command to handle.</param>
	public float HandleOC(ShowLabelsOC command)
	{		

		// Analytics are tracked before the display changes, and only when a gate key is set.
		HandleAnalytics(command);
		ShowLabels (command.On);
		return 0;
	}

	/// <summary>
	/// Handles all button presses in the key view.
	/// </summary>
	[BindedHandlerForButton("Button")]
	public void ShowHideLabelsPressed()
	{		
		// Reads the on flag from whichever object is currently selected, so the pressed button has
		// to carry ShowLabelsButton.
		bool isOn = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<ShowLabelsButton>().m_on;
		Facade.instance.Run(new ShowLabelsIC(isOn));
	}

	/// <summary>
	/// Toggles the note names on the keyboard.
	/// </summary>
	/// <param name="on">Whether the note names are shown.</param>
	private void ShowLabels(bool on)
	{
		this.GetComponent<UIToogleNotes> ().ToogleNotes (on);

	}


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

	private void HandleAnalytics(ShowLabelsOC command)
	{
		if (!string.IsNullOrEmpty (Keyboard.CURRENT_GATE_KEY)) {

			string state = string.Empty;

			if (command.On)
				state = "on";
			else
				state = "off";

			// Gate key substrings decide which subject hub label is used. "zhs" is checked first,
			// so a key that contains both goes to music.
			if (Keyboard.CURRENT_GATE_KEY.Contains ("zhs")) {
				analyticsId = "native subject hub:native music:keyboard:name of notes " + state;
			} else if (Keyboard.CURRENT_GATE_KEY.Contains ("-fi-")) {
				analyticsId = "native subject hub:native first grade art and music:keyboard:name of notes " + state;
			} else {
				analyticsId = "native subject hub:native music and songs:keyboard:name of notes " + state;
			}
				

			TrackAnalyticsEvent();
		}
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
