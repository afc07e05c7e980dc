/*
 * Fetches a JSON array of manifests from a URL and compares it with binary manifests saved in a
 * directory, by key and crc. It starts bundle loads for every remote manifest and saves only the
 * new or changed entries. Unlike the coroutine updater, Download here runs straight through as a
 * plain method.
 */
using UnityEngine;
using System;
using CYDAVIK.Core.Bundles.V1B;
using System.IO;
using CYDAVIK.Core.Utils.V1;
using CYDAVIK.Core.V1.WebServices;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;

namespace CYDAVIK.Core.Bundles.V2
{
	public class BundleManifestUpdater : CYDAVIK.Core.Utils.V2.BaseUpdater<BundleManifestUpdater>
	{
		protected BundleManifestUpdater() {}
		
		/// <summary>
		/// Progress is reset to none of the remote count. Bundle loads use the full remote list,
		/// while the save step writes only the entries CompareManifests returned.
		/// </summary>
		void CheckForUpdate(BundleManifest[] remoteManifests, string pathToDirectory)
		{
			m_downloadedFiles = 0;
			m_totalFiles = remoteManifests.Length;

			BundleManifest[] localManifests = GetBundleManifests(new DirectoryInfo(pathToDirectory));
			BundleManifest[] manifestsToDownload = CompareManifests(remoteManifests, localManifests);
			DownloadAllBundles(remoteManifests);
			SaveBundleManifests(manifestsToDownload, pathToDirectory);
		}
		

		BundleManifest[] GetBundleManifests(Uri url)
		{
			var data = url.DownloadContent();
			return JsonConvert.DeserializeObject<BundleManifest[]>(data.DataAsText);
		}

		/// <summary>
		/// Every file in the directory is deserialized as a manifest; a directory that does not
		/// exist gives null rather than an empty array.
		/// </summary>
		BundleManifest[] GetBundleManifests(DirectoryInfo directory)
		{
			if(!directory.Exists)
				return null;

			FileInfo[] files = directory.GetFiles();
			BundleManifest[] manifests = new BundleManifest[files.Length];
			for(int i = 0; i < files.Length; ++i)
			{
				manifests[i] = BinaryConvert.Deserialize<BundleManifest>(File.ReadAllBytes(files[i].FullName));
			}
			return manifests;
		}

		void SaveBundleManifests(BundleManifest[] manifestsToSave, string pathToSave)
		{			
			for(int i = 0; i < manifestsToSave.Length; ++i)
			{
				var data = BinaryConvert.Serialize(manifestsToSave[i]);
				var fileName = manifestsToSave[i].name + ".bin";
				// Only a bare file name is written; a manifest named "a/b" becomes "a/b.bin",
				// whose file name part is "b.bin", so it is logged and skipped.
				if(!IsPlainFileName(fileName))
				{
					Debug.LogWarning("Skipping manifest with invalid file name: " + fileName);
					continue;
				}
				SaveFile(fileName, pathToSave, data);
			}
		}

		private static bool IsPlainFileName(string fileName)
		{
			return !string.IsNullOrEmpty(fileName)
				&& fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
				&& Path.GetFileName(fileName) == fileName;
		}

		/// <summary>
		/// A remote entry is kept when no local entry has its key or the first local match has
		/// another crc. With no local files, every remote entry is kept.
		/// </summary>
		BundleManifest[] CompareManifests(BundleManifest[] remoteManifests, BundleManifest[] localManifests)
		{
			if(localManifests == null)
				localManifests = new BundleManifest[0];

			List<BundleManifest> manifestsToDownload = new List<BundleManifest>();
			foreach(var remoteManifest in remoteManifests)
			{
				var localManifest = localManifests.FirstOrDefault(manifest => manifest.key == remoteManifest.key);
				if(localManifest == null || localManifest.crc != remoteManifest.crc)
				{
					manifestsToDownload.Add(remoteManifest);
				}
			}
			return manifestsToDownload.ToArray();
		}
			
		/// <summary>
		/// Each manifest gets its own coroutine, started without waiting. All of them add failures
		/// to one shared list, and the success and failure callbacks only log.
		/// </summary>
		void DownloadAllBundles(BundleManifest[] bundleManifests)
		{	
			List<BundlePackageMetadata> failedPackages = new List<BundlePackageMetadata>();
			for(int i = 0; i < bundleManifests.Length; ++i)
			{
				StartCoroutine(BundleLoadTool.instance.LoadBundle(bundleManifests[i], Client.instance.resources.m_apiDomains["cdn_content_root_url"], failedPackages, () => {Debug.Log("Success");}, null, () => {Debug.Log("Fail");}));
			}
		}


		/// <summary>
		/// Runs the fetch and the comparison synchronously within the call.
		/// </summary>
		protected override void Download (string url, string pathToSave)
		{
			BundleManifest[] remoteManifests = GetBundleManifests(new Uri(url));
			CheckForUpdate(remoteManifests, pathToSave);
		}
	}
}
