/*
 * Describes one package to download: its name, which is also the asset loaded from the bundle, its
 * URL, cache version and crc, and its type. Defaults make a package required, permanent and mixed.
 */
using System;
namespace CYDAVIK.Core.Bundles.V1B
{
    [Serializable]
    public class BundlePackageMetadata
    {
        public string m_packageName;
        public string m_url;
        public bool m_isRequired;
        public bool m_loadAsync;
        public int m_priority;
        public int m_version;
        public uint m_crc;
        public PackageType m_packageType;
        public BundledContentType m_bundleType;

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
