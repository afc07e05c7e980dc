/*
 * Draws a bottom-centre "A/B" button, a twelfth of the screen tall, that loads the ABSwitcher
 * scene.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;


public class ABButton : MonoBehaviour {
	void OnGUI() {	
		int buttonHeight = Screen.height / 12;
		if (GUI.Button(new Rect(Screen.width / 2-buttonHeight, Screen.height - buttonHeight, buttonHeight*2, buttonHeight), "A/B"))
		{

			Application.LoadLevel("ABSwitcher");
		}
	}
}
