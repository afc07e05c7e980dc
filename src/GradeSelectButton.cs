/*
 * Wraps a UI Button and reports its grade key and prefix through gradeSelected when it is clicked.
 * Initialize must run before Start, because Start hooks the click only if Initialize has already
 * found the Button. Clicks with no subscriber are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GradeSelectButton : MonoBehaviour {

	#region Variables

	private string m_arguments;
	private Button m_button;
	private string m_gradeKey;
	private string m_gradePrefix;

	public Action<string, string> gradeSelected;

	#endregion Variables

	#region Properties

	public string arguments {
		get { return m_arguments; }
	}

	#endregion Prepperties

	#region Monobehaviour Functions

	void Start () {
	
		if (m_button != null) {

			m_button.onClick.AddListener (OnClick);
		}
	}

	#endregion

	#region Methods

	private void OnClick() {

		if (gradeSelected != null) {
			gradeSelected (m_gradeKey, m_gradePrefix);
		}
	}

	public void Initialize (string gradeKey, string gradePrefix) {

		m_button = GetComponent<Button> ();
		m_gradeKey = gradeKey;
		m_gradePrefix = gradePrefix;
	}

	#endregion Methods
}
