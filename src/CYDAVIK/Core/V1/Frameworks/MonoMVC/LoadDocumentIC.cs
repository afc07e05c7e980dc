using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Loads the document "&lt;model&gt;/&lt;A/B folder&gt;/&lt;documentName&gt;/main.json" from the folder (the
    /// model's folder is its type name in lower case, as the file lists name it) and starts it.
    /// </summary>
    public class LoadDocumentIC : InputCommand
    {
        private DocumentFolderType m_folderType;
        private string m_documentName;
        private Type m_documentType;

        public LoadDocumentIC(DocumentFolderType folderType, string documentName, Type documentType)
        {
            m_folderType = folderType;
            m_documentName = documentName;
            m_documentType = documentType;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            string content = FileSystem.instance.GetFileContent(m_folderType, model.GetType().Name.ToLower(), Facade.currentFolderNameABtesting, m_documentName, "main.json");
            Document document = content == null ? null : Loader.instance.LoadObjectFromString(content, m_documentType) as Document;
            if (document == null)
            {
                Debug.LogError("Document " + m_documentName + " could not be loaded");
                return new List<OutputCommand>();
            }
            model.activeDocument = document;
            return model.GetStartDocumentCommands();
        }
    }
}
