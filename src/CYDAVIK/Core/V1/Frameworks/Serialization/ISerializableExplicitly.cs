using LitJson;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// An object that writes and reads its own JSON.
    /// </summary>
    public interface ISerializableExplicitly
    {
        JsonData JsonExport();

        void JsonImport(JsonData aJsonData);
    }
}
