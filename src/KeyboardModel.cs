/*
 * Holds the note sound maps in the model; KeyboardView looks up SoundNotes with keys like
 * "Note_c4", built from a key whose note is "C4".
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

public class KeyboardModel : Model
{
	private Dictionary<string, NoteAudio> m_soundNotes;
	private Dictionary<string, AudioClip> m_soundNotesEditor;

	public Dictionary<string, NoteAudio> SoundNotes {
		get { return m_soundNotes; }
		set { m_soundNotes = value; }
	}

	public Dictionary<string, AudioClip> SoundNotesEditor {
		get { return m_soundNotesEditor; }
		set { m_soundNotesEditor = value; }
	}

}
