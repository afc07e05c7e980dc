/*
 * Start fills a list of four share URLs and creates the Gate, Client and BundleManager singletons.
 * Test sets an updater's queue size to one, logs progress and completion, and downloads those URLs
 * into a local directory.
 */
using UnityEngine;
using System;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.Bundles.V2;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Gate;
using System.Collections.Generic;

public class BundleUpdaterTests : MonoBehaviour {

	List<string> m_urls;

	void Start()
	{
		m_urls = new List<string>(){"https://files.example/share/1/download", "https://files.example/share/2/download", "https://files.example/share/3/download", "https://files.example/share/4/download"};
		Gate.Create();
		Client.Create();
		BundleManager.Create();		
	}
	
	void Test(IUpdater updater)
	{
		updater.queueSize = 1;
		updater.onDownloadComplete+= () => {Debug.Log("FINISHED");};
		updater.onDownloadProgress += (downloaded, total) => {Debug.Log(string.Format("Progress {0}/{1}", downloaded, total));};
		updater.Download(m_urls, "D:\\temp");
	}
}
