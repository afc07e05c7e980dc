using UnityEngine;
using System;
using CYDAVIK.Core.Bundles.V1B;

namespace CYDAVIK.Core.Bundles.V1B
{
	/// <summary>
	/// Kept so existing callers compile; it logs errors and loads nothing.
	/// </summary>
	public class BundleUtility : MonoBehaviour
	{
		private static BundleUtility m_instance;
		/// <summary>
		/// Each read logs an error, and the instance is never set here, so this returns null.
		/// </summary>
		public static BundleUtility instance{ get{ Debug.LogError("BundleUtility is obsolete, remove from code"); return m_instance; } }

		/// <summary>
		/// Obsolete. Logs an error instead of loading any bundles.
		/// </summary>
		/// <param name="jsonUrl">The URL to return json from</param>
		/// <param name="bundleUrl">The URL to get the bundle from</param>
		/// <param name="success">can return a partial success as well in the case that optional packages fail</param>
		/// <param name="partialSuccess">can return a partial success as well in the case that optional packages fail</param>
		/// <param name="fail">required package failed to download</param>
		public void BundleLoader(string jsonUrl, string bundleUrl, Action success, Action partialSuccess, Action fail)
		{
			Debug.LogError("[BundleLoader:]Calling obsolete method BundleUtility.BundleLoader()! Remove BundleUtility from code");		
		}
	}
}
