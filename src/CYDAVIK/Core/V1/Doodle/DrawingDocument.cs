using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A drawing: its canvas size in pixels, its layers and the layer drawn on.
    /// </summary>
    public class DrawingDocument : Document
    {
        public int width { get; set; }

        public int height { get; set; }

        public LayerContainer layers { get; set; }

        public int selectedLayerId { get; set; }

        public Layer GetActiveLayer()
        {
            return layers.GetById(selectedLayerId);
        }
    }
}
