using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Holds the active document; subclasses name the document type they work with and the
    /// output commands that start and end it.
    /// </summary>
    public class Model
    {
        public Document activeDocument { get; set; }

        public virtual Type GetRecomendedDocumentType()
        {
            return typeof(Document);
        }

        public virtual List<OutputCommand> GetStartModelCommands()
        {
            return new List<OutputCommand>();
        }

        public virtual List<OutputCommand> GetStartDocumentCommands()
        {
            return new List<OutputCommand>();
        }

        public virtual List<OutputCommand> GetEndDocumentCommands()
        {
            return new List<OutputCommand>();
        }
    }
}
