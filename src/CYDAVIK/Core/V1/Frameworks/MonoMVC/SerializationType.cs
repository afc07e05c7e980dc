namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// SerializationType
    /// Serialization type
    /// </summary>
    public enum SerializationType
    {
        /// <summary>
        /// Values are explicit, so keep them stable where they are stored.
        /// </summary>
        XML = 0,
        JSON = 1
    }

}
