using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A layer was added to a document of this size.
    /// </summary>
    public class AddLayerOC : OutputCommand
    {
        public AddLayerOC()
        {
        }

        public AddLayerOC(Layer layer, int documentWidth, int documentHeight)
        {
            this.layer = layer;
            this.documentWidth = documentWidth;
            this.documentHeight = documentHeight;
        }

        public Layer layer { get; set; }

        public int documentWidth { get; set; }

        public int documentHeight { get; set; }
    }
}
