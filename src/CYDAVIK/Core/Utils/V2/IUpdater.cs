/*
 * Batch file downloader contract: Download saves the given URLs under a path and reports progress
 * and completion through callbacks.
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.Utils.V2
{
    public interface IUpdater
    {
        System.Action onDownloadComplete { get; set; }
        System.Action<int, int> onDownloadProgress { get; set; }
        int totalFiles { get; }
        int downloadedFiles { get; }
        int queueSize { get; set; }
        void Download (List<string> urls, string pathToSave);
    }
}
