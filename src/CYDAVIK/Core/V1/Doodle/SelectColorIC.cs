using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Picks a colour: index 0 is the primary colour, any other the secondary.
    /// </summary>
    public class SelectColorIC : InputCommand
    {
        private int m_colorIndex;
        private Color m_color;

        public SelectColorIC(int colorIndex, Color color)
        {
            m_colorIndex = colorIndex;
            m_color = color;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand> { new SelectColorOC(m_colorIndex, m_color) };
        }
    }
}
