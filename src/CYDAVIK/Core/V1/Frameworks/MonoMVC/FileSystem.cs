/*
 * Maps a folder type and a relative path to a full path, then reads or writes that file. It is a
 * lazily created singleton with no state besides the instance. Every method builds its path
 * through GetFolder and Path.Combine, so a rooted relative path replaces the folder entirely.
 * Reads give null when the file is absent instead of throwing, and every write first creates the
 * missing folders.
 */
using System.IO;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Reads and writes the game's files. STREAMING_ASSETS is the streaming assets folder,
    /// PERSISTENT_DATA the persistent data folder and DATA its "Data" subfolder; a path without a
    /// folder type is relative to the persistent data folder.
    /// </summary>
    public class FileSystem
    {
        private static FileSystem m_instance;

        public static FileSystem instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new FileSystem();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// PERSISTENT_DATA and any other folder type fall to the default branch.
        /// </summary>
        public string GetFolder(DocumentFolderType folderType)
        {
            switch (folderType)
            {
                case DocumentFolderType.STREAMING_ASSETS:
                    return Application.streamingAssetsPath;
                case DocumentFolderType.DATA:
                    return Path.Combine(Application.persistentDataPath, "Data");
                default:
                    return Application.persistentDataPath;
            }
        }

        private string GetFullPath(DocumentFolderType folderType, string relativePath)
        {
            return Path.Combine(GetFolder(folderType), relativePath);
        }

        /// <summary>
        /// Gives the same path as the PERSISTENT_DATA overload.
        /// </summary>
        private string GetFullPath(string relativePath)
        {
            return Path.Combine(Application.persistentDataPath, relativePath);
        }

        /// <summary>
        /// Joins the parts of a document file path: "mymodel", "initialdocs", "level1", "main.json"
        /// gives "mymodel/initialdocs/level1/main.json" with the platform's separator. A null part
        /// makes Path.Combine throw.
        /// </summary>
        private static string Combine(string modelName, string subFolderName, string documentName, string fileName)
        {
            return Path.Combine(modelName, subFolderName, documentName, fileName);
        }

        /// <summary>
        /// The file's text, or null when it is missing.
        /// </summary>
        public string GetFileContent(DocumentFolderType folderType, string relativePath)
        {
            string path = GetFullPath(folderType, relativePath);
            // A missing file, or a path that names a folder, gives null here; other read errors
            // still throw.
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public string GetFileContent(DocumentFolderType folderType, string modelName, string subFolderName, string documentName, string fileName)
        {
            return GetFileContent(folderType, Combine(modelName, subFolderName, documentName, fileName));
        }

        public string GetFileContent(string relativePath)
        {
            string path = GetFullPath(relativePath);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public Stream GetFileStream(DocumentFolderType folderType, string modelName, string subFolderName, string documentName, string fileName)
        {
            string path = GetFullPath(folderType, Combine(modelName, subFolderName, documentName, fileName));
            // The open stream is handed to the caller, who must dispose it; the result is null
            // when the file is absent.
            return File.Exists(path) ? File.OpenRead(path) : null;
        }

        public bool IsFileExist(DocumentFolderType folderType, string relativePath)
        {
            return File.Exists(GetFullPath(folderType, relativePath));
        }

        public bool IsFileExist(string relativePath)
        {
            return File.Exists(GetFullPath(relativePath));
        }

        /// <summary>
        /// Writes the text, making the folders; append adds it to the end of the file.
        /// </summary>
        public void SaveFile(DocumentFolderType folderType, string relativePath, string content, bool append = false)
        {
            WriteText(GetFullPath(folderType, relativePath), content, append);
        }

        public void SaveFile(string relativePath, string content, bool append)
        {
            WriteText(GetFullPath(relativePath), content, append);
        }

        public void SaveBytesToFile(DocumentFolderType folderType, string relativePath, byte[] bytes)
        {
            string path = GetFullPath(folderType, relativePath);
            // CreateDirectory does nothing when the folder already exists, so repeated saves to
            // the same place are fine.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Loads "&lt;name&gt;.png" (or ".jpg") from the document's folder, or null.
        /// </summary>
        public Texture2D LoadTextureForCurrentDocument(DocumentFolderType folderType, string documentPath, string textureName)
        {
            // The .png file is tried first, so it wins when both extensions exist.
            foreach (string extension in new[] { ".png", ".jpg" })
            {
                string path = GetFullPath(folderType, Path.Combine(documentPath, textureName + extension));
                if (File.Exists(path))
                {
                    // The 2×2 size is only a starting size: LoadImage replaces it with the decoded
                    // image's size and contents.
                    Texture2D texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(path));
                    texture.name = textureName;
                    return texture;
                }
            }
            return null;
        }

        private static void WriteText(string path, string content, bool append)
        {
            // Without this, writing into a folder that does not exist yet would throw
            // DirectoryNotFoundException.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (append)
            {
                // AppendAllText creates the file when it is missing, so the first append behaves
                // like a plain write.
                File.AppendAllText(path, content);
            }
            else
            {
                File.WriteAllText(path, content);
            }
        }
    }
}
