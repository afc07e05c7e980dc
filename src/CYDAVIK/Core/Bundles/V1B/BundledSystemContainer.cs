/*
 * Holds one manifest under the JSON key "manifest". Initialize stores the given manifest and
 * writes the metadata into it, overwriting whatever metadata it held.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Core.Bundles.V1B
{
	[System.Serializable]
	public class BundledSystemContainer
	{
		public BundledSystemContainer()
		{
			
		}
		
		public void Initialize(BundledSystemManifest manifest, BundledSystemMetadata metadata)
		{
			m_manifest = manifest;
			m_manifest.m_metadata = metadata;
		}

		[JsonProperty("manifest")]
		public BundledSystemManifest m_manifest;
	}
}
