/*
 * Drives a 0-to-1 progress slider from three synapse commands. StartDownloadAllAssets activates
 * the object and resets the bar to zero. ChangeAllAssetsDownloadingProgress sets it from the
 * current asset stage and that stage's part. FinishDownloadAllAssets fills it. TypeToText returns
 * the same message for every asset type.
 */
using System;
using CYDAVIK.Core.Synapse.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia
{
    public class UpdaterView : MonoBehaviour,
        ISynapseListener<ChangeAllAssetsDownloadingProgress>, ISynapseListener<FinishDownloadAllAssets>,
        ISynapseListener<StartDownloadAllAssets>
    {
        [SerializeField]
        private Slider m_slider;
        [SerializeField]
        private TextMeshProUGUI m_progressText;

        #region SynapseListeners

        public void HandleSC(ChangeAllAssetsDownloadingProgress command)
        {
            m_slider.minValue = 0;
            m_slider.maxValue = 1;

            // Each stage is one third of the bar: the stage's integer value over 3, plus the part
            // over 3. Example: stage value 1 and part 0.5 give 1/3 + 0.5/3 = 0.5. With stage
            // values 0 to 2 and parts from 0 to 1, the result stays within 0 to 1.
            var progress = ((int)command.whatAssetTypeLoadedNow / (float)3) + command.whatPartIsLoadedOfThisFileType/3f;

            if (progress == 0)
            {
                m_slider.value = 0;
                return;
            }

            m_slider.value = progress;
        }

        public void HandleSC(FinishDownloadAllAssets command)
        {
            // Max is 1 once Start or Change has set the range, so this fills the bar.
            m_slider.value = m_slider.maxValue;
        }

        public void HandleSC(StartDownloadAllAssets command)
        {
            // Activating here makes the updater visible when a download begins.
            gameObject.SetActive(true);

            m_slider.minValue = 0;
            m_slider.maxValue = 1;

            m_slider.value = 0;
        }

        #endregion

        private String TypeToText(DownloadedAssetType downloadedAssetType)
        {
            switch (downloadedAssetType)
            {
                case (DownloadedAssetType.MANIFEST_ZIP):
                    return "Preparing your customized experience";
                case (DownloadedAssetType.BUNDLES):
                    return "Preparing your customized experience";
                case (DownloadedAssetType.PERSISTENT_CONTAINER):
                    return "Preparing your customized experience";
                default:
                    return "Preparing your customized experience";
            }
        }
    }
}
