namespace CYDAVIK.Core.V1.Bundles
{
    /// <summary>
    /// Type of packages in a bundle:
    /// - Audio
    /// - Layout
    /// - Texture
    /// </summary>
    public enum BundlePackageTypes
    {
        /// <summary>
        /// Audio is 0. Later members follow in order.
        /// </summary>
        Audio = 0,
        Layout,
        Texture
    }

}
