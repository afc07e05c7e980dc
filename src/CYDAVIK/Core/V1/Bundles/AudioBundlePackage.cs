/*
 * BundlePackage subtype that BundleManager reads from the main object of AUDIO bundles; it adds no
 * members.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{ 
    public class AudioBundlePackage : BundlePackage
    {
        
        
    }
}
