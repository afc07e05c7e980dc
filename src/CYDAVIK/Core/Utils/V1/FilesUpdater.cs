using System;
using System.Collections;
using BestHTTP;
using UnityEngine;

namespace CYDAVIK.Core.Utils.V1
{
	public class FilesUpdater : BaseUpdater<FilesUpdater>
	{
		/// <summary>
		/// The first yield delays all work until the enumerator is advanced a second time.
		/// </summary>
		public override IEnumerator Download(string url, string pathToSave)
		{
			yield return null;
			
			// Blocks the calling thread until the response has a non-empty body.
			var response = new Uri(url).DownloadContent();
			
			// The count goes up only after the file is saved, so the completion callback fires
			// once the last file is on disk.
			SaveFile(System.IO.Path.GetFileName(response.GetFilename()), pathToSave, response.Data);
			
			m_downloadedFiles++;
			
			CheckProgress();
			
			CheckQueue(s =>
			{
				var next = Download(s, pathToSave);
				while (next.MoveNext()) { }
			});
		}
	}
}
