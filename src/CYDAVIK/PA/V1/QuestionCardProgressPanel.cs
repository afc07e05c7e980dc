/*
 * Empty BindedObject subclass; all its behaviour comes from the base class.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Forms;

namespace CYDAVIK.PA.V1
{
	public class QuestionCardProgressPanel : BindedObject
	{

	}
}
