/*
 * Restarts the app from scratch while this object itself survives the scene reload. Reset clears
 * the cache, stops downloads, unloads bundles and destroys every other GameObject.
 * ResetWhenConnected first retries a web request every 3 seconds until it succeeds, then resets
 * and reloads the current scene. Loading that scene sends an AppInitSC command carrying the stored
 * target.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections;
using CYDAVIK.Core.Bundles.V1B.UI;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

public class AutoResetApp : ResetApp
{
	private string m_goTo;
	private int m_level;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		m_level = Application.loadedLevel;
	}
	
	private void OnLevelWasLoaded(int level)
	{
		// Only the scene index recorded in Awake triggers the init command and self-destruction.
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

	public void ResetWhenConnected(string goTo)
	{
		m_goTo = goTo;

		StartCoroutine(ResetWhenConnected());
	}

	private IEnumerator ResetWhenConnected()
	{
		var connected = false;

		while(!connected)
		{
			var www = new WWW("http://google.com");

			yield return www;

			if(www.error == null)
			{
				connected = true;
			}
			else
			{
				yield return new WaitForSeconds(3);
			}
		}

		Reset(m_goTo);

		Application.LoadLevel(Application.loadedLevel);
	}
}
