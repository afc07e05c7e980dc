/*
 * One bundle entry read from a JSON manifest or a saved binary file. key matches local and remote
 * entries, crc detects changes, and url is joined to the CDN root.
 */
using System;

namespace CYDAVIK.Core.Bundles.V1B
{
    [Serializable]
    public class BundleManifest
    {
        public string name { get; set; }
        public string key{ get; set; }
        public string url{ get; set; }
        public bool isRequired{ get; set; }
        public int storagePriority{ get; set; }
        public uint crc{ get; set; }
        public int version{ get; set; }
        
        public PackageType packageType{ get; set; }
        public BundledContentType bundledContentType{ get; set; }
    }
}
