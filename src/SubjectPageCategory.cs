/*
 * Serializable category record holding a label, an id, API and analytics keys, and the selected
 * and deselected icon strings.
 */
using UnityEngine;

[System.Serializable]
public struct SubjectPageCategory
{
	public string m_label;
	public string m_id;
	public string m_apiKeys;
	public string m_analyticsKeys;
	public string m_selectedIcon;
	public string m_deselectedIcon;
}
