/*
 * Carries a song info to listeners; Execute does no work, and SongButtonsView's handler queues the
 * song through the audio core.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class PlayTuneOC : OutputCommand
{
	private JsonSongInfo m_musicEntry;

	public PlayTuneOC(JsonSongInfo musicEntry) : base()
	{
		m_musicEntry = musicEntry;
	}


	public JsonSongInfo MusicEntry {
		get { return m_musicEntry; }
	}

	protected override float Execute (View view)
	{
		return 0.0f;
	}
}
