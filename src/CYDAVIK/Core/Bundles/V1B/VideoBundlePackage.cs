/*
 * A concrete BundlePackage component type that adds no fields or methods.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;
using Newtonsoft.Json;

namespace CYDAVIK.Core.Bundles.V1B
{
	public class VideoBundlePackage : BundlePackage
	{
		public VideoBundlePackage()
		{
		}
		
	}
}
