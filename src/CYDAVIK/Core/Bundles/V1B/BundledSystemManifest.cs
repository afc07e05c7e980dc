/*
 * A serializable list of package metadata plus system metadata, written under the JSON keys
 * "packages" and "metadata". The constructor starts with an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Core.Bundles.V1B
{
	[System.Serializable]
	public class BundledSystemManifest
	{
		public BundledSystemManifest()
		{
			m_packages = new List<BundlePackageMetadata>();
		}

		[JsonProperty("packages")]
		public List<BundlePackageMetadata> m_packages;

		[JsonProperty("metadata")]
		public BundledSystemMetadata m_metadata;

	}
}
