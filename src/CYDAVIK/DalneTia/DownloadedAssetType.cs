/*
 * Kinds of downloaded asset; _count equals the number of kinds, three.
 */
namespace CYDAVIK.DalneTia
{
    public enum DownloadedAssetType
    {
        MANIFEST_ZIP = 0,
        BUNDLES 	 = 1,
        PERSISTENT_CONTAINER = 2,
        _count
    }
}
