/*
 * Empty BundlePackage subtype read from the main object of LAYOUT bundles.
 */
namespace CYDAVIK.Core.V1.Bundles
{
    public class LayoutBundlePackage : BundlePackage
    {
        
    }
}
