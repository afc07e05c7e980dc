/*
 * The coroutine Download waits one frame, fetches a JSON array of manifests from a URL and reads
 * the binary manifests saved in a directory. It keeps the remote entries that are missing locally
 * or whose crc differs. Bundle loads then start for every remote manifest, while only the new or
 * changed ones are written back to the directory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Utils.V1;
using System.IO;
using CYDAVIK.Core.V1.WebServices;
using Newtonsoft.Json;


namespace CYDAVIK.Core.Bundles.V1B
{	
	public class BundleManifestUpdater : BaseUpdater<BundleManifestUpdater>
	{	
        protected BundleManifestUpdater(){}

		/// <summary>
		/// Sets the progress counters: nothing downloaded yet, and the total equal to the number of
		/// remote manifests.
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
		/// Treats every file in the directory as a binary manifest. A missing directory gives null,
		/// which CompareManifests treats as empty.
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
				// Rejects names that hold path parts or invalid characters. A manifest named
				// "../x" gives "../x.bin", whose file name part is "x.bin", so it is skipped.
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
		/// Matches entries by key, taking the first local match. A remote entry with no local
		/// match, or with crc 7 against a local 5, is returned; equal crc values are left out.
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
		/// Starts each load without waiting, so they run at the same time. They share one failed
		/// list, log only, and pass null for partial success.
		/// </summary>
		void DownloadAllBundles(BundleManifest[] bundleManifests)
		{
			
            List<BundlePackageMetadata> failedPackages = new List<BundlePackageMetadata>();
			for(int i = 0; i < bundleManifests.Length; ++i)
			{
				StartCoroutine(BundleLoadTool.instance.LoadBundle(bundleManifests[i], Client.instance.resources.m_apiDomains["cdn_content_root_url"], failedPackages, () => {Debug.Log("Success");}, null, () => {Debug.Log("Fail");}));
			}
		}


		public override System.Collections.IEnumerator Download (string url, string pathToSave)
		{      
            // Returns control for one frame before the manifest fetch and the comparison run.
            yield return null;
            BundleManifest[] remoteManifests = GetBundleManifests(new Uri(url));
            CheckForUpdate(remoteManifests, pathToSave);            
		}
	}
		
}
