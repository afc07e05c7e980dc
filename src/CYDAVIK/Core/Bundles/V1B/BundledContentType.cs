namespace CYDAVIK.Core.Bundles.V1B
{
    /// <summary>
    /// Definition for the format of the content inside the bundle.
    /// The valid values are:
    /// - MIXED
    /// - Texture
    /// - Audio
    /// - Layout
    /// - Video
    /// The number values are for compatibility with CSV compiler.
    /// </summary>
    public enum BundledContentType
    {
        /// <summary>
        /// The number values must match the CSV compiler, so only append new members.
        /// </summary>
        MIXED = 0,
        TEXTURE,
        AUDIO,
        LAYOUT,
        VIDEO
    }

}
