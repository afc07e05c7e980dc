using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Picks the tool to draw with, as a button of the tool palette does.
    /// </summary>
    public class SelectToolIC : InputCommand
    {
        private Tool m_tool;

        public SelectToolIC(Tool tool)
        {
            m_tool = tool;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand> { new SelectToolOC(m_tool) };
        }
    }
}
