/*
 * Fills a grid of song buttons from a list of song infos, cloning buttons when songs outnumber
 * them and hiding the spares; SongButtonsView is initialized only once every button is in place.
 */
using CYDAVIK.Core.V1.Settings;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class MusicButtonManager : MonoBehaviour {

	[SerializeField]
	private GameObject m_contentParent;

	List<MusicPlayButton> m_musicButtons;

	public void Initialize(List<JsonSongInfo> songInfoList)
	{

	
			// Includes inactive children; at least one MusicPlayButton must exist, since button 0
			// is the first slot and the first clone source.
			m_musicButtons = new List<MusicPlayButton> (m_contentParent.GetComponentsInChildren<MusicPlayButton> (true));

			m_musicButtons [0].gameObject.SetActive (true);

			GridLayoutGroup gridLayoutGroup = m_contentParent.gameObject.GetComponent<GridLayoutGroup> ();

			if (gridLayoutGroup != null) {
				if (QualityManager.GetDeviceType () == HandheldType.PHONE) {
					gridLayoutGroup.constraintCount = 3;
					gridLayoutGroup.spacing = new Vector2 (80f, 10f);
				} else if (QualityManager.GetDeviceType () == HandheldType.TABLET) {
					gridLayoutGroup.constraintCount = 4;
					gridLayoutGroup.spacing = new Vector2 (30f, 10f);
				}
				else
				{
					gridLayoutGroup.constraintCount = 4;
				}
			}

			int index2 = 0;

			foreach (JsonSongInfo jsonSongInfo  in songInfoList)
			{
			
				// Grows by one: with 2 buttons and 5 songs, each of songs 3 to 5 clones the button
				// added just before it.
				if (index2 == m_musicButtons.Count)
				{
					MusicPlayButton tempMusicButton = ((MusicPlayButton)Instantiate (m_musicButtons[index2-1]));

					tempMusicButton.gameObject.name = "SongButton";

					tempMusicButton.transform.SetParent (m_contentParent.transform);

					tempMusicButton.transform.localPosition = Vector3.zero;

					tempMusicButton.transform.localScale = Vector3.one;

					m_musicButtons.Add( tempMusicButton.GetComponent<MusicPlayButton>());
				}

				m_musicButtons [index2].gameObject.SetActive (true);
				m_musicButtons [index2].LoadMusicEntry (jsonSongInfo);
				index2++;

			}

			// With 6 buttons and 4 songs, buttons 4 and 5 are hidden; an empty list hides every
			// button.
			for (int index = index2; index < m_musicButtons.Count; ++index) {
				m_musicButtons [index].gameObject.SetActive (false);
			}

		GetComponent<SongButtonsView> ().Initialize ();


	}
}
