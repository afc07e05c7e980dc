using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Picks the set of tool pictures by its id, as the tool-set button of the tool palette does.
    /// </summary>
    public class SelectToolContainerIC : InputCommand
    {
        private SerializableObject m_toolContainer;

        public SelectToolContainerIC(SerializableObject toolContainer)
        {
            m_toolContainer = toolContainer;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand> { new SelectToolContainerOC(m_toolContainer) };
        }
    }
}
