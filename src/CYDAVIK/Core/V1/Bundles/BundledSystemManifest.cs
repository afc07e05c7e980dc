/*
 * Lists the package metadata of one bundled system and may carry system metadata of its own. One
 * LoadAllBundles overload uses that metadata, or defaults when it is null; the list starts empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Bundles
{
    [Serializable]
    public class BundledSystemManifest
    {
        [JsonProperty("packages")]
        public List<BundlePackageMetadata> m_packages;

        [JsonProperty("metadata")]
        public BundledSystemMetadata m_metadata;

        public BundledSystemManifest()
        {
            m_packages = new List<BundlePackageMetadata>();
        }
    }
}
