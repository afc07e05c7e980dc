/*
 * Empty BundlePackage subtype read from the main object of TEXTURE bundles.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{ 
    public class TextureBundlePackage : BundlePackage
    {
        
    }
}
