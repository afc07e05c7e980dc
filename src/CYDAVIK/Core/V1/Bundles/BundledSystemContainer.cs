/*
 * JSON root that BundleUtility reads: a manifest under "manifest" and system metadata under
 * "metadata", which become the two parts of a BundledSystem.
 */
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Core.V1.Bundles
{
    [Serializable]
    public class BundledSystemContainer
    {
        [JsonProperty("manifest")]
        public BundledSystemManifest m_manifest;

        [JsonProperty("metadata")]
        public BundledSystemMetadata m_metadata;

        public void Initialize(BundledSystemManifest manifest, BundledSystemMetadata metadata)
        {
            m_manifest = manifest;
            m_metadata = metadata;
        }
    }
}
