/*
 * Component holding a public on/off flag for the labels button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowLabelsButton : MonoBehaviour {

  public bool m_on;
}
