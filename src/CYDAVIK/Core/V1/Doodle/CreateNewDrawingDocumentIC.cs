/*
 * Replaces the model's active document with an empty one of the given size and returns the model's
 * start-of-document commands.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Starts a new drawing of this size with one transparent layer.
    /// </summary>
    public class CreateNewDrawingDocumentIC : InputCommand
    {
        private int m_width;
        private int m_height;

        public CreateNewDrawingDocumentIC(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var doc = new DrawingDocument { width = m_width, height = m_height, layers = new LayerContainer() };
            // The single layer spans the whole document and starts fully transparent.
            Layer layer = Layer.CreateLayer(new Rect(0, 0, m_width, m_height), null, new Color(0.5f, 0.5f, 0.5f, 0f));
            doc.layers.InsertLayerAboveLayer(layer, -1);
            doc.selectedLayerId = layer.id;
            model.activeDocument = doc;
            // The commands come from the model for the document just set, so the assignment must
            // come first.
            return model.GetStartDocumentCommands();
        }
    }
}
