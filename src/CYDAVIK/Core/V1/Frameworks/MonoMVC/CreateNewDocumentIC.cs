using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Makes a new document of the model's recommended type and starts it.
    /// </summary>
    public class CreateNewDocumentIC : InputCommand
    {
        protected override List<OutputCommand> Execute(Model model)
        {
            model.activeDocument = Activator.CreateInstance(model.GetRecomendedDocumentType()) as Document;
            return model.GetStartDocumentCommands();
        }
    }
}
