using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A colour picked: index 0 is the primary colour, any other the secondary.
    /// </summary>
    public class SelectColorOC : OutputCommand
    {
        public SelectColorOC()
        {
        }

        public SelectColorOC(int colorIndex, Color newColor)
        {
            this.colorIndex = colorIndex;
            this.newColor = newColor;
        }

        public int colorIndex { get; set; }

        public Color newColor { get; set; }
    }
}
