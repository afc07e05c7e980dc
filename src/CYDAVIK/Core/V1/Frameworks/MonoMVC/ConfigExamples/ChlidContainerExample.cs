/*
 * Container of ChlidElementExample items that adds nothing beyond its SerializableContainer base.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
	public class ChlidContainerExample : SerializableContainer<ChlidElementExample>
	{

		public ChlidContainerExample() : base()
		{

		}
	}
}
