namespace CYDAVIK.Core.Bundles.V1B
{
    /// <summary>
    /// Internal bundle components sotre types:
    /// - Temporary - assets are removed from runtime cache after exiting the module
    /// - Persistent - assets are cached till the game is closed.
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// TEMPORARY is first and so is the default. PERMANENT stays cached until the game closes.
        /// </summary>
        TEMPORARY,
        PERMANENT
    }
}
