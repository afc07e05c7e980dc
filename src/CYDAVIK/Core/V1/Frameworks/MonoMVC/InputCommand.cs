using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A command run on the model; it returns the output commands to play on the view.
    /// </summary>
    public class InputCommand : SerializableObject
    {
        public InputCommand()
        {
        }

        /// <summary>
        /// Runs the command; a command that returns nothing gives an empty list.
        /// </summary>
        public List<OutputCommand> Invoke(Model model)
        {
            return Execute(model) ?? new List<OutputCommand>();
        }

        /// <summary>
        /// Undoes the command; one that cannot be undone gives an empty list.
        /// </summary>
        public List<OutputCommand> Revoke(Model model)
        {
            return UnExecute(model) ?? new List<OutputCommand>();
        }

        protected virtual List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand>();
        }

        protected virtual List<OutputCommand> UnExecute(Model model)
        {
            return new List<OutputCommand>();
        }

        public virtual bool IsCommandForHistory()
        {
            return false;
        }
    }
}
