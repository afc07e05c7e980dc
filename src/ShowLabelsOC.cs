/*
 * Carries the on/off flag that KeyLabelsView's handler uses to show or hide note names.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

public class ShowLabelsOC : OutputCommand
{
	private bool m_on;

	public ShowLabelsOC(bool on) : base()
	{
		m_on = on;
	}


	public bool On {
		get { return m_on; }
	}

	protected override float Execute (View view)
	{
		return 0.0f;
	}
}
