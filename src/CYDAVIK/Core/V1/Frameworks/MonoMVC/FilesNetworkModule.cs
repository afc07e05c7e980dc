using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class FilesNetworkModule : NetworkModule
	{
		public FilesNetworkModule instance;

		// 1) Send Request for getting our network files (answer  = nothing)
		// 2) Send Reqursive Requests for each files existing in local FileInfoContainer.json

		/// <summary> This method first load binary version of file and after save it to file </summary>
		/// <param name="docList">folers name where file locate on servers containse with host path</param>
		/// <param name="externalCallback">call when binary loded succesfully</param>
		/// <param name="externalCallbackFail">call when loading fail</param>
		public static void UpdateOneByteFileFromServer(string modelName, string subFolderName, string documentName, string fileName, Action<byte[]> externalCallback, Action<string> externalCallbackFail)
		{
			// The same combined path that is saved later is checked before any request is sent, so
			// a rejected path never reaches the network or the disk.
			if (!IsInsideBaseFolder(Path.Combine(Path.Combine(Path.Combine(modelName, subFolderName), documentName), fileName)))
			{
				string message = "File path points outside of the streaming assets folder: " + fileName;
				Debug.LogError(message);
				if (externalCallbackFail != null)
				{
					externalCallbackFail(message);
				}
				return;
			}

			string urlOnNetwork = "/" + modelName + "/" + subFolderName + "/" + documentName + "/" + fileName;

			// The inner lambda saves the bytes to streaming assets. Whether it runs before or
			// after externalCallback depends on SendBytesgRequest.
			NetworkModule.SendBytesgRequest(urlOnNetwork, externalCallback, externalCallbackFail, ((loadedBytes) =>
		 {
			 // Append the name to your path.
			 string nameAndSubpaths = Path.Combine(Path.Combine(Path.Combine(modelName, subFolderName), documentName), fileName);
			 FileSystem.instance.SaveBytesToFile(DocumentFolderType.STREAMING_ASSETS, nameAndSubpaths, loadedBytes);
		 }));
		}

		#region Steaming Assets pattern
		/// <summary> This method first load text version of file and after save it to file </summary>
		/// <param name="docList">folers name where file locate on servers containse with host path</param>
		/// <param name="externalCallback">call when text loded succesfully</param>
		/// <param name="externalCallbackFail">call when loading fail</param>
		public static void UpdateOneConfigFileFromServer(string modelName, string subFolderName, string documentName, string fileName, Action<string> externalCallback, Action<string> externalCallbackFail)
		{
			if (!IsInsideBaseFolder(Path.Combine(Path.Combine(Path.Combine(modelName, subFolderName), documentName), fileName)))
			{
				string message = "File path points outside of the streaming assets folder: " + fileName;
				Debug.LogError(message);
				if (externalCallbackFail != null)
				{
					externalCallbackFail(message);
				}
				return;
			}

			string urlOnNetwork = "/" + modelName + "/" + subFolderName + "/" + documentName + "/" + fileName;

			NetworkModule.SendConfigRequest(urlOnNetwork, externalCallback, externalCallbackFail, ((loadedText) =>
			 {
				 // Append the name to your path.
				 string nameAndSubpaths = Path.Combine(Path.Combine(Path.Combine(modelName, subFolderName), documentName), fileName);
				 FileSystem.instance.SaveFile(DocumentFolderType.STREAMING_ASSETS, nameAndSubpaths, loadedText);
			 }));
		}
		/// <summary> This method update filelist and each file in list </summary>
		/// <param name="progressCallback">call each time when file loaded </param>
		/// <param name="compliteCallback">call after complite downloading all files from list ,or after fail finding fileinfocontainer.json</param>
		/// <param name="failCallback">call when loading fileinfocontainer.json fail</param>
		public static void UpdateAllConfigFiles(Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
		{
			UpdateOneConfigFileFromServer(
				"fileinfocontainer",
				"initialdocs",
				"model",
				"main.json",
				loadedText =>
				{
					string type = string.Empty;
					// This reads back the list from disk, which relies on the save inside
					// UpdateOneConfigFileFromServer having finished before this callback runs.
					FileInfoContainer fileInfoContainer = Loader.instance.LoadObjectInFolder(DocumentFolderType.STREAMING_ASSETS, "fileinfocontainer", "initialdocs", "model", ref type, typeof(FileInfoContainer)) as FileInfoContainer;
					int fileCount = fileInfoContainer.children.Values.Count;
					int fileLoadedOK = 0;
					int fileLoadedFail = 0;

					
					foreach (FileInfo info in fileInfoContainer.children.Values)
					{
						Debug.Log("Send request for file = " + info);
						UpdateOneByteFileFromServer(
							info.modelName,
							info.subFolderName,
							info.documentName,
							info.fileName,
							loadedBytes2 =>
							 {
										// Append the name to your path.
										string nameAndSubpaths = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
										// The bytes are saved here and also by
										// UpdateOneByteFileFromServer's own save handler, so each
										// file is written twice to the same path.
										FileSystem.instance.SaveBytesToFile(DocumentFolderType.STREAMING_ASSETS, nameAndSubpaths, loadedBytes2);

										fileLoadedOK++;
										if (progressCallback != null)
									 {
										 // The first value is files finished so far, whether they
										 // succeeded or failed, and the second is the total. For
										 // example, 2 OK and 1 failed out of 5 gives (3, 5).
										 progressCallback(new Point(fileLoadedOK + fileLoadedFail, fileCount));
									 }
										if (compliteCallback != null && fileLoadedOK + fileLoadedFail == fileCount)
									 {
										 compliteCallback(new Point(fileLoadedFail, fileCount));
									 }
							 },
							loadedText3 =>
							 {
								 // Is Not saving - only exclude from packege and save logs
								 fileLoadedFail++;
								 if (progressCallback != null)
								 {
									 progressCallback(new Point(fileLoadedOK + fileLoadedFail, fileCount));
								 }
								 if (compliteCallback != null && fileLoadedOK + fileLoadedFail == fileCount)
								 {
									 compliteCallback(new Point(fileLoadedFail, fileCount));
								 }
							 });
					}

					// Each file's callback reports completion after the last one; an empty list
					// completes here.
					if (compliteCallback != null && fileCount == 0)
					{
						compliteCallback(new Point(fileLoadedFail, fileCount));
					}
				},
				failCallback);
			 
			}

		/// <summary>
		/// The text variant of UpdateAllConfigFiles, with the same counting and completion callback.
		/// </summary>
		public static void UpdateAllTextConfigFiles(Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
		{
			FilesNetworkModule.UpdateOneConfigFileFromServer(
				"fileinfocontainer",
				"initialdocs",
				"model",
				"main.json",
				loadedText =>
				{
                    string type = string.Empty;
                    FileInfoContainer fileInfoContainer = Loader.instance.LoadObjectInFolder(DocumentFolderType.STREAMING_ASSETS, "fileinfocontainer", "initialdocs", "model", ref type, typeof(FileInfoContainer)) as FileInfoContainer;
					int fileCount = fileInfoContainer.children.Values.Count;
					int fileLoadedOK = 0;
					int fileLoadedFail = 0;

					foreach (FileInfo info in fileInfoContainer.children.Values)
					{
						Debug.Log("Send request for file = " + info);

						FilesNetworkModule.UpdateOneConfigFileFromServer(
							info.modelName,
							info.subFolderName,
							info.documentName,
							info.fileName,
							loadedText2 =>
							 {
										// Append the name to your path.
										string nameAndSubpaths = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
								 FileSystem.instance.SaveFile(DocumentFolderType.STREAMING_ASSETS, nameAndSubpaths, loadedText2);

								 fileLoadedOK++;
								 if (progressCallback != null)
								 {
									 progressCallback(new Point(fileLoadedOK + fileLoadedFail, fileCount));
								 }
								 if (compliteCallback != null && fileLoadedOK + fileLoadedFail == fileCount)
								 {
									 compliteCallback(new Point(fileLoadedFail, fileCount));
								 }
							 },
							loadedText3 =>
							 {
								 // Is Not saving - only exclude from packege and save logs
								 fileLoadedFail++;
								 if (progressCallback != null)
								 {
									 progressCallback(new Point(fileLoadedOK + fileLoadedFail, fileCount));
								 }
								 if (compliteCallback != null && fileLoadedOK + fileLoadedFail == fileCount)
								 {
									 compliteCallback(new Point(fileLoadedFail, fileCount));
								 }
							 });
					}

					if (compliteCallback != null && fileCount == 0)
					{
						compliteCallback(new Point(fileLoadedFail, fileCount));
					}
				},
				failCallback);
		}

		/// <summary>
		/// Only files that the local list reports as needing an update are fetched and counted.
		/// With no local list, every remote file is fetched.
		/// </summary>
		public static void UpdateConfigFilesIfHashChanged(FileInfoContainer localFileInfoContainer, FileInfoContainer remoteFileInfoContainer,Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
		{
			int fileLoadedOK = 0;
			int fileLoadedFail = 0;
			int fileCount = remoteFileInfoContainer.children.Values.Count(info => localFileInfoContainer == null || localFileInfoContainer.DoesSameFileNeedToBeUpdated((FileInfo)info));

			foreach (FileInfo info in remoteFileInfoContainer.children.Values)
			{
				if (localFileInfoContainer != null)
				{
					if (!localFileInfoContainer.DoesSameFileNeedToBeUpdated(info))
					{
						continue;
					}
				}

				Debug.Log("Send request for file = " + info);

				FilesNetworkModule.UpdateOneByteFileFromServer(
						info.modelName,
						info.subFolderName,
						info.documentName,
						info.fileName,
						loadedBytes2 =>
						 {
							 // Append the name to your path.
							 string nameAndSubpaths = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
							 FileSystem.instance.SaveBytesToFile(DocumentFolderType.STREAMING_ASSETS, nameAndSubpaths, loadedBytes2);

							 fileLoadedOK++;
							 if (progressCallback != null)
							 {
								 progressCallback(new Point(fileLoadedOK + fileLoadedFail, fileCount));
							 }
							 if (compliteCallback != null && fileLoadedOK + fileLoadedFail == fileCount)
							 {
								 compliteCallback(new Point(fileLoadedFail, fileCount));
							 }
						 },
						loadedText3 =>
						 {
                            // Is Not saving - only exclude from packege and save logs
                            fileLoadedFail++;
                            if (progressCallback != null)
							 {
								 progressCallback(new Point(fileLoadedOK + fileLoadedFail, fileCount));
							 }
                            if (compliteCallback != null && fileLoadedOK + fileLoadedFail == fileCount)
							 {
								 compliteCallback(new Point(fileLoadedFail, fileCount));
							 }
						 });
			}

			if (compliteCallback != null && fileCount == 0)
			{
				compliteCallback(new Point(fileLoadedFail, fileCount));
			}
		}
		#endregion

		/// <summary>
		/// Rejects rooted paths and any ".." that climbs above the base, counting depth per
		/// segment. "a/../b" passes, while "a/../../b" drops to -1 and fails. Empty and "."
		/// segments do not change the depth.
		/// </summary>
		private static bool IsInsideBaseFolder(string relativePath)
		{
			if (Path.IsPathRooted(relativePath))
			{
				return false;
			}

			int depth = 0;
			foreach (string part in relativePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
			{
				if (part == "..")
				{
					if (--depth < 0)
					{
						return false;
					}
				}
				else if (part.Length > 0 && part != ".")
				{
					depth++;
				}
			}
			return true;
		}
	}
}
