/*
 * Commands marking a bulk asset download: start, progress updates, and finish. Only the progress
 * command carries data, namely which asset type is loading and the fraction done for that type.
 * The parameterless constructor lets it be created empty and filled through its setters.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia
{
    public class StartDownloadAllAssets : SynapseCommand
    {
    };

    public class ChangeAllAssetsDownloadingProgress : SynapseCommand
    {
        public ChangeAllAssetsDownloadingProgress()
        {
        }

        public ChangeAllAssetsDownloadingProgress(DownloadedAssetType whatAssetTypeLoadedNow, float whatPartIsLoadedOfThisFileType)
        {
            this.whatAssetTypeLoadedNow = whatAssetTypeLoadedNow;
            this.whatPartIsLoadedOfThisFileType = whatPartIsLoadedOfThisFileType;
        }

        public float whatPartIsLoadedOfThisFileType { get; set; }
        public DownloadedAssetType whatAssetTypeLoadedNow { get; set; }
    };

    public class FinishDownloadAllAssets : SynapseCommand
    {
    };
}
