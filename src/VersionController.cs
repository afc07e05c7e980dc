/*
 * Writes VERSION_NUMBER, which concatenates to v0.0.3, into the assigned Text on Start.
 */
using CYDAVIK.Core.V1.Gate;
using UnityEngine;
using UnityEngine.UI;

public class VersionController : MonoBehaviour
{
	public const string VERSION_NUMBER = "v" + "0" + "." + "0" + "." + "3";
	public Text m_version;
	
	void Start ()
	{
		m_version.text = VERSION_NUMBER;
	}
}
