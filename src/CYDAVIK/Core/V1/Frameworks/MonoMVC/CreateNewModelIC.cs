using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Keeps the model already set (the facade makes a plain one when there is none).
    /// </summary>
    public class CreateNewModelIC : InputCommand
    {
        protected override List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand>();
        }
    }
}
