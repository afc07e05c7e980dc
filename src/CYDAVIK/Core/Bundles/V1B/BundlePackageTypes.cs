namespace CYDAVIK.Core.Bundles.V1B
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
