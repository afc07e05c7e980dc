/*
 * Singleton that downloads one asset bundle per package URL and loads the GameObject named after
 * the package from it. It then passes the component matching the package's content type to a
 * success callback. Three tables keyed by URL hold the shared state: URLs whose download is in
 * flight, so a later request for the same URL waits; bundles that are loaded but not yet released;
 * and extracted GameObjects. After a successful extraction the bundle is unloaded with false and
 * removed from its table, so a later request for that URL downloads it again. Awake keeps the
 * first instance and destroys any later one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Bundles.V1B
{
    public class BundleManager : MonoBehaviour
    {	
        private const string CONTAINER_NAME = "BundleManager";
        /// <summary>
        /// Entries are overwritten but not removed, so a URL keeps the last object extracted for it
        /// across calls.
        /// </summary>
        private Dictionary<string, GameObject> m_pendingObjects = new Dictionary<string, GameObject>();
        private Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();
        private List<string> m_downloads = new List<string>();

        private static BundleManager m_instance;
        /// <summary>
        /// Null until the first BundleManager's Awake has run.
        /// </summary>
        public static BundleManager instance{ get{ return m_instance; } }

        private void Awake()
        {  
            if (m_instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
                m_instance = this;
            }
        }

        /// <summary>
        /// Always builds a new GameObject. If an instance already exists, Awake destroys the new
        /// one, and instance still refers to the first.
        /// </summary>
        public static BundleManager Create()
        {
            GameObject container = new GameObject(CONTAINER_NAME);
            BundleManager manager = container.AddComponent<BundleManager>();      
            return manager;
        }

        
        /// <summary>
        /// Runs in this order: wait for any download of the same URL, reuse or download the bundle,
        /// extract the main asset by content type, then call success or fail. fail may be null.
        /// success is called without a check, so it must be set.
        /// </summary>
        public IEnumerator DownloadBundle(BundlePackageMetadata data, Action<BundlePackage> success, Action<BundlePackageMetadata> fail)
        {
            // Reuse the bundle if it is already loaded
            AssetBundle bundle = null;
            // Wait for a download of the same URL that is already in progress.
            while(m_downloads.Contains(data.m_url))
                yield return null;
            // Only bundles whose earlier call has not yet finished extraction are still in the
            // table, so this reuse covers overlapping requests.
            if(m_bundles.ContainsKey(data.m_url))
            {
                bundle = m_bundles[data.m_url];
            }
            else
            {
                // Marked as in progress before the first yield, so requests for this URL that
                // start in the same frame wait in the loop above.
                m_downloads.Add(data.m_url);

                WWW www;
                                        
                // TEMPORARY packages always come from the web. All other types use Unity's cache,
                // keyed by URL, version and crc, so changing either number forces a new download.
                if(data.m_packageType == PackageType.TEMPORARY)
                {
                    Debug.Log(data.m_packageName + " is a temporary bundle. Fetching from web.");
                    www = new WWW(data.m_url);
                }
                else
                {
                    Debug.Log(data.m_packageName + " is a permanent bundle. Attempting to get from cache.");
                    www = WWW.LoadFromCacheOrDownload(data.m_url, data.m_version, data.m_crc);
                }
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    bundle = www.assetBundle;
                    m_bundles.Add(www.url, bundle);
                }
                else
                {
                    Debug.LogError("WWW request for url " + www.url + "\nreturn error: \n" + www.error);
                }

                //Release resources instead of instantly Unloading the bundle, so we can have intact meshes.
                //https://docs.unity3d.com/Manual/AssetBundles-Workflow.html
                m_downloads.Remove(data.m_url);
                www.Dispose();

                if(bundle == null)
                {
                    if(fail != null)
                        fail(data);
                    yield break;
                }
            }
                                   
            Debug.Log("bundle url: " + data.m_url + " bundle type: " + data.m_bundleType);

            // Extract asset            
            BundlePackage bundledPackage;
            // Every supported content type takes the same two steps and differs only in the
            // component type. An unknown type throws inside the coroutine, so neither callback
            // runs.
            switch(data.m_bundleType)
            {
            case BundledContentType.AUDIO:
                yield return StartCoroutine(ExtractMainAsset(bundle, data));
                // If extraction failed, the URL has no pending object and null is passed on.
                bundledPackage = ExtractAssetComponent<AudioBundlePackage>(GetPendingObject(data.m_url));
                break;
            case BundledContentType.LAYOUT:
                yield return StartCoroutine(ExtractMainAsset(bundle, data));
                bundledPackage = ExtractAssetComponent<LayoutBundlePackage>(GetPendingObject(data.m_url));
                break;
            case BundledContentType.TEXTURE:
                yield return StartCoroutine(ExtractMainAsset(bundle, data));                
                bundledPackage = ExtractAssetComponent<TextureBundlePackage>(GetPendingObject(data.m_url));
                break;
            case BundledContentType.VIDEO:
                yield return StartCoroutine(ExtractMainAsset(bundle, data));                
                bundledPackage = ExtractAssetComponent<VideoBundlePackage>(GetPendingObject(data.m_url));
                break;
            case BundledContentType.MIXED:
                yield return StartCoroutine(ExtractMainAsset(bundle, data));                
                bundledPackage = ExtractAssetComponent<MixedBundlePackage>(GetPendingObject(data.m_url));
                break;
            default:
                throw new NotSupportedException("This type of package is not supported");
            }

            // Fails when no GameObject was extracted for this URL in this call or any earlier one.
            if(!m_pendingObjects.ContainsKey(data.m_url))
            {
                if(fail != null)
                    fail(data);
                yield break;
            }

            success(bundledPackage);
            // Unloading with false keeps the loaded assets in use, and the bundle is removed from
            // m_bundles.
            if(bundle != null)
                bundle.Unload(false);
            m_bundles.Remove(data.m_url);
        }


        /// <summary>
        /// Loads the asset whose name equals the package name, as a GameObject, asynchronously, and
        /// stores it under the package URL. A null bundle or a missing asset leaves the table
        /// unchanged.
        /// </summary>
        private IEnumerator ExtractMainAsset(AssetBundle bundle, BundlePackageMetadata metadata)
        {                       
            if(bundle == null)
            {
                Debug.LogWarning("The bundle passed into this method was null. The download process may have been interrupted");
                yield break;
            }
            AssetBundleRequest request = bundle.LoadAsync(metadata.m_packageName, typeof(GameObject));
            yield return request;
            if(request != null && request.asset != null)
            {
                if(m_pendingObjects.ContainsKey(metadata.m_url))
                {
                    m_pendingObjects[metadata.m_url] = request.asset as GameObject;
                }
                else
                {
                    m_pendingObjects.Add(metadata.m_url, request.asset as GameObject);
                }
            }
            else
            {
                Debug.LogError("Request or request contents were null");
            }
        }

        /// <summary>
        /// Returns null for a null container; otherwise GetComponent returns null when the object
        /// lacks a component of type T.
        /// </summary>
        private T ExtractAssetComponent<T>(GameObject container) where T : UnityEngine.Component
        {
            if(container == null)
                return null;
            return container.GetComponent<T>();
        }

        /// <summary>
        /// TryGetValue leaves pending null when the URL has no entry.
        /// </summary>
        private GameObject GetPendingObject(string url)
        {
            GameObject pending;
            m_pendingObjects.TryGetValue(url, out pending);
            return pending;
        }

        /// <summary>
        /// Unloading with false keeps assets that are already loaded. The table only holds bundles
        /// still being processed, or those left when no object was extracted.
        /// </summary>
        public void UnloadAll()
        {
            foreach(var bundle in m_bundles)
            {
                bundle.Value.Unload(false);
            }
            m_bundles.Clear();
        }
    }
}
