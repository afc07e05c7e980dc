namespace CYDAVIK.Core.V1.Bundles
{ 
    /// <summary>
    /// Internal bundle processing platform identifiers.
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// IOS is 0. Keep the order if the values are stored.
        /// </summary>
        IOS = 0,
        ANDROID,
        EDITOR
    } 
}
