using System;
using BestHTTP;
using UnityEngine;

namespace CYDAVIK.Core.Utils.V2
{
	public class FilesUpdater : BaseUpdater<FilesUpdater>
	{
		/// <summary>
		/// Progress is reported before the save, so a listener may see completion before the last
		/// file exists.
		/// </summary>
		protected override void Download(string url, string pathToSave)
		{
			var response = new Uri(url).DownloadContent();
			
			m_downloadedFiles++;
			
			CheckProgress();
			
			SaveFile(System.IO.Path.GetFileName(response.GetFilename()), pathToSave, response.Data);
			
			// Recursing through the queue keeps every remaining download on the same call stack.
			CheckQueue(s =>
			{
				Download(s, pathToSave);
			});
		}
	}
}
