/*
 * Singleton downloader for zip archives, plus helpers that keep a hash text file beside a
 * downloaded path. The three-argument Download coroutine waits for the request from Client, counts
 * the archive, then writes each file entry to pathToSave. It waits for each write coroutine before
 * moving on.
 */
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.WebServices;
using System.Collections;
using BestHTTP;
using Ionic.Zip;
using System.IO;
using UnityEngine;

namespace CYDAVIK.Core.Utils.V1
{
	public class ZipUpdater : BaseUpdater<ZipUpdater>
	{
		private ZipUpdater() { }
		
		private string CombineHashFilename(string fileName)
		{
			return fileName + "_hashInfo.txt";
		}

		private string Path_Combine(string p1, string p2)
		{
			// No separator is added; only doubled slashes collapse. "cache/" + "/a.zip" gives
			// "cache/a.zip", but "cache" + "a.zip" gives "cachea.zip".
			var result = p1 + p2;
			result = result.Replace("//", "/");
			return result;
		}
		
		public string GetHashFromFile(string path, string targetDirectory)
		{
			var trueFile = Path_Combine(targetDirectory, path);
			
			// The hash lives beside the file, e.g. "cache/a.zip_hashInfo.txt".
			var hashFileName = CombineHashFilename(trueFile);

			return FileSystem.instance.GetFileContent(hashFileName);
		}
		
		public bool IsHashFileExist(string path, string targetDirectory)
		{
			var trueFile = Path_Combine(targetDirectory,path);
			
			var hashFileName = CombineHashFilename(trueFile);

			return FileSystem.instance.IsFileExist(hashFileName);
		}

		public void SaveHashFile(string name, string path, string targetDirectory, string hash)
		{
			var trueFile = Path_Combine(targetDirectory, path);
			var hashFileName = CombineHashFilename(trueFile);

			FileSystem.instance.SaveFile(hashFileName , hash, false);
		}

		public override IEnumerator Download(string url, string pathToSave)
		{
			// The method has no yield, so the exception is thrown on the call itself, not when the
			// coroutine first runs.
			throw new System.NotSupportedException("Download(string, string) is deprecated. Use Download(string, string, float).");
		}
		
		public IEnumerator Download(string url, string pathToSave, float fileSize)
		{
			var request = Client.instance.SendHTTPRequest(url);
			
			while (request.State != HTTPRequestStates.Finished)
			{
				// A timed-out or failed request ends the coroutine without counting a file.
				if(request.State == HTTPRequestStates.TimedOut || request.State == HTTPRequestStates.Error)
				{
					yield break;
				}
				
				yield return null;
			}
			
			if(!request.Response.IsSuccess)
			{
				Debug.LogError(url + ": " + request.Response.StatusCode);
				
				yield break;
			}

			// The archive counts as downloaded before extraction begins.
			m_downloadedFiles++;
			
			using (var stream = new MemoryStream(request.Response.Data))
			{
				request.Dispose();

				using (var zip = ZipFile.Read(stream))
				{
					foreach (var item in zip)
					{
						if (!item.IsDirectory)
						{
							using (MemoryStream outputStream = new MemoryStream())
							{
								// Entries are extracted in memory and saved by bare file name.
								// Folders inside the archive are flattened, and same-named files
								// overwrite each other.
								zip[item.FileName].Extract(outputStream);
								
								yield return StartCoroutine(SaveFileAsync(Path.GetFileName(item.FileName), pathToSave, outputStream.ToArray()));
							}
						}
					}
				}
			}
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
			// Example with directory "/data": entry "a/b.png" resolves to "/data/a/b.png" and
			// passes, and "../x" resolves to "/x" and is rejected. An entry resolving to "/data"
			// itself passes through the equality test.
			var basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
			var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
			var baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;

			return fullPath.StartsWith(baseWithSeparator, StringComparison.Ordinal)
				|| string.Equals(fullPath.TrimEnd(Path.DirectorySeparatorChar), basePath.TrimEnd(Path.DirectorySeparatorChar), StringComparison.Ordinal);
		}
	}
}
