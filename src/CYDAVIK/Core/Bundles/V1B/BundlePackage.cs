/*
 * Stores named Unity objects in a serialized list alongside package metadata and finds them by
 * name. On a fresh component, call Initialize before AddFile or any lookup, because it creates the
 * list and the metadata. Calling Initialize again discards all earlier entries. Lookups return the
 * first entry whose name matches exactly. One GetAsset returns the object, or logs and returns
 * null; the other reports through success or fail callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Frameworks.Runner.Format;

namespace CYDAVIK.Core.Bundles.V1B
{
	
	[System.Serializable]
	public abstract class BundlePackage : MonoBehaviour
	{	
		public List<BundleObject> bundle
		{
			get { return m_bundle; }
		}
		
		public BundlePackageMetadata metadata
		{
			get { return m_metadata; }
		}
		
		#region cached data
		[SerializeField]
		protected List<BundleObject> m_bundle;
		[SerializeField]
		protected BundlePackageMetadata m_metadata;
		#endregion
		
		[System.Serializable]
		public class BundleObject
		{
			public string m_name;
			public Object m_object;

			public BundleObject(string name, Object obj)
			{
				m_name = name;
				m_object = obj;
			}
		}
		public int fileCount
		{
			get
			{
				return m_bundle.Count;
			}
		}

		
		/// <summary>
		/// Replaces both cached fields, so anything added earlier is lost.
		/// </summary>
		public virtual void Initialize()
		{
			m_bundle = new List<BundleObject>();
			m_metadata = new BundlePackageMetadata();
		}
		
		/// <summary>
		/// Gets the asset.
		/// </summary>
		/// <returns>The asset.</returns>
		/// <param name="assetKey">Asset key.</param>
		public virtual Object GetAsset(string assetKey)
		{
			// The name is compared exactly, and Find returns the first match when several entries
			// share a name.
			if(bundle.Find(x => x.m_name == assetKey) != null)
			{
				Object asset = bundle.Find(x => x.m_name == assetKey).m_object;
				return asset;
			}
			else
			{
				Debug.LogError("Bundle package does not contain asset with name "+assetKey);
				return null;
			}
		}
		
		/// <summary>
		/// The success callback gets the object cast with as, so an object of some other type
		/// arrives as null rather than failing. A missing name calls fail with "Asset not found".
		/// Either callback may be null and is then skipped.
		/// </summary>
		public virtual void GetAsset<T>(string assetName, System.Action<T> success, System.Action<string> fail, bool aSync = false) where T : class
		{
			aSync = false;
			if(aSync)
			{
				StartCoroutine(GetAssetAsync<T>(assetName, success, fail));
			}
			else
			{
				if(bundle.Find(x => x.m_name == assetName) != null)
				{
					var asset = bundle.Find(x => x.m_name == assetName).m_object as T;
					if(success != null)
					{
						success(asset);
					}
				}
				else
				{
					if(fail != null)
					{
						fail("Asset not found");
					}
				}
			}
		}
		
		
		/// <summary>
		/// Runs the same lookup as the callback version and ends after one step without waiting on
		/// anything.
		/// </summary>
		protected virtual IEnumerator GetAssetAsync<T>(string assetName, System.Action<T> success, System.Action<string> fail) where T : class
		{
			if(bundle.Find(x => x.m_name == assetName) != null)
			{
				var asset = bundle.Find(x => x.m_name == assetName).m_object as T;
				if(success != null)
				{
					success(asset);
				}
			}
			else
			{
				if(fail != null)
				{
					fail("Asset not found");
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Duplicates are detected by object reference, not by name, so two different objects with
		/// the same name are both added and name lookups return the one added first.
		/// </summary>
		public void AddFile(Object file)
		{
			if(bundle.Find(x => x.m_object == file) == null)
			{
				bundle.Add(new BundleObject(file.name, file));
			}
			else
			{
				Debug.LogError("Package already contains asset with key:"+file.name);
			}
		}
	}
}
