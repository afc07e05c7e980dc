/*
 * Wraps a Button and its caption Text so callers can set the label and reach the click event
 * through one component; Awake fills in any missing references, and SetText works only once both
 * are found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	public class TextButton : MonoBehaviour
	{
		[SerializeField]
		private Button m_baseButton;
		[SerializeField]
		private Text m_text;
		private bool m_initialized;

		public Button.ButtonClickedEvent onClick{
			get{
				return m_baseButton.onClick;
			}set{
				m_baseButton.onClick = value;
			}
		}

		private void Awake(){
			if (m_baseButton == null) {
				m_baseButton = GetComponent<Button> ();
			}

			// With no Text on this object or its children, a warning is logged and m_initialized
			// stays false, so later SetText calls do nothing.
			if (m_text == null) {
				m_text = gameObject.GetComponentInChildren<Text> ();
				if (m_text == null) {
					Debug.LogWarning ( "ERROR: No UnityEngine.UI.Text component found as a child of this button!" );
					return;
				}
			}
			m_initialized = true;
		}

		public void SetText( string text ){
			if (!m_initialized)
				return;
			
			m_text.text = text;
		}
	}
}
