namespace CYDAVIK.Core.V1.Bundles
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
