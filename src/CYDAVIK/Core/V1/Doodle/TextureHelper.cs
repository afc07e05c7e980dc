using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public static class TextureHelper
    {
        /// <summary>
        /// Writes the text into the texture from (x, y), each glyph taken from the font's atlas,
        /// tinted with the colour and laid over what is there. The last argument is not used:
        /// callers pass null.
        /// </summary>
        public static Texture2D DrawText(Texture2D texture, string text, int x, int y, Font font, Texture2D fontTexture, int fontSize, Color color, object options = null)
        {
            if (font == null || fontTexture == null || string.IsNullOrEmpty(text))
            {
                return texture;
            }
            int penX = x;
            foreach (char character in text)
            {
                CharacterInfo glyph;
                if (!font.GetCharacterInfo(character, out glyph, fontSize))
                {
                    continue;
                }
                int atlasX = (int)(glyph.uvBottomLeft.x * fontTexture.width);
                int atlasY = (int)(glyph.uvBottomLeft.y * fontTexture.height);
                for (int gy = 0; gy < glyph.glyphHeight; gy++)
                {
                    for (int gx = 0; gx < glyph.glyphWidth; gx++)
                    {
                        int tx = penX + glyph.minX + gx;
                        int ty = y + glyph.minY + gy;
                        if (tx < 0 || ty < 0 || tx >= texture.width || ty >= texture.height)
                        {
                            continue;
                        }
                        Color ink = color;
                        ink.a *= fontTexture.GetPixel(atlasX + gx, atlasY + gy).a;
                        texture.SetPixel(tx, ty, Layer.MixPixel(ink, texture.GetPixel(tx, ty)));
                    }
                }
                penX += glyph.advance;
            }
            texture.Apply();
            return texture;
        }
    }
}
