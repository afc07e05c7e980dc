using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.Bundles.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Lifecycle;
using CYDAVIK.Core.V1.KeyModel;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Utils.V1;
using CYDAVIK.Core.V1.Audio;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia
{
	/// <summary>
	/// The initial scene. Ideally, as small and quick (i.e the fastest to instantiate) as possible.
	/// GateDelegate (for wnameg functionality), button to play and then whatever other scene has persisting/transient dependencies to keep game afloat.
	/// Order is important: Some Components reference others.
	/// </summary>
	[RequireComponent (typeof (SceneLoader))]
	[RequireComponent (typeof (GateListener))]
	[RequireComponent (typeof (Gate))]
	[RequireComponent (typeof (Client))]
	[RequireComponent (typeof (BundleKeysUpdater))]
	[RequireComponent (typeof (ZipUpdater))]
	[RequireComponent (typeof (CanvasScaleDirection))]
    [RequireComponent (typeof (AudioPlayerController))]
	[RequireComponent (typeof(Transmitter))]
	public class AppInit : MonoBehaviour, ISynapseListener<AppInitSC>
	{
		/// <summary>
		/// Serialized, so a value of true set in the scene skips WaitForInit entirely.
		/// </summary>
		[SerializeField] private bool m_initialized = false;
		private string m_goTo = string.Empty;

		#region Updater
		private UpdaterView m_updaterView;

		private ZipUpdater m_zipUpdater;
		private BundleKeysUpdater m_bundlesUpdater;

		private const string STORE_GET_KEY = "store_get";
		#endregion

		private Client m_client;
		[HeaderAttribute("Set these values to the proper urls/keys")]
		public string[] m_androidZips; // the external urls of zips downloadable for android
		public string[] m_iosZips; // the external url of zip(s) downloadable for ios
		public BundleArguments[] m_bundles;

		private DownloadableManifest m_manifest;
		private string m_zipFileLocation; // server relative location for downloadable zip file in manifest
		private bool m_init;
		private bool m_wasInitialized;

		private int m_totalBundleCount = 0;
		private int m_totalBundleComplete = 0;
		private float m_bundleTimer = 0.0f;
		private float m_bundleTimeOut = 30.0f;

		private bool m_fetchedBundles = false;

		/// <summary>
		/// Persisting gate-less scene initialization functioning
		/// </summary>
		[SerializeField] private PersistentContainer m_persistentContainerPrefab;
		[SerializeField] private PersistentContainer m_persistentContainer;
		private int m_countOfDownloadedZip;
		private int m_countOfZipForDownload;
		private float m_timeWhenStartZipDownload;
		private float m_timeoutInterval = 600.0f;

		void Awake() 
		{
			m_zipUpdater = GetComponent<ZipUpdater>();
			m_bundlesUpdater = GetComponent<BundleKeysUpdater>();
			m_client = GetComponent<Client>();

			// Keeps the screen awake during the long zip and bundle downloads.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		void Start () 
		{
            // check if we are already initialized
            if (!m_initialized)
            {
                StartCoroutine(WaitForInit());
            }
		}

        public void HandleSC(AppInitSC command)
        {
            m_goTo = command.goTo;

            m_init = true;
			// Handles either order: if init already finished, load the scene now; otherwise
			// OnInitPersistentContainerFinished loads m_goTo when it completes.
			if (m_wasInitialized)
				Transmitter.instance.ReceiveCommand (new LoadSceneSC (m_goTo));
        }

        IEnumerator WaitForInit()
        {
			// Set before the wait, so a second Start cannot start a second wait coroutine.
			m_initialized = true;
            while(!m_init)
            {
                yield return null;
            }

            // Loading screen no longer needed
            CYDAVIK.Core.V1.Gate.Gate.Find().ToggleProgressIndicator(false);
            GetComponent<Client>().Initialize(OnInitialized, OnLogin);
        }

		/// <summary>
		/// Called when client is initialized.
		/// </summary>
		void OnInitialized(bool success) 
		{
            Debug.Log("Client Initialized");
            // The manifest's zips come first; OnManifestDownload goes on to the bundles.
            m_client.ApiRequest("download_assets", OnManifestDownload);
         }

		private void OnLogin(bool success)
		{

		}

		/// <summary>
		///  Callback for the downloadable manifest request. Starts the zip download, or falls back to the bundle download on failure.
		/// </summary>
		private void OnManifestDownload(string payload)
		{
			GatePackage<ApiResponse<DownloadableManifestPayload>, DownloadableManifestPayload> package = JsonConvert.DeserializeObject<GatePackage<ApiResponse<DownloadableManifestPayload>, DownloadableManifestPayload>>(payload);
			
			if (package == null)
			{
				OnManifestDownloadFailure ();
				return;
			}

			ApiResponse<DownloadableManifestPayload> response = package.m_response;
			Debug.Log(response);
			
			if (response != null && response.m_success && response.m_payload != null && response.m_payload.m_assets != null && response.m_payload.m_assets.m_manifest != null)
			{
				m_manifest = response.m_payload.m_assets.m_manifest;
				m_zipFileLocation = m_manifest.m_fileLocation;
				
				StartCoroutine ( Download () );
			} 
			else
			{
				OnManifestDownloadFailure ();
			}
		}

		void OnManifestDownloadFailure()
		{
			Debug.LogError ("Nothing to download because DownloadableManifestPayload was not correctly downloaded.");
			PrepBundleDownload ();
		}

		// In the future we may have mulitiple files to download, so do this in a coroutine.
		IEnumerator Download() 
		{
			yield return StartCoroutine ( DownloadZips () );
			
			PrepBundleDownload ();
		}
			
		/// <summary>
		/// Requests the bundle paths from the server, or moves on to the persistent container when no bundles are set.
		/// </summary>
		void PrepBundleDownload()
		{
			// m_bundles is serialized and must not be null here.
			if ( m_bundles.Length > 0 )
			{
				object[] v2Array = new object[] { m_bundles };
				string bundlesJson = JsonConvert.SerializeObject(v2Array);
				CYDAVIK.Core.V1.Gate.Gate.Find().pendingJsonParams = bundlesJson;
				
				m_client.ApiRequest("unity_get_bundles", OnBundleRequestFinished);
			}
			else
			{
				Debug.LogWarning ("No bundles present. Moving to next step");
				StartCoroutine ( InitPersistentContainer () );
			}
		}
		
		private void OnBundleRequestFinished(string payload)
		{
			// Only the first response is handled; repeat callbacks would otherwise start duplicate
			// downloads and a second wait.
			if ( m_fetchedBundles )
				return;
			
			m_fetchedBundles = true;
			
			// Completion is counted against the configured bundles, not the server map; if the
			// server returns fewer, WaitForBundles ends only on the timeout.
			m_totalBundleCount = m_bundles.Length;
			
			GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload> package = JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(payload);
			ApiResponse<MultiBundlePathPayload> response = package != null ? package.m_response : null;
			
			// An empty reply, as the client gives for a failed request, has no response.
			if ( response == null || !response.m_success )
			{
				Debug.LogError ("Request for bundles was unsuccessful");
				// The start goes on without bundles.
				OnBundleRequestFailure ();
				return;
			}
			
			foreach (KeyValuePair<string, BundledSystemContainer> kvp in response.m_payload.m_bundleInfo)
			{
				string url = m_client.cdnContentRootUrl + "/" + response.m_payload.m_bundlePaths[kvp.Key];
				StartCoroutine ( BundleLoadTool.instance.DownloadBundles(kvp.Value, url, UpdateBundleStatus) );
			}
			
			// Check periodically to see that we've downloaded all the bundles
			StartCoroutine(WaitForBundles());
		}
		
		private void OnBundleRequestFailure ()
		{
			Debug.LogError ("unity_get_bundles failed. Starting InitPersistentContainer without bundles.");
			StartCoroutine ( InitPersistentContainer () );
		}
		
		private void UpdateBundleStatus()
		{
			m_totalBundleComplete++;
			
			// resetting time because we know we're still functioning.
			m_bundleTimer = 0;
		}
		
		IEnumerator WaitForBundles()
		{
			while (m_totalBundleComplete < m_totalBundleCount && m_bundleTimer < m_bundleTimeOut)
			{
				m_bundleTimer += Time.deltaTime;
				yield return null;
			}
			
			// unload asset bundles that are downloaded, but loaded on startup
			BundleManager.instance.UnloadAll ();
			
			StartCoroutine ( InitPersistentContainer () );
		}

		/// <summary>
		/// Used when downloading old formatted zip files with assets
		/// </summary>
		/// <returns>The target directory name.</returns>
		string GetTargetDirectoryName ()
		{
			string targetDirName = Application.persistentDataPath;
			
			return targetDirName;
		}

		/// <summary>
		/// Downloads each zip in the manifest whose stored hash is missing or differs, then saves its hash.
		/// </summary>
		IEnumerator DownloadZips()
		{
			if ( m_manifest == null )			
			{
				Debug.LogWarning("Downloadable zips was expected, but it's null.");
			}
					
		  	// moved count up for visibility of intent
			m_countOfDownloadedZip = 1;
			// Dereferences m_manifest even after the null warning above.
			m_countOfZipForDownload = m_manifest.m_files.Length;
			m_timeWhenStartZipDownload = Time.time;
		
			// download zips
			for(int i=0; i< m_manifest.m_files.Length; i++)
			{	
				string path = m_zipFileLocation + m_manifest.m_files[i].m_name;
				string p = m_client.realCdnContentRootUrl + path;
				string targetDirectory = GetTargetDirectoryName ();

				if (DoesNeedDownloadThisFilesInMAnifest (m_manifest.m_files [i], p, path, targetDirectory)) {
					Debug.Log ("Downloading  path = " + path + " p= " + p + " to " + targetDirectory);
					yield return StartCoroutine (m_zipUpdater.Download (p, targetDirectory, m_manifest.m_files [i].m_size));
					// The hash is saved only after Download returns, so an interrupted download
					// leaves no hash and the zip is downloaded again next run.
					m_zipUpdater.SaveHashFile (m_manifest.m_files [i].m_name, path, targetDirectory, m_manifest.m_files [i].m_hash);
				}

				m_countOfDownloadedZip++;
			}
		
			// completed all
	        m_zipUpdater = null;

			yield return null;
		
		}
		private void OnApplicationPause(bool paused) 
		{
			//don't try to go if the app is changinging scenes
			if (paused && UnityEngine.Application.loadedLevelName == "AppInitMain" && m_init && !m_wasInitialized)
						{
							//do the same as running update
							GameObject go = new GameObject();
							ResetApp resetter = go.AddComponent<ResetApp>();
							resetter.Reset(m_goTo);
						}
		}

		bool DoesNeedDownloadThisFilesInMAnifest(DownloadableManifestFile f, string p, string path, string targetDirectory)
		{
			// A missing hash file counts as out of date.
			if(!m_zipUpdater.IsHashFileExist (path, targetDirectory))
			{
				return true;
			}

		    return f.m_hash != m_zipUpdater.GetHashFromFile( path, targetDirectory);
		}

		void Update()
		{
			if (m_countOfDownloadedZip == 0) {
				return;
			}

			// Fires once, either when the counts match or 600 seconds after the zip download
			// starts, then returns to idle.
			if (m_countOfDownloadedZip == m_countOfZipForDownload || Time.time - m_timeWhenStartZipDownload > m_timeoutInterval) {
				m_countOfDownloadedZip = 0;
				m_countOfZipForDownload = 0;
				OnAllZipDownloadFinished ();
			}
		}

		void OnAllZipDownloadFinished()
		{
		}

		// Persistent Container functionality
		
		public IEnumerator InitPersistentContainer()
		{
			yield return null;
			
			// Waits one frame first so the instantiation happens outside the callback that started
			// it.
			GameObject persistentContainerObj = (GameObject)Object.Instantiate(m_persistentContainerPrefab.gameObject);
			m_persistentContainer = persistentContainerObj.GetComponent<PersistentContainer>();
			
			if(m_persistentContainer == null)
			{
				Debug.LogError("Prefab exstButComponentNotFound");
			}else
			{
				m_persistentContainer.InitPersistentObject(OnInitPersistentContainerFinished);
			}
		}
		
		void OnInitPersistentContainerFinished(string param)
		{
            Transmitter.instance.ReceiveCommand(new FinishDownloadAllAssets());
			Transmitter.instance.ReceiveCommand(new LoadSceneSC(m_goTo));
			// Set after LoadSceneSC, so a later HandleSC loads the scene directly.
			m_wasInitialized = true;
		}
	}
}
