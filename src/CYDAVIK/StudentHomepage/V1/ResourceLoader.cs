/*
 * Loads a UnityEngine.Object by name for the student homepage. A static mode property chooses
 * between Resources and a named asset-bundle package, but Load sets the mode back to RESOURCES at
 * the start of every call. Each call therefore returns Resources.Load(resourceName) directly, and
 * a missing resource comes back as null from that call.
 */
using System;
using CYDAVIK.Core.Bundles.V1B;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ResourceLoader
    {
        public enum LoadingMode
        {
            RESOURCES,
            ASSET_BUNDLE
        }

        public static LoadingMode loadingMode { get; set; }

        private const string STUDENT_HOMEPAGE_BUNDLE_ASSETS_PACKAGE_NAME = "StudentHomepage.unity3d";

        static ResourceLoader()
        {
            loadingMode = LoadingMode.RESOURCES;
        }

        public static UnityEngine.Object Load(string resourceName)
        {
			// Overwrites any mode a caller set, so the switch always takes the RESOURCES case.
			loadingMode = LoadingMode.RESOURCES;

            switch (loadingMode)
            {
                case LoadingMode.RESOURCES:
                    return Resources.Load(resourceName);

                case LoadingMode.ASSET_BUNDLE:
                    var i = resourceName.LastIndexOf("/");
                    
                    if (i != -1)
                    {
                        resourceName = resourceName.Substring(i + 1);
                    }

                    var package = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(STUDENT_HOMEPAGE_BUNDLE_ASSETS_PACKAGE_NAME);
                    
                    if (package != null)
                    {
                        var asset = package.GetAsset(resourceName);
                        
                        if (asset == null)
                        {
                            Debug.Log("!!!!!!!!!!!!!!! " + resourceName + " is not found in bundle!");
                        }
                        
                        return asset;
                    }

                    break;
            }
            
            Debug.LogError("Assets bundle is not loaded correctly. Name = " + resourceName);
            
            return null;
        }
    }
}
