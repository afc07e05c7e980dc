/*
 * Switches between the notes-on and notes-off objects and tells KeyboardManager to show or hide
 * all key names.
 */
using UnityEngine;

public class UIToogleNotes : MonoBehaviour {

	public GameObject m_notesOnObject;
	public GameObject m_notesOffObject;

	public KeyboardManager m_keyboardManager;

	public void ToogleNotes(bool state)
	{
		// Acts only when the target object is inactive, so repeating the current state does
		// nothing.
		if (state == true && m_notesOnObject.activeSelf == false) 
		{
			m_notesOnObject.SetActive (true);
			m_notesOffObject.SetActive (false);

			m_keyboardManager.ShowHideAllNames (true);
			
		}
		else if(state == false && m_notesOffObject.activeSelf == false)
		{
			m_notesOffObject.SetActive (true);
			m_notesOnObject.SetActive (false);
			m_keyboardManager.ShowHideAllNames (false);
		}
	}

}
