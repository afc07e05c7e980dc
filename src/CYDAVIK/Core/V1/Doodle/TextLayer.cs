/*
 * Extends Layer with the text, font, size, position and offset of a text layer. CreateTextLayer
 * builds one with a texture of the rect's size filled with new Color(), which has every channel 0
 * and is therefore fully transparent. It stores the given colour and names both the layer and its
 * texture from the layer id.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class TextLayer : Layer
    {
        public TextLayer() : base()
        {
            this.color = Color.white;
        }

        [FontTexture]
        public Texture2D fontTexture { get; set; }

        public string text { get; set; }

        public Font ttfFont { get; set; }

        public int fontSize { get; set; }

        public Vector2 position { get; set; }

        public Vector2 offSet { get; set; }
        
        public override string ToString()
        {
            return $"Text {id}:Z={zOrder};{name} ";
        }

        public static TextLayer CreateTextLayer(
            Rect rect, Texture2D fontTexture, string text, Font ttfFont, int fontSize,
            Color color, Vector2 position, Vector2 offSet)
        {
            var layer = new TextLayer();
            layer.fontTexture = fontTexture;
            layer.text = text;
            layer.ttfFont = ttfFont;
            layer.fontSize = fontSize;
            layer.position = position;
            layer.offSet = offSet;
            layer.rect = rect;
            layer.color = color;
            layer.texture = CreateMonoColorTexture((int)rect.width, (int)rect.height, new Color());
            layer.name = "text " + layer.id;
            layer.texture.name = "txt_layer_" + layer.id;
            return layer;
        }
    }
}
