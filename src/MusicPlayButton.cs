/*
 * Shows a song's name on its label and keeps the song info, which SongButtonsView reads from the
 * selected button when it is pressed.
 */
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using UnityEngine;
using UnityEngine.UI;

public class MusicPlayButton : MonoBehaviour {

	[SerializeField]
	private Text m_text = null;

	[SerializeField]
	private Button m_button = null;

	private JsonSongInfo m_musicEntry = null;

	public JsonSongInfo MusicEntry
	{
		get{ return m_musicEntry; }
	}

	public void LoadMusicEntry(JsonSongInfo musicEntry)
	{
		this.m_text.text = musicEntry.name;
		m_musicEntry = musicEntry;
	}

}
