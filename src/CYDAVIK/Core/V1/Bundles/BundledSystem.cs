/*
 * Groups a manifest, system metadata, and the loaded packages keyed by package name. Initialize
 * sets the manifest and metadata either from JSON strings or from objects. BundleLoadTool fills
 * packages as downloads finish, and AddPackage inserts a package and records its metadata in the
 * manifest.
 */
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.Bundles
{
    public class BundledSystem
    {
        #region Protected Members

        protected BundledSystemManifest m_manifest;
        protected BundledSystemMetadata m_metadata;

        protected Dictionary<string, BundlePackage> m_packages = new Dictionary<string, BundlePackage>();

        #endregion

        #region Properties

        public BundledSystemManifest manifest
        {
            get { return m_manifest; }
        }

        public BundledSystemMetadata metadata
        {
            get { return m_metadata; }
        }

        public Dictionary<string, BundlePackage> packages
        {
            get { return m_packages; }
        }

        #endregion

        public void Initialize(string manifestJson, string metadataJson)
        {
            m_manifest = JsonConvert.DeserializeObject<BundledSystemManifest>(manifestJson);
            m_metadata = JsonConvert.DeserializeObject<BundledSystemMetadata>(metadataJson);
        }

        public void Initialize(BundledSystemManifest manifest, BundledSystemMetadata metadata)
        {
            m_manifest = manifest;
            m_metadata = metadata;
        }

        /// <summary>
        /// A duplicate name is logged and neither the package nor its metadata is added. Otherwise
        /// a missing manifest is created first, so the metadata has a list to join.
        /// </summary>
        public void AddPackage(string name, BundlePackage package, BundlePackageMetadata packageMetadata)
        {
            if (m_packages.ContainsKey(name))
            {
                Debug.LogError("Already has key:" + name);
            }
            else
            {
                m_packages.Add(name, package);

                if(m_manifest == null)
                {
                    m_manifest = new BundledSystemManifest();
                }

                m_manifest.m_packages.Add(packageMetadata);
            }
        }

        /// <summary>
        /// Returns null with a logged error for an unknown name, and null without a log when the
        /// stored package is not a T.
        /// </summary>
        public T GetBundlePackage<T>(string packageName) where T : BundlePackage
        {
            if (packages.ContainsKey(packageName))
            {
                return (packages[packageName]) as T;
            }

            Debug.LogError("Package not found:" + packageName);
            return null;
        }
    }
}
