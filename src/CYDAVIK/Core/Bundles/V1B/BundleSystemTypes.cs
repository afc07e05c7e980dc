namespace CYDAVIK.Core.Bundles.V1B
{
    /// <summary>
    /// Internal bundle processing system identifiers.
    /// </summary>
    public enum BundleSystemTypes
    {
        /// <summary>
        /// PuzzleBundle is 0. Reordering changes the stored values.
        /// </summary>
        PuzzleBundle = 0,
        PaintByBundle,
        HomePageBundle
    }
}
