/*
 * Attribute with no members; it only marks the code it is applied to.
 */
using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class cs2php : Attribute
	{
		public cs2php()
		{
		}
	}
}
