/*
 * Downloads AssetBundles, keeps each in memory keyed by URL, and turns a bundle's main GameObject
 * into a typed BundlePackage component for the caller. DownloadBundle waits out any in-flight
 * download of the same URL, then either reuses a bundle already held or fetches it. It then loads
 * the GameObject named after the package, stores it in m_pendingObjects, and reads the
 * BundlePackage subtype that the content type chooses. Results go back through success or fail
 * callbacks. The first instance persists across scene loads, and HandleSC drops non-priority
 * bundles on a memory-release signal.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Gate;

namespace CYDAVIK.Core.V1.Bundles
{
    public class BundleManager : MonoBehaviour, ISynapseListener<ReleaseMemorySC>
    {
        #region Private Members

        private const string CONTAINER_NAME = "BundleManager";

        private static BundleManager m_instance;

        /// <summary>
        /// Main GameObject loaded from each bundle, keyed by URL; an entry stays until HandleSC
        /// releases that URL.
        /// </summary>
        private Dictionary<string, GameObject> m_pendingObjects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Bundles already fetched, keyed by URL, so later requests for the same URL skip the
        /// download.
        /// </summary>
        private Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// URLs with a request in flight; DownloadBundle polls this list so one URL is never
        /// fetched twice at the same time.
        /// </summary>
        private List<string> m_downloads = new List<string>();

        #endregion

        #region Properties

        public static BundleManager instance
        {
            get { return m_instance; }
        }

        #endregion

        #region Unity Methods

        /// <summary>
        /// A second BundleManager destroys its own GameObject, so instance keeps pointing at the
        /// first one, which is kept across scene loads.
        /// </summary>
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

        #endregion

        #region Static Method

        /// <summary>
        /// Creates a new instance of the Bundle Manager. 
        /// NOTE: there should be no other instances already in the scene.
        /// USE INSTANCE PROPERTY TO GET INSTANCE IF ONE ALREADY EXISTS!
        /// </summary>
        /// <returns></returns>
        public static BundleManager Create()
        {
            GameObject go = new GameObject(CONTAINER_NAME);

            BundleManager bm = go.AddComponent<BundleManager>();

            return bm;
        }

        #endregion

        /// <summary>
        /// For each request that does not throw, either success or fail is called. success can
        /// receive null when the loaded GameObject has no component of the expected subtype.
        /// </summary>
        public IEnumerator DownloadBundle(BundlePackageMetadata data, Action<BundlePackage> success, Action<BundlePackageMetadata> fail)
        {
            AssetBundle bundle = null;

            // Wait for a download of the same URL that is already in progress.
            while (m_downloads.Contains(data.m_url))
            {
                // Checks once per frame until the other request removes the URL.
                yield return null;
            }

            if(m_bundles.ContainsKey(data.m_url))
            {
                bundle = m_bundles[data.m_url];
            }
            else
            {

                // The URL is marked before the request yields, so a concurrent call for it waits
                // instead of starting a second request.
                m_downloads.Add(data.m_url);

                WWW www = null;
                // TEMPORARY packages always download. Any other type goes through Unity's cache,
                // keyed by URL and m_version, with m_crc passed for checking.
                if (data.m_packageType == PackageType.TEMPORARY)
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
                    Debug.LogError("WWW request for url " + www.url + "returne error: \n" + www.error);
                }

                // Removed on both outcomes so that waiting calls can go on. After a failure they
                // find no stored bundle and start a download of their own.
                m_downloads.Remove(data.m_url);

                www.Dispose();

                if (bundle == null)
                {
                    if (fail != null)
                    {
                        fail(data);
                    }

                    yield break;
                }
            }

            BundlePackage package = null;

            // Each content type loads the same main asset and differs only in which BundlePackage
            // subtype it reads: AUDIO reads AudioBundlePackage, MIXED reads MixedBundlePackage,
            // and so on.
            switch (data.m_bundleType)
            {
                case BundledContentType.AUDIO:
                    yield return StartCoroutine(ExtractMainAsset(bundle, data));

                    // Gets null when extraction stored nothing for this URL, for example when the
                    // asset could not be loaded.
                    AudioBundlePackage ABP = ExtractAssetComponent<AudioBundlePackage>(GetPendingObject(data.m_url));

                    package = ABP;
                    break;
                case BundledContentType.LAYOUT:
                    yield return StartCoroutine(ExtractMainAsset(bundle, data));

                    LayoutBundlePackage LBP = ExtractAssetComponent<LayoutBundlePackage>(GetPendingObject(data.m_url));
                    package = LBP;
                    break;
                case BundledContentType.TEXTURE:

                    yield return StartCoroutine(ExtractMainAsset(bundle, data));

                    TextureBundlePackage TBP = ExtractAssetComponent<TextureBundlePackage>(GetPendingObject(data.m_url));
                    package = TBP;

                    break;
                case BundledContentType.VIDEO:

                    yield return StartCoroutine(ExtractMainAsset(bundle, data));

                    VideoBundlePackage VBP = ExtractAssetComponent<VideoBundlePackage>(GetPendingObject(data.m_url));
                    package = VBP;
                    break;
                case BundledContentType.MIXED:

                    yield return StartCoroutine(ExtractMainAsset(bundle, data));

                    MixedBundlePackage MBP = ExtractAssetComponent<MixedBundlePackage>(GetPendingObject(data.m_url));
                    package = MBP;
                    break;
                // An unlisted content type throws, which ends this coroutine, so neither callback
                // runs for that package.
                default:
                    throw new NotSupportedException("This type of package is not supported");
            }

            // A missing entry means ExtractMainAsset stored nothing for this URL, and this is
            // reported as a failure.
            if (!m_pendingObjects.ContainsKey(data.m_url))
            {
                if (fail != null)
                {
                    fail(data);
                }

                yield break;
            }

            success(package);

            // Unload(false) frees the bundle's own data, while objects already loaded from it,
            // such as the package's GameObject, stay usable.
            if (bundle != null)
            {
                bundle.Unload(false);
            }

        }

        /// <summary>
        /// Loads the asset whose name equals m_packageName as a GameObject. A later load for the
        /// same URL overwrites the stored object.
        /// </summary>
        private IEnumerator ExtractMainAsset(AssetBundle bundle, BundlePackageMetadata metadata)
        {
            if (bundle == null)
            {
                Debug.LogWarning("The bundle passed into this method was null. The download process may have been interrupted");
                yield break;
            }

            AssetBundleRequest request = bundle.LoadAsync(metadata.m_packageName, typeof(GameObject));

            yield return request;

            // On failure nothing is stored, and the caller reports the failure.
            if (request != null && request.asset != null)
            {
                if (m_pendingObjects.ContainsKey(metadata.m_url))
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
        /// Returns null for a null container; otherwise returns the first component of type T on
        /// it, or null when it has none.
        /// </summary>
        private T ExtractAssetComponent<T>(GameObject container) where T : Component
        {
            if (container == null)
            {
                return null;
            }

            return container.GetComponent<T>();
        }

        /// <summary>
        /// TryGetValue leaves go null when the URL has no entry.
        /// </summary>
        private GameObject GetPendingObject(string url)
        {
            GameObject go;
            m_pendingObjects.TryGetValue(url, out go);
            return go;
        }


        /// <summary>
        /// Unloads all non-priority (IsPriorityBundle returns false) AssetBundles and releases the memory
        /// consumed.
        /// </summary>
        public void HandleSC(ReleaseMemorySC command)
        {
            // Keys are gathered first and removed afterwards, because a Dictionary cannot be
            // changed while it is being enumerated.
            List<string> released = new List<string>();

            foreach (KeyValuePair<string, AssetBundle> kvp in m_bundles)
            {
                AssetBundle bundle = kvp.Value;

                if (!IsPriorityBundle(bundle))
                {
                    // Unload(true) also destroys assets loaded from the bundle, and the dictionary
                    // entries are removed below.
                    bundle.Unload(true);
                    released.Add(kvp.Key);
                }
            }

            foreach (string url in released)
            {
                m_bundles.Remove(url);
                // The pending object is dropped together with its bundle, so a later request for
                // that URL downloads and extracts anew.
                m_pendingObjects.Remove(url);
            }
        }

        /// <summary>
        /// Decides whether an AssetBundle must stay in memory when ReleaseMemory is handled.
        /// Currently no bundle is treated as a priority bundle.
        /// </summary>
        private bool IsPriorityBundle(AssetBundle bundle)
        {
            bool retface = false;


            return retface;
        }
    }
}
