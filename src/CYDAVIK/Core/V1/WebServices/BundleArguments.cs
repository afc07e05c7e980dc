/*
 * Serializable arguments for a bundle request. Both constructors fill the platform from
 * PlatformInfo, and the two-argument one turns a null or empty variant into "NoVariant".
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Core.V1.WebServices
{
	[Serializable]
	public class BundleArguments
	{
		[SerializeField][JsonProperty("bundle_key")]
		string m_bundleKey;

		[SerializeField][JsonProperty("variant")]
		string m_variant;

		/// <summary>
		/// Unlike the two fields above, this one has no SerializeField, so Unity does not save it,
		/// while JsonProperty still includes it in JSON.
		/// </summary>
		[JsonProperty("platform")]
		string m_platform;

		public BundleArguments(string bundleKey, string variant)
		{
			m_bundleKey = bundleKey;
			m_variant = (string.IsNullOrEmpty(variant)) ? "NoVariant": variant;
			m_platform = CYDAVIK.Core.Platforms.V1.PlatformInfo.GetPlatformAsString();
		}

		public BundleArguments()
		{
			m_platform = CYDAVIK.Core.Platforms.V1.PlatformInfo.GetPlatformAsString();
		}


		
	}
}
