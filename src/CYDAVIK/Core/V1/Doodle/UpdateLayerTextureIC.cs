using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Gives a layer a finished stroke's texture, placed at rect; undo puts the old one back.
    /// </summary>
    public class UpdateLayerTextureIC : InputCommand
    {
        private Texture2D m_texture;
        private int m_layerId;
        private Rect m_rect;
        private Rect m_textureRect;
        private Texture2D m_oldTexture;
        private Rect m_oldRect;
        private Rect m_oldTextureRect;

        public UpdateLayerTextureIC(Texture2D texture, int layerId, Rect rect, Rect textureRect)
        {
            m_texture = texture;
            m_layerId = layerId;
            m_rect = rect;
            m_textureRect = textureRect;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            Layer layer = ((DrawingModel)modelBase).GetDrawingDocument().layers.GetById(m_layerId);
            m_oldTexture = layer.texture;
            m_oldRect = layer.rect;
            m_oldTextureRect = layer.textureRect;
            return SetLayer(layer, m_texture, m_rect, m_textureRect);
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            Layer layer = ((DrawingModel)modelBase).GetDrawingDocument().layers.GetById(m_layerId);
            return SetLayer(layer, m_oldTexture, m_oldRect, m_oldTextureRect);
        }

        private List<OutputCommand> SetLayer(Layer layer, Texture2D texture, Rect rect, Rect textureRect)
        {
            layer.texture = texture;
            layer.rect = rect;
            layer.textureRect = textureRect;
            return new List<OutputCommand> { new UpdateLayerTextureOC(m_layerId, texture, rect) };
        }
    }
}
