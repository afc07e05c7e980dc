/*
 * Logs a BundlePackage for inspection: its name and file count, then one line per entry giving the
 * entry's name and the runtime type of its object.
 */
using System;
using CYDAVIK.Core.Bundles.V1B;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BasicsSubpages.Utils
{
	public class BundleUtils
	{
		public BundleUtils ()
		{
		}

		public static void PrintBundleContent(BundlePackage bundle){
			Debug.Log ("Bundle, " + bundle.name + " = "  + bundle);
			string bundleContent = string.Empty;
			bundleContent += "\nBundleDownloaded = " + bundle.name;
			bundleContent += "\nTotal Of Files = " + bundle.fileCount;
			bundleContent += "\nFiles list:  " + bundle.fileCount;
			// Each entry's m_object must be non-null, since GetType is called on it.
			foreach (var obj in bundle.bundle) {
				bundleContent += "\n\tauxBundle = " + obj.m_name + " type = "  + ((System.Object) obj.m_object).GetType ().ToString ();
			}
			Debug.Log ("BundleContent = " + bundleContent);
		}
	}
}
