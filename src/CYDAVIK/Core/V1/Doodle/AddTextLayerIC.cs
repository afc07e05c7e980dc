/*
 * An undoable command that adds a text layer above the current selection and selects it. The
 * rasterize flag picks the kind of layer. A rasterized layer is a plain layer whose transparent
 * texture gets the text drawn into it. A dynamic layer is a TextLayer that also keeps the text,
 * font, size, colour, position and offset. Execute names the layer by kind and id and emits
 * AddLayerOC sized by layerRect, then AddTextLayerOC, then SelectLayerOC. UnExecute deletes the
 * layer and restores the previous selection, as AddLayerIC does.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class AddTextLayerIC : InputCommand
    {
        #region Data
        /// <summary>
        /// Set in Execute from the created layer; UnExecute deletes by this id.
        /// </summary>
        public int newLayerId
        {
            get;
            set;
        }
        Texture2D fontTexture
        {
            get;
            set;
        }
        Color color
        {
            get;
            set;
        }

        /// <summary>
        /// -1 means there was no previous selection to restore on undo.
        /// </summary>
        public int oldActiveLayerId
        {
            get;
            set;
        }
        
        public int fontSize { get; set; }

        public Rect layerRect
        {
            get; set;
        }
        public bool rasterize
        {
            get; set;
        }

        public string text
        {
            get; set;
        }

        /// <summary>
        /// Pixel position of the text inside the layer texture; DrawText gets it truncated to int,
        /// so (3.7, 2.2) becomes (3, 2).
        /// </summary>
        public Vector2 textOffset
        {
            get; set;
        }

        /// <summary>
        /// The TTF font passed to DrawText alongside fontTexture.
        /// </summary>
        UnityEngine.Font ttfFont;
        #endregion

        #region Init
        /// <summary>
        /// Leaves the text, fonts and rect unset.
        /// </summary>
        public AddTextLayerIC()
        {
            this.oldActiveLayerId = -1;
        }
        public AddTextLayerIC(Texture2D fontTexture, Vector2 textOffset, string text, UnityEngine.Font ttfFont, int fontSize, Color color, Rect layerRect, bool rasterize)
        {
            this.fontTexture = fontTexture;
            this.textOffset = textOffset;
            this.text = text;
            this.ttfFont = ttfFont;
            this.fontSize = fontSize;
            this.color = color;
            this.layerRect = layerRect;
            this.rasterize = rasterize;
            this.oldActiveLayerId = -1;

        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, newLayerId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var outputCommands = new List<OutputCommand>();

            DrawingModel model = modelBase as DrawingModel;
            DrawingDocument doc = model.GetDrawingDocument();
            if (doc.layers == null)
            {
                doc.layers = new LayerContainer();
            }

            // As with AddLayerIC, the previous selection is kept so it can be restored on undo.
            if (doc.layers.count > 0 
                && doc.selectedLayerId >= 0)
            {
                oldActiveLayerId = doc.GetActiveLayer().id;
            }

            // Both builders receive outputCommands but neither adds to it.
            Layer newLayer = rasterize ? CreateRasterizedLayer(outputCommands, doc, layerRect) : CreateTextLayer(outputCommands, doc, layerRect);
            newLayerId = newLayer.id;
            doc.layers.InsertLayerAboveLayer(newLayer, doc.selectedLayerId);
            doc.selectedLayerId = newLayer.id;
            // Set after insertion, using the id from creation; a rasterized layer with id 7
            // becomes "txt_rast_7", and AddTextLayerOC then receives "7:txt_rast_7".
            newLayer.name = "txt_" +(rasterize?"rast":"dynm")+"_" + newLayer.id;
            // Unlike AddLayerIC, this passes layerRect's size, truncated to int, instead of the
            // document size.
            outputCommands.Add(new AddLayerOC(newLayer, (int)layerRect.width, (int)layerRect.height));
            outputCommands.Add(new AddTextLayerOC(newLayerId, (newLayerId + ":" + newLayer.name), rasterize));
            outputCommands.Add(new SelectLayerOC(newLayer.id));
            return outputCommands;
        }

        private Layer CreateTextLayer(List<OutputCommand> commandList, DrawingDocument doc, Rect rect)
        {
            // The TextLayer keeps the source text data, and its texture is then replaced with the
            // DrawText result.
            TextLayer newLayer = TextLayer.CreateTextLayer(rect, fontTexture, text, ttfFont, fontSize, color, layerRect.position, textOffset);
            newLayer.texture = TextureHelper.DrawText(newLayer.texture, text, (int)textOffset.x, (int)textOffset.y, ttfFont, fontTexture, fontSize, color, null);
            // Texture name follows the pattern "text_<id>".
            newLayer.texture.name = "text_" + newLayer.id;

            return newLayer;
        }

        private Layer CreateRasterizedLayer(List<OutputCommand> commandList, DrawingDocument doc, Rect rect)
        {

            // Starts from a transparent texture; the text is drawn at textOffset inside the layer
            // texture.
            Layer newLayer = Layer.CreateLayer(rect, null, new Color(0.5f, 0.5f, 0.5f, 0f));
            // Only the pixels survive here; no text, font or offset is stored on the layer.
            newLayer.texture = TextureHelper.DrawText(newLayer.texture, text, (int)textOffset.x, (int)textOffset.y, ttfFont, fontTexture, fontSize, color, null);
            return newLayer;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;
            DrawingDocument doc = model.GetDrawingDocument();

            // With one layer or fewer, undo does nothing, so the only layer is never deleted.
            if (doc.layers.count <= 1)
            {
                return new List<OutputCommand>();
            }
            doc.layers.DeleteChildById(newLayerId);
            if (oldActiveLayerId > -1)
            {
                doc.selectedLayerId = oldActiveLayerId;
            }
            var output = new List<OutputCommand>();
            output.Add(new DeleteLayerOC(newLayerId));
            
            // Only re-selects when Execute recorded a previous layer.
            if (oldActiveLayerId > -1)
            {
                output.Add(new SelectLayerOC(oldActiveLayerId));
            
            }


            return output;
        }
    }

}
