/*
 * Base component for a loaded bundle package: an ordered list of named Unity objects plus the
 * package's metadata. Unity serializes both, so they travel with the GameObject stored in the
 * bundle. Lookups search the list by name and take the first match, and AddFile appends an object
 * under its own name. Initialize replaces both fields with empty values, discarding any serialized
 * content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{
    [Serializable]
    public abstract class BundlePackage : MonoBehaviour
    {
        /// <summary>
        /// Pairs a lookup name with the Unity object it refers to. The name is taken at
        /// construction and does not follow later renames.
        /// </summary>
        [Serializable]
        public class BundleObject
        {
            public string m_name;
            public UnityEngine.Object m_object;

            public BundleObject(string name, UnityEngine.Object obj)
            {
                m_name = name;
                m_object = obj;
            }
        }

        [SerializeField]
        protected List<BundleObject> m_bundle;

        [SerializeField]
        protected BundlePackageMetadata m_metadata;

        public List<BundleObject> bundle
        {
            get { return m_bundle; }
        }

        public BundlePackageMetadata metadata
        {
            get { return m_metadata; }
        }

        public int fileCount
        {
            get { return m_bundle.Count; }
        }

        public virtual void Initialize()
        {
            m_bundle = new List<BundleObject>();
            m_metadata = new BundlePackageMetadata();
        }

        /// <summary>
        /// Searches the list by name, and with duplicate names the first entry wins. A missing name
        /// logs an error and returns null.
        /// </summary>
        public virtual UnityEngine.Object GetAsset(string assetKey)
        {
            if (bundle.Find((BundleObject x) => x.m_name == assetKey) != null)
            {
                UnityEngine.Object result = bundle.Find((BundleObject x) => x.m_name == assetKey).m_object;
                return result;
            }
            else
            {
                Debug.LogError("Bundle package does not contain asset with name " + assetKey);
                return default(UnityEngine.Object);
            }
        }

        /// <summary>
        /// Resolves the asset at once and hands it to success. The as T cast passes null to success
        /// when the stored object is not a T, and fail runs only when no entry has that name.
        /// </summary>
        public virtual void GetAsset<T>(string assetName, Action<T> success, Action<string> fail, bool aSync = false) where T : class
        {
            aSync = false;
            if (aSync)
            {
                StartCoroutine(GetAssetAsync(assetName, success, fail));
            }
            else
            {
                if (bundle.Find((BundleObject x) => x.m_name == assetName) != null)
                {
                    T result = bundle.Find((BundleObject x) => x.m_name == assetName).m_object as T;
                    if (success != null)
                    {
                        success(result);
                    }
                }
                else if (fail != null)
                {
                    fail("Asset not found");
                }
            }
        }

        /// <summary>
        /// Does the same lookup as the immediate path, wrapped in a coroutine that finishes in the
        /// frame it starts.
        /// </summary>
        protected virtual IEnumerator GetAssetAsync<T>(string assetName, Action<T> success, Action<string> fail)
        where T : class
        {
            if (bundle.Find((BundleObject x) => x.m_name == assetName) != null)
            {
                T asset = bundle.Find((BundleObject x) => x.m_name == assetName).m_object as T;

                if (success != null)
                {
                    success(asset);
                }
            }
            else if (fail != null)
            {
                fail("Asset not found");
            }

            yield break;
        }

        /// <summary>
        /// Duplicates are detected by object reference, not by name. Two different objects with the
        /// same name are both added, and name lookups then return the earlier one.
        /// </summary>
        public void AddFile(UnityEngine.Object file)
        {
            if (bundle.Find((BundleObject x) => x.m_object == file) == null)
            {
                bundle.Add(new BundleObject(file.name, file));
            }
            else
            {
                Debug.LogError("Package already contains asset with key:" + file.name);
            }
        }
    }
}
