using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The paint tool's model: its document is a DrawingDocument.
    /// </summary>
    public class DrawingModel : Model
    {
        public DrawingDocument GetDrawingDocument()
        {
            return activeDocument as DrawingDocument;
        }

        public override Type GetRecomendedDocumentType()
        {
            return typeof(DrawingDocument);
        }

        /// <summary>
        /// The activity starts on the document, then its layers appear from the bottom up and the
        /// selected one is selected. A layer saved without its pixels starts transparent.
        /// </summary>
        public override List<OutputCommand> GetStartDocumentCommands()
        {
            DrawingDocument doc = GetDrawingDocument();
            var commands = new List<OutputCommand> { new StartActivityOC(doc) };
            if (doc.layers == null)
            {
                doc.layers = new LayerContainer();
            }
            foreach (Layer layer in doc.layers.children.Values.Cast<Layer>().OrderBy(l => l.zOrder))
            {
                if (layer.texture == null)
                {
                    layer.texture = Layer.CreateMonoColorTexture((int)layer.rect.width, (int)layer.rect.height, new Color(0.5f, 0.5f, 0.5f, 0f));
                }
                commands.Add(new AddLayerOC(layer, doc.width, doc.height));
            }
            commands.Add(new SelectLayerOC(doc.selectedLayerId));
            return commands;
        }
    }
}
