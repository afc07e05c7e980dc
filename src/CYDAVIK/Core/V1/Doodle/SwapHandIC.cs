using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Picks the hand that holds the tool, as the hand button of the tool palette does.
    /// </summary>
    public class SwapHandIC : InputCommand
    {
        private bool m_isLeftHand;

        public SwapHandIC(bool isLeftHand)
        {
            m_isLeftHand = isLeftHand;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand> { new SwapHandOC(m_isLeftHand) };
        }
    }
}
