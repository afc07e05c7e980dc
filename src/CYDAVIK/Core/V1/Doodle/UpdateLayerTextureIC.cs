/*
 * Commits a stroke to the model: Execute writes the texture and both rects into the document's
 * layer, then emits UpdateLayerTextureOC so LayerViewSet swaps the view's texture and re-places
 * it.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Gives a layer a finished stroke's texture, placed at rect.
    /// </summary>
    public class UpdateLayerTextureIC : InputCommand
    {
        private Texture2D m_texture;
        private int m_layerId;
        private Rect m_rect;
        /// <summary>
        /// Stored only on the model's layer; the output command carries rect but not this rect.
        /// </summary>
        private Rect m_textureRect;

        public UpdateLayerTextureIC(Texture2D texture, int layerId, Rect rect, Rect textureRect)
        {
            m_texture = texture;
            m_layerId = layerId;
            m_rect = rect;
            m_textureRect = textureRect;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            // The cast requires the current model to be a DrawingModel whose document has its
            // layers set.
            Layer layer = ((DrawingModel)modelBase).GetDrawingDocument().layers.GetById(m_layerId);
            layer.texture = m_texture;
            layer.rect = m_rect;
            layer.textureRect = m_textureRect;
            return new List<OutputCommand> { new UpdateLayerTextureOC(m_layerId, m_texture, m_rect) };
        }
    }
}
