/*
 * A batch downloader: Download takes URLs and a save path, then reports progress counts and
 * completion through the callback properties.
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.Utils.V1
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
