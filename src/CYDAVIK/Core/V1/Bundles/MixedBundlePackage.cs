/*
 * Empty BundlePackage subtype read from the main object of MIXED bundles.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{
    public class MixedBundlePackage : BundlePackage
    {
        
    }
}
