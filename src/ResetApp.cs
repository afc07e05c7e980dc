/*
 * Tears the app down for a restart while this object survives the scene reload. Reset clears the
 * cache, stops coroutines and bundle downloads, unloads bundles and destroys every other
 * GameObject at once. Reloading the scene index recorded in Awake then sends AppInitSC with the
 * stored target and destroys this object.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Ionic.Zip;
using BestHTTP;

using System.Security.Cryptography;

using UnityEngine;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.Bundles.V1B.UI;
using CYDAVIK.Core.Synapse.V1;

public class ResetApp : MonoBehaviour
{
	private string m_goTo;
	private int m_level;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		m_level = Application.loadedLevel;
	}

	private void OnApplicationPause(bool paused)
	{
		// Resuming from pause reloads the current scene, which leads into the init path below.
		if(!paused)
		{
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
	private void OnLevelWasLoaded(int level)
	{
		if(level == m_level)
		{
			Transmitter.instance.ReceiveCommand(new AppInitSC(m_goTo));

			Destroy(gameObject);
		}
	}

	public void Reset(string goTo)
	{
		m_goTo = goTo;

		Caching.CleanCache();
		
		StopAllCoroutines();

		BundleLoadTool.instance.StopDownload();

		BundleManager.instance.UnloadAll();

		GameObject[] allObjects = FindObjectsOfType<GameObject>();

		foreach(var item in allObjects)
		{
			if(item != gameObject)
			{
				DestroyImmediate(item);
			}
		}
	}
}
