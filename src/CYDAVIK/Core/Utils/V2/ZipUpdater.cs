/*
 * Singleton downloader that fetches each zip archive with a blocking call, counts and reports it,
 * then unpacks its entries into pathToSave keeping their folder paths. It then starts the next
 * queued URL. Entries whose resolved path falls outside pathToSave are skipped.
 */
using System;
using BestHTTP;
using Ionic.Zip;
using System.IO;

namespace CYDAVIK.Core.Utils.V2
{
	public class ZipUpdater : BaseUpdater<ZipUpdater>
	{
		private ZipUpdater() { }
		
		protected override void Download(string url, string pathToSave)
		{
			var response = new Uri(url).DownloadContent();
			
			// Progress and completion are reported before the archive is unpacked.
			m_downloadedFiles++;
			
			CheckProgress();
			
			using (var stream = new MemoryStream(response.Data))
			{
				using (var zipFile = ZipFile.Read(stream))
				{
					SaveArchieveEntries(zipFile, pathToSave);
				}
			}
			
			CheckQueue(s =>
			{
				Download(s, pathToSave);
			});
		}
		
		private void SaveArchieveEntries(ZipFile zipFile, string pathToSave)
		{
			foreach (ZipEntry item in zipFile)
			{
				if (!IsInsideDirectory(pathToSave, item.FileName))
				{
					continue;
				}

				if (item.IsDirectory)
				{
					System.IO.Directory.CreateDirectory(System.IO.Path.Combine(pathToSave, item.FileName));
				}
				else
				{
					using (MemoryStream outputStream = new MemoryStream())
					{
						zipFile[item.FileName].Extract(outputStream);
						
						SaveFile(item.FileName, pathToSave, outputStream.ToArray());
					}
				}
			}
		}

		private static bool IsInsideDirectory(string directory, string entryName)
		{
			// Example with directory "/data": "a/b.png" resolves to "/data/a/b.png" and passes,
			// and "../x" resolves to "/x" and is skipped. An entry resolving to "/data" itself
			// passes the equality test.
			var basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
			var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
			var baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;

			return fullPath.StartsWith(baseWithSeparator, StringComparison.Ordinal)
				|| string.Equals(fullPath.TrimEnd(Path.DirectorySeparatorChar), basePath.TrimEnd(Path.DirectorySeparatorChar), StringComparison.Ordinal);
		}
	}
}
