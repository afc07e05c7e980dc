/*
 * Creates a DrawingModel, installs it on the facade, and returns that new model's start commands.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Makes a DrawingModel the facade's model.
    /// </summary>
    public class CreateNewDrawingModelIC : InputCommand
    {
        protected override List<OutputCommand> Execute(Model model)
        {
            DrawingModel drawingModel = new DrawingModel();
            Facade.instance.SetNewModel(drawingModel);
            return drawingModel.GetStartModelCommands();
        }
    }
}
