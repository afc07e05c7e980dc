/*
 * Serializable record that locates one file by folder type, model name, subfolder, document name
 * and file name, and carries a hash byte array. Both constructors default the file name to
 * "main.json".
 */
using CYDAVIK.Core.V1.Frameworks.Serialization;


namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class FileInfo : SerializableObject
    {


        public DocumentFolderType documentFolderType { get; set; }

        public string modelName { get; set; }

        public string subFolderName { get; set; }

        public string documentName { get; set; }

        public string fileName { get; set; }

        public byte[] hashValue { get; set; }

        public FileInfo()
            : base()
        {
            fileName = "main.json";


        }
        public FileInfo(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, string fileName = "main.json")
            : base()
        {
            this.documentFolderType = documentFolderType;
            this.modelName = modelName;
            this.subFolderName = subFolderName;
            this.documentName = documentName;
            this.fileName = fileName;
        }

        public override string ToString()
        {
            // Formats as the type name followed by the path parts, e.g. "FileInfo:
            // WEB_SERVER/drawingmodel/initialdocs_a/model/main.json"; the hash is not included.
            return string.Format("{0}: {1}/{2}/{3}/{4}/{5}",
                          GetType().Name, documentFolderType, modelName, subFolderName, documentName, fileName);
        }
    }
}
