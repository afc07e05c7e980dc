using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single piano key that holds its note, swaps its background sprite to show highlighting, and
/// shows or hides its name label.
/// </summary>
public class UIKeyButton : MonoBehaviour {

	// the note that it plays
	public string m_note;

	//background sprite for pressed
	public Sprite m_pressedSprite;

	//background sprite for normal
	public Sprite m_normalSprite;

	//the note text
	[SerializeField]
	private GameObject m_name;

	public void ShowName()
	{
		if(m_name != null)
			m_name.gameObject.SetActive(true);
	}

	public void HideName() {
		if (m_name != null)
			m_name.gameObject.SetActive(false);
	}
		
	//send the command to highlight the key by changing the button sprite
	public void HighlightKey() {
		// Uses the first Image found on this object or its children, so the background Image has
		// to come first in the hierarchy.
		Image image = this.GetComponentInChildren<Image> ();
		image.sprite = m_pressedSprite;
	}

	//send the command to clear the key highlight by using the normal sprite
	public void ClearKeyHighlight()
	{
		Image image = this.GetComponentInChildren<Image> ();
		image.sprite = m_normalSprite;
	}
}
