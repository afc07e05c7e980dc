/*
 * Carries a sound id and clip to listeners; Execute does no work, and KeyboardView's handler plays
 * the note by its sound id.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

public class PlayNoteOC : OutputCommand
{
	private string m_soundId;
	private AudioClip m_audioClip;

	public PlayNoteOC(string soundId, AudioClip audioClip)
	{
		m_soundId = soundId;
		m_audioClip = audioClip;
	}


	public string SoundId {
		get { return m_soundId; }
	}

	public AudioClip AudioClip {
		get { return m_audioClip; }
	}

	protected override float Execute (View view)
	{
		return 0.0f;
	}
}
