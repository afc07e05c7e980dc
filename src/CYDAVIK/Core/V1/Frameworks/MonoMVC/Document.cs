namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Base of the documents a model works on; saved and loaded as a SerializableObject.
    /// </summary>
    public class Document : SerializableObject
    {
    }
}
