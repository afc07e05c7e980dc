using System;
using BestHTTP;
using UnityEngine;

namespace CYDAVIK.Core.Utils.V2
{
	public class FilesUpdater : BaseUpdater<FilesUpdater>
	{
		/// <summary>
		/// Progress is reported after the save, so completion is seen once the last file exists.
		/// </summary>
		protected override void Download(string url, string pathToSave)
		{
			var response = new Uri(url).DownloadContent();
			
			SaveFile(System.IO.Path.GetFileName(response.GetFilename()), pathToSave, response.Data);
			
			m_downloadedFiles++;
			
			CheckProgress();
			
			// Recursing through the queue keeps every remaining download on the same call stack.
			CheckQueue(s =>
			{
				Download(s, pathToSave);
			});
		}
	}
}
