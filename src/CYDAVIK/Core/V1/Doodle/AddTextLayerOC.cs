using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A text layer was added: its id, its label and whether its text is rasterized.
    /// </summary>
    public class AddTextLayerOC : OutputCommand
    {
        public AddTextLayerOC()
        {
        }

        public AddTextLayerOC(int layerId, string label, bool rasterize)
        {
            this.layerId = layerId;
            this.label = label;
            this.rasterize = rasterize;
        }

        public int layerId { get; set; }

        public string label { get; set; }

        public bool rasterize { get; set; }
    }
}
