/*
 * Output command that acts when constructed: a paused state pauses the given sound ID, otherwise
 * it plays it.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Audio;

public class SubpageSongOC : OutputCommand
{
	readonly static private string SubpageMusicName = "audio/abc_song_kar";

	Coroutine m_coroutine = null;
	static AudioSource m_editorMusic = null;

	public SubpageSongOC(string p_soundID, bool p_paused)
	{
			if( p_paused)
            {
				AudioPlayerController.Find().PauseAudio( p_soundID);
			}
			else
            {
				AudioPlayerController.Find().PlayAudio( p_soundID);
			}
	}
	
	/// <summary>
	/// The audio work already happened in the constructor.
	/// </summary>
	protected override float Execute(View view)
	{
		return 0f; // No time is required for this event
	}
}
