/*
 * Loads every package a BundledSystemManifest lists, passing each download to BundleManager and
 * tallying the results into success, partial success or failure. A LoadAllBundles call stores the
 * system, manifest, callbacks and fresh package and failure lists in fields. BundleManager then
 * calls DownloadFinished or DownloadFailed for each package, which add it to the system's packages
 * or to failedPackages and fire the callbacks. Because this state is shared, a new call replaces
 * that of any run still in progress. One overload downloads packages one after another, and the
 * other starts them all at once.
 */
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{
    public class BundleLoadTool : MonoBehaviour
    {
        #region Private Members

        private BundledSystem m_bundledSystem;

        private BundledSystemManifest m_manifest;

        /// <summary>
        /// Copy of the manifest's package list taken when a load starts, so later edits to the
        /// manifest list do not change it.
        /// </summary>
        private List<BundlePackageMetadata> m_packagesMetadata;

        private List<BundlePackageMetadata> m_failedPackages;

        private static BundleLoadTool m_instance;

        private GameObject m_pendingObject;

        protected AssetBundle m_loadedBundle;

        private WWW m_www;

        private bool m_isDownloading;

        /// <summary>
        /// Set by LoadAllBundles and invoked from DownloadFinished and DownloadFailed. OnFail can
        /// fire once for each required package that fails.
        /// </summary>
        private Action OnSuccess;
        private Action OnPartialSuccess;
        private Action OnFail;

        /// <summary>
        /// Obtained in Awake, creating a BundleManager if none has registered itself yet; every
        /// download goes through it.
        /// </summary>
        private BundleManager m_manager;

        #endregion

        public static readonly string CONTAINER_NAME = "BundleLoadToolContainer";

        #region Properties

        public BundledSystem bundledSystem
        {
            get { return m_bundledSystem; }
        }

        public BundledSystemManifest manifest
        {
            get { return m_manifest; }
        }

        public List<BundlePackageMetadata> packagesMetadata
        {
            get { return m_packagesMetadata; }
        }

        public List<BundlePackageMetadata> failedPackages
        {
            get { return m_failedPackages; }
        }

        public static BundleLoadTool instance
        {
            get
            {
                if (m_instance == null)
                {
                    return Create();
                }

                return m_instance;
            }
        }

        #endregion

        public BundleLoadTool(BundledSystem sys)
        {
            m_bundledSystem = sys;
        }

        private void Awake()
        {
            m_manager = BundleManager.instance;

            if(m_manager == null)
            {
                m_manager = BundleManager.Create();
            }
        }

        #region Public Static Methods

        /// <summary>
        /// Only the first call makes a GameObject. Later calls, including those made through
        /// instance, return the stored component.
        /// </summary>
        public static BundleLoadTool Create()
        {
            GameObject go = null;
            if (m_instance == null)
            {
                Debug.Log("BundleLoadTool: is creating a new instance, since none exist already.");
                go = new GameObject(CONTAINER_NAME);
                m_instance = go.AddComponent<BundleLoadTool>();
            }
            else
            {
                Debug.Log("BundleLoadTool: Did not create new instance, because existing instance was found. Returning.");
            }

            return m_instance;
        }

        #endregion

        /// <summary>
        /// Each download coroutine is awaited before the next starts, so packages load strictly in
        /// manifest order. sys.metadata must be set, because DownloadFailed reads it.
        /// </summary>
        public IEnumerator LoadAllBundles(BundledSystem sys, Action success, Action partialSuccess, Action fail)
        {
            m_bundledSystem = sys;

            m_manifest = sys.manifest;

            OnSuccess = success;
            OnPartialSuccess = partialSuccess;
            OnFail = fail;

            m_packagesMetadata = new List<BundlePackageMetadata>(manifest.m_packages);

            m_failedPackages = new List<BundlePackageMetadata>();

            foreach (BundlePackageMetadata meta in manifest.m_packages)
            {
                yield return StartCoroutine(m_manager.DownloadBundle(meta, DownloadFinished, DownloadFailed));
            }
        }

        /// <summary>
        /// This overload starts all downloads at once, into a new bundled system made of the
        /// manifest and its metadata, or default metadata when it carries none.
        /// </summary>
        public void LoadAllBundles(BundledSystemManifest man, Action success, Action partialSuccess, Action fail)
        {
            m_bundledSystem = new BundledSystem();
            m_bundledSystem.Initialize(man, man.m_metadata ?? new BundledSystemMetadata());
            m_manifest = man;

            OnSuccess = success;
            OnPartialSuccess = partialSuccess;
            OnFail = fail;

            m_packagesMetadata = new List<BundlePackageMetadata>(manifest.m_packages);

            m_failedPackages = new List<BundlePackageMetadata>();

            foreach (BundlePackageMetadata meta in manifest.m_packages)
            {
                StartCoroutine(m_manager.DownloadBundle(meta, DownloadFinished, DownloadFailed));
            }
        }
        
        /// <summary>
        /// Example: with three listed packages, the third success makes Count 3 and fires
        /// OnSuccess. If one optional package failed earlier, the second success gives 2 + 1 = 3
        /// and fires OnPartialSuccess instead. Two packages with the same m_packageName make
        /// Dictionary.Add throw.
        /// </summary>
        private void DownloadFinished(BundlePackage package)
        {
            m_bundledSystem.packages.Add(package.metadata.m_packageName, package);

            if(m_bundledSystem.packages.Count == manifest.m_packages.Count)
            {
                OnSuccess();
            }
            else if(IsPartiallyLoaded())
            {
                OnPartialSuccess();
            }
        }

        private void DownloadFailed(BundlePackageMetadata meta)
        {
            if (m_loadedBundle != null)
            {
                m_loadedBundle.Unload(true);
            }

            // A failure is fatal only when both the package and the whole system are marked
            // required. If the system's m_isRequired is false, no failure reaches OnFail.
            if (meta.m_isRequired && m_bundledSystem.metadata.m_isRequired)
            {
                OnFail();
            }

            // The failure is counted after OnFail, and completion through partial success is
            // checked once it is counted.
            failedPackages.Add(meta);

            if (IsPartiallyLoaded())
            {
                OnPartialSuccess();
            }
        }

        /// <summary>
        /// Every listed package has either loaded or failed, and no failure was reported through
        /// OnFail.
        /// </summary>
        private bool IsPartiallyLoaded()
        {
            return m_bundledSystem.packages.Count + failedPackages.Count == manifest.m_packages.Count
                && !failedPackages.Exists(p => p.m_isRequired && m_bundledSystem.metadata.m_isRequired);
        }

        private void OnDestroy()
        {
            if(m_loadedBundle != null)
            {
                m_loadedBundle.Unload(true);
            }
        }
    }
}
