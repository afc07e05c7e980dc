/*
 * Empty BundlePackage subtype read from the main object of VIDEO bundles.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{ 
    public class VideoBundlePackage : BundlePackage
    {
        
    }
}
