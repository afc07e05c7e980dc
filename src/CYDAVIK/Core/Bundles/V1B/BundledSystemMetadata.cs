/*
 * System settings for platform, site area, required flag and storage priority. Each field uses the
 * same snake_case key in both its JSON and its PHP attribute.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Core.Bundles.V1B
{
    [System.Serializable]
	public class BundledSystemMetadata
	{
		[PhpProperty("platform")]
		[JsonProperty("platform")]
		public Platform m_platform;

		[JsonProperty("site_area")]
		[PhpProperty("site_area")]
		public uint m_siteArea;

		[PhpProperty("is_required")]
		[JsonProperty("is_required")]
		public bool m_isRequired;

		[PhpProperty("storage_priority")]
		[JsonProperty("storage_priority")]
		public int m_storagePriority;
	}
}
