/*
 * Settings for a whole bundled system, read from JSON under snake_case names. m_isRequired must be
 * true, together with a package's own flag, for that package's failure to count as fatal.
 */
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Core.V1.Bundles
{
    [Serializable]
    public class BundledSystemMetadata
    {
        [JsonProperty("platform")]
        public Platform m_platform;

        [JsonProperty("site_area")]
        public uint m_siteArea;

        [JsonProperty("is_required")]
        public bool m_isRequired;

        [JsonProperty("storage_priority")]
        public int m_storagePriority;

    }
}
