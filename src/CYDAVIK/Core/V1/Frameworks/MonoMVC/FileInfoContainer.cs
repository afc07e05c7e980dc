/*
 * Collection of FileInfo entries, used to compare remote file descriptions against local ones. Two
 * entries match when document name, file name, model name and subfolder are all equal; the folder
 * type and hash are not part of the match. DoesSameFileExist reports whether any match exists, and
 * DoesSameFileNeedToBeUpdated compares the hash of the first match. A static helper builds a
 * sample set of six server entries.
 */
using CYDAVIK.Core.V1.Frameworks.Serialization;


namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class FileInfoContainer : SerializableContainer<FileInfo>
    {
        public FileInfoContainer()
            : base()
        {

        }



        public static FileInfoContainer Test_CreateTest()
        {
            var fileTestListExapmple = new FileInfoContainer();

            // Every sample entry uses the A/B folder selected at call time as its subfolder, so
            // the result changes with Facade.currentFolderNameABtesting.
            fileTestListExapmple.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "configexamplemodel", Facade.currentFolderNameABtesting, "model"));
            fileTestListExapmple.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "dottodotmodel", Facade.currentFolderNameABtesting, "model"));
            fileTestListExapmple.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "dottodotmodel", Facade.currentFolderNameABtesting, "doc_1"));
            fileTestListExapmple.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "drawingmodel", Facade.currentFolderNameABtesting, "model"));
            fileTestListExapmple.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "paintbymodel", Facade.currentFolderNameABtesting, "model"));
            fileTestListExapmple.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "paintbymodel", Facade.currentFolderNameABtesting, "doc_1"));

            return fileTestListExapmple;
        }

        public bool DoesSameFileExist(FileInfo remoteFileInfo)
        {
            foreach (FileInfo localFileInfo in children.Values)
            {
                if (remoteFileInfo.documentName == localFileInfo.documentName &&
                    remoteFileInfo.fileName == localFileInfo.fileName &&
                    remoteFileInfo.modelName == localFileInfo.modelName &&
                    remoteFileInfo.subFolderName == localFileInfo.subFolderName)
                {
                    return true;
                }
            }
            return false;

        }

        public bool DoesSameFileNeedToBeUpdated(FileInfo remoteFileInfo)
        {
            foreach (FileInfo localFileInfo in children.Values)
            {
                if (remoteFileInfo.documentName == localFileInfo.documentName
                    && remoteFileInfo.fileName == localFileInfo.fileName
                    && remoteFileInfo.modelName == localFileInfo.modelName
                    && remoteFileInfo.subFolderName == localFileInfo.subFolderName)
                {
                    // Only the first matching entry is checked; later duplicates with different
                    // hashes are ignored.
                    return !IsByteArraySame(remoteFileInfo.hashValue, localFileInfo.hashValue);
                }
            }
            // With no local match, the remote file counts as needing an update.
            return true;

        }

        bool IsByteArraySame(byte[] arr1, byte[] arr2)
        {
            // A null on either side counts as different, so a file with no hash is always reported
            // as needing an update.
            if (arr1 == null || arr2 == null)
            {
                return false;
            }

            if (arr1.Length != arr2.Length)
            {
                return false;
            }

            for (int valueIndex = 0; valueIndex < arr1.Length; valueIndex++)
            {
                if (arr1[valueIndex] != arr2[valueIndex])
                {
                    return false;
                }
            }

            return true;
        }

    }
}
