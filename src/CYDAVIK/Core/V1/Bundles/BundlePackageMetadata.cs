/*
 * Describes one package in a manifest: where to fetch it, how to cache it, and which BundlePackage
 * subtype its bundle holds. The JSON names match the field names.
 */
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Core.V1.Bundles
{
    [Serializable]
    public class BundlePackageMetadata
    {
        [JsonProperty("m_packageName")]
        public string m_packageName;

        [JsonProperty("m_url")]
        public string m_url;

        [JsonProperty("m_isRequired")]
        public bool m_isRequired;

        [JsonProperty("m_loadAsync")]
        public bool m_loadAsync;

        [JsonProperty("m_priority")]
        public int m_priority;

        [JsonProperty("m_version")]
        public int m_version;

        [JsonProperty("m_crc")]
        public uint m_crc;

        [JsonProperty("m_packageType")]
        public PackageType m_packageType;

        [JsonProperty("m_bundleType")]
        public BundledContentType m_bundleType;


        /// <summary>
        /// By default a package is required, permanent (cached) and MIXED, with an empty name and
        /// URL.
        /// </summary>
        public BundlePackageMetadata()
        {
            m_packageName = string.Empty;
            m_url = string.Empty;
            m_isRequired = true;
            m_loadAsync = true;
            m_priority = 0;
            m_version = 0;
            m_crc = 0;
            m_packageType = PackageType.PERMANENT;
            m_bundleType = BundledContentType.MIXED;
        }
    }
}
