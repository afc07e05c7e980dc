/*
 * Persistent singleton component that loads bundle packages through BundleManager and keeps the
 * resulting BundlePackage objects in a table keyed by name. Each load route first stores the
 * shared success, partial-success and failure callbacks and a failed-package list. It then runs
 * BundleManager.DownloadBundle for each package, with DownloadFinished and DownloadFailed as its
 * callbacks. DownloadFinished records the package and chooses between success and partial success.
 * DownloadFailed records the package as failed and reports only required failures. The two
 * DownloadBundles coroutines do something separate: they fetch each package into the WWW cache and
 * unload it at once. Because the callbacks and the failed list are instance fields, starting a
 * load replaces the ones a running load still uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Bundles.V1B
{
    /// <summary>
    /// BundleLoadTool is a class used for downloading bundles
    /// </summary>
    public class BundleLoadTool : MonoBehaviour
    {
        /// <summary>
        /// The name of the container object holding this class' instance
        /// </summary>
        public static readonly string CONTAINER_NAME = "BundleLoadToolContainer";
        /// <summary>
        /// The bundled system container being loaded
        /// </summary>
        private BundledSystemContainer m_bundledSystemContainer;
        /// <summary>
        /// Set only by the container overload of LoadBundle and null before that, so
        /// packagesMetadata and the partial-success check depend on that call.
        /// </summary>
        public BundledSystemContainer bundledSystemContainer
        {
            get{ return m_bundledSystemContainer; }
        }
        /// <summary>
        /// List of all packages from the BundledSystemContainer m_manifest
        /// </summary>
        public List<BundlePackageMetadata> packagesMetadata
        {
            get{ return m_bundledSystemContainer.m_manifest.m_packages; }
        }
        /// <summary>
        /// Replaced by each load call; the manifest overload of LoadBundle takes the caller's list,
        /// so several calls can fill one shared list.
        /// </summary>
        private List<BundlePackageMetadata> m_failedPackages;
        public List<BundlePackageMetadata> failedPackages
        {
            get{ return m_failedPackages; }
        }


        /// <summary>
        /// These callback tables are keyed by package name, and only the container path fills them;
        /// DownloadFinished and DownloadFailed use the shared callbacks for packages without an
        /// entry.
        /// </summary>
        private Dictionary<string, Action> m_successCallbacks = new Dictionary<string, Action>();
        private Dictionary<string, Action> m_partialSuccessCallbacks = new Dictionary<string, Action>();
        private Dictionary<string, Action> m_failureCallbacks = new Dictionary<string, Action>();
        /// <summary>
        /// Filled by DownloadFinished under the package object's name, read by GetBundlePackage and
        /// trimmed only by RemovePackage, so entries from earlier loads stay.
        /// </summary>
        private Dictionary<string, BundlePackage> m_bundlePackageTable = new Dictionary<string, BundlePackage>();

        private static BundleLoadTool m_instance;
        /// <summary>
        /// Creates the singleton on first access, so callers never need to call Create themselves.
        /// </summary>
        public static BundleLoadTool instance{ get { if(m_instance == null){ return Create();} return m_instance; } }

        private GameObject m_pendingObject;
        /// <summary>
        /// The asset bundle that is currently loaded.
        /// </summary>
        protected AssetBundle m_loadedBundle;

        /// <summary>
        /// Holds only the most recent request from DownloadBundles, which is the one StopDownload
        /// disposes.
        /// </summary>
        private WWW m_www;
        private bool m_isDownloading;

        /// <summary>
        /// Shared callbacks used for any package that has no entry in the per-name callback tables.
        /// </summary>
        private Action OnSuccess;
        private Action OnPartialSuccess;
        private Action OnFail;

        private BundleManager m_manager;

        /// <summary>
        /// Runs inside AddComponent during Create, before m_instance is assigned; it keeps the
        /// object across scene loads and makes sure a BundleManager exists for the download calls.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            m_manager = BundleManager.instance;
            if(m_manager == null)
                m_manager = BundleManager.Create();
        }

        /// <summary>
        /// Returns the existing instance when there is one; otherwise it builds a GameObject named
        /// CONTAINER_NAME that holds the component.
        /// </summary>
        public static BundleLoadTool Create()
        {
            GameObject container = null;
            if(m_instance == null)
            {                   
                container = new GameObject(CONTAINER_NAME);
                m_instance = container.AddComponent<BundleLoadTool>();            
            }
            else
            {
                Debug.Log("BundleLoadTool: Did not create new instance, because existing instance was found. Returning.");
            }
            return m_instance;
        }
        
        /// <summary>
        /// GetBundlePackage<T> will return a bundle if it exists. If it doesn't, it will return null
        /// </summary>
        /// <param name="packageName">package name to get</param>
        /// <typeparam name="T">The type of T</typeparam>
        public T GetBundlePackage<T>(string packageName) where T : BundlePackage
        {
            if(m_bundlePackageTable.ContainsKey(packageName))
            {
                // The as cast also yields null when the stored package is of another BundlePackage
                // type, not only when the name is missing.
                return m_bundlePackageTable[packageName] as T;  
            }
            else
            {
                Debug.Log("Package not found:" + packageName);
                return null;
            }
        }


        /// <summary>
        /// Finds and removes a package with package name
        /// </summary>
        /// <param name="packageName">Name of package</param>
        public void RemovePackage(string packageName)
        {
            if(m_bundlePackageTable.ContainsKey(packageName))
            {
                m_bundlePackageTable.Remove(packageName);
            }
        }

        /// <summary>
        /// Fetches each package into the WWW cache by version and crc. Each package URL is
        /// overwritten with path, so every package requests the same address. Each bundle is
        /// unloaded straight away. onFinish runs once per loaded package, not once at the end: with
        /// three packages and one error, it runs twice.
        /// </summary>
        public IEnumerator DownloadBundles(BundledSystemContainer bsContainer, string path, Action onFinish)
        {
            foreach(var manifest in bsContainer.m_manifest.m_packages)
            {
                manifest.m_url = path;
                WWW www = WWW.LoadFromCacheOrDownload(manifest.m_url, manifest.m_version, manifest.m_crc);
                m_www = www;
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    continue;
                }

                if (www.assetBundle == null)
                {
                    continue;  
                }
                www.assetBundle.Unload(true);

                if(onFinish != null)
                    onFinish();
            }
        }

        /// <summary>
        /// Like the overload above, but each package gets up to retries + 1 attempts. With retries
        /// = 2, it makes three requests and stops at the first one without an error.
        /// </summary>
        public IEnumerator DownloadBundles(BundledSystemContainer bsContainer, string path, Action onFinish, Action<string> onFailure, int retries)
        {
            foreach(var manifest in bsContainer.m_manifest.m_packages)
            {
                manifest.m_url = path;
                WWW www = null;
                for(int i = 0; i <= retries; ++i)
                {
                    www = WWW.LoadFromCacheOrDownload(manifest.m_url, manifest.m_version, manifest.m_crc);
                    m_www = www;
                    yield return www;

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        continue;
                    }
                    else
                        break;
                }

                // www stays null only when retries is negative and the loop body never runs; the
                // whole loop then ends after reporting an empty message.
                if(www == null)
                {
                    onFailure(string.Empty);
                    break;
                }

                // An error that survives every attempt ends the whole loop after onFailure;
                // without an onFailure it falls through to the assetBundle check.
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    if(onFailure != null)
                    {
                        onFailure(www.error);
                        break;
                    }
                }

                if (www.assetBundle == null)
                {
                    continue;  
                }
                www.assetBundle.Unload(true);

                if(onFinish != null)
                    onFinish();
            }
        }

        /// <summary>
        /// Disposes only the last request made by DownloadBundles; earlier ones in the same loop
        /// have already finished.
        /// </summary>
        public void StopDownload()
        {
            if(m_www != null)
            {
                m_www.Dispose();
                m_www = null;
            }
        }
            

        /// <summary>
        /// Points every package in the container at the same bundle path, then starts the loading
        /// coroutine itself instead of returning it to the caller.
        /// </summary>
        public void LoadBundle(BundledSystemContainer p_bsContainer, string p_bundlePath, Action p_success, Action p_partialSuccess, Action p_fail)
        {
            m_bundledSystemContainer = p_bsContainer;
            foreach(var pkg in p_bsContainer.m_manifest.m_packages)
            {
                pkg.m_url = p_bundlePath;
            }

            StartCoroutine(LoadAllBundles(p_success, p_partialSuccess, p_fail, p_bsContainer));
        }


        public IEnumerator LoadBundle(BundleManifest bundleManifest, string cdnUrl, List<BundlePackageMetadata> failedPackaged, Action success, Action partialSuccess, Action fail)
        {
            OnSuccess = success;
            OnPartialSuccess = partialSuccess;
            OnFail = fail;
            m_failedPackages = failedPackaged;

			BundlePackageMetadata bundledSystemData = new BundlePackageMetadata(){
				m_crc = bundleManifest.crc, 
				m_isRequired = bundleManifest.isRequired, 
				m_packageName = bundleManifest.name, 
				m_url = cdnUrl + "/" + bundleManifest.url, 
				m_version = bundleManifest.version, 
				m_packageType = bundleManifest.packageType,
				m_priority = bundleManifest.storagePriority,
				m_bundleType = bundleManifest.bundledContentType};

			yield return StartCoroutine(m_manager.DownloadBundle(bundledSystemData, DownloadFinished, DownloadFailed));
        }

        /// <summary>
        /// Downloads the manifests one after another, each waiting for the previous one to finish,
        /// and reports through the shared callbacks with a fresh failed list.
        /// </summary>
        public IEnumerator LoadAllBundles(BundleManifest[] bundleManifest, string cdnUrl, Action success, Action partialSuccess, Action fail)
        {
            OnSuccess = success;
            OnPartialSuccess = partialSuccess;
            OnFail = fail;
            m_failedPackages = new List<BundlePackageMetadata>();            
            
            foreach(var manif in bundleManifest)
            {
                BundlePackageMetadata bundledSystemData = new BundlePackageMetadata(){
                    m_crc = manif.crc, 
                    m_isRequired = manif.isRequired, 
                    m_packageName = manif.name, 
                    m_url = cdnUrl + "/" + manif.url, 
                    m_version = manif.version, 
                    m_packageType = manif.packageType,
                    m_priority = manif.storagePriority,
                    m_bundleType = manif.bundledContentType};

                yield return StartCoroutine(m_manager.DownloadBundle(bundledSystemData, DownloadFinished, DownloadFailed));
            }
        }

        /// <summary>
        /// Registers the given callbacks under every package name before its download. A later
        /// container with the same package names replaces these entries, and the entries stay after
        /// the load ends.
        /// </summary>
        private IEnumerator LoadAllBundles(Action success, Action partialSuccess, Action fail, BundledSystemContainer container)
        {   
            OnSuccess = success;
            OnPartialSuccess = partialSuccess;
            OnFail = fail;
            m_failedPackages = new List<BundlePackageMetadata>();

            foreach(var pkg in container.m_manifest.m_packages)
            {
                m_successCallbacks[pkg.m_packageName] = success;
                m_partialSuccessCallbacks[pkg.m_packageName] = partialSuccess;
                m_failureCallbacks[pkg.m_packageName] = fail;

                // BundleManager waits for a download of the same URL that is already running, so
                // every package reports success or failure.
                yield return StartCoroutine(m_manager.DownloadBundle(pkg, DownloadFinished, DownloadFailed));
            }
        }

        /// <summary>
        /// package.name is the Unity object name of the extracted component, which is the table key
        /// GetBundlePackage expects.
        /// </summary>
        private void DownloadFinished(BundlePackage package)
        {
            if((m_bundlePackageTable != null) && (package != null))
            {
                m_bundlePackageTable[package.name] = package;   
            }

            // Partial success needs a container, at least one failure, and every package either
            // stored or failed. With three packages, one failed and two now in the table, 2 + 1 ==
            // 3 picks partial success. In any other case, each finished package triggers the
            // success callback.
            if(m_bundledSystemContainer != null && failedPackages.Count > 0 && m_bundlePackageTable.Count + failedPackages.Count == m_bundledSystemContainer.m_manifest.m_packages.Count)
            {                
                // The chosen callback is invoked directly, so it must not be null, and the package
                // must not be null at this point.
                CallbackFor(m_partialSuccessCallbacks, package.metadata.m_packageName, OnPartialSuccess)();
            }
            else
            {
                CallbackFor(m_successCallbacks, package.metadata.m_packageName, OnSuccess)();
            }   
        }

        /// <summary>
        /// A failure callback runs only when the package is required and the container, if any, is
        /// required too, but the package is always added to the failed list.
        /// </summary>
        private void DownloadFailed(BundlePackageMetadata meta)
        {
            // Releases the protected loaded bundle, if a subclass has set one, together with all
            // of its loaded assets.
            if(m_loadedBundle != null)
            {
                m_loadedBundle.Unload(true);
            }
            if(meta.m_isRequired)
            {
                // An optional container swallows failures of its required packages. Loads with no
                // container report every required failure.
                if(m_bundledSystemContainer == null || m_bundledSystemContainer.m_manifest.m_metadata.m_isRequired)
                {
                    CallbackFor(m_failureCallbacks, meta.m_packageName, OnFail)();
                }
            }
            // Added only after the failure callback, so that callback still sees the failed list
            // without this package.
            failedPackages.Add(meta);           
        }

        /// <summary>
        /// The package's own callback from the container path, or the shared one for a package
        /// without an entry.
        /// </summary>
        private static Action CallbackFor(Dictionary<string, Action> callbacks, string packageName, Action shared)
        {
            Action callback;
            return callbacks.TryGetValue(packageName, out callback) ? callback : shared;
        }

        /// <summary>
        /// The implicit UnityEngine.Object check also skips a bundle that has already been
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if(m_loadedBundle)
            {
                m_loadedBundle.Unload(true);
            }
        }
    }
}
