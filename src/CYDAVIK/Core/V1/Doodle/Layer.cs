/*
 * Models a positioned, ordered image layer and the pixel work on it. It holds a texture, a canvas
 * rect, an optional source sub-rect, a z order and display flags. Static helpers create
 * plain-colour textures, copy textures pixel by pixel and composite them. All compositing runs
 * through MixPixel, which places the upper colour over the lower one using straight alpha.
 * MergeTwoLayers builds a new layer covering both source rects. It writes the lower layer first
 * and then blends the upper one on top, each resampled from its textureRect into its place.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class Layer : SerializableObject
    {
        public Layer()
        {
            color = Color.white;
        }

        public bool isHided { get; set; }

        public Color color { get; set; }

        public Rect rect { get; set; }

        public Rect textureRect { get; set; }

        public bool isMask { get; set; }

        public Texture2D texture { get; set; }

        public BlendMode blendMode { get; set; }

        public int zOrder { get; set; }

        public string tagMarker { get; set; }

        public DrawingMode drawingMode { get; set; }

        public override string ToString()
        {
            return $"{id}:Z={zOrder};{name} ";
        }

        /// <summary>
        /// The texture is deep copied, so the clone can be edited without touching this layer. The
        /// id is not copied here; LayerContainer.Clone sets it afterwards.
        /// </summary>
        public override SerializableObject Clone()
        {
            var layer = new Layer {
                isHided = isHided,
                color = color,
                rect = rect,
                isMask = isMask,
                texture = CloneTexture(texture),
                blendMode = blendMode,
                zOrder = zOrder,
                tagMarker = tagMarker,
                drawingMode = drawingMode,
                name = name,
            };
            return layer;
        }

        /// <summary>
        /// A given texture is used as is, not copied. Without one, a plain texture of the rect's
        /// truncated size is filled with monoColor. The names use the id the new layer already has.
        /// </summary>
        public static Layer CreateLayer(Rect rect, Texture2D tex, Color monoColor)
        {
            var layer = new Layer();
            if (tex != null)
            {
                layer.texture = tex;
            }
            else
            {
                layer.texture = CreateMonoColorTexture((int)rect.width,
                                                       (int)rect.height,
                                                       monoColor);
            }
            layer.name = "new " + layer.id;
            layer.rect = rect;
            layer.texture.name = "new_layer_" + layer.id;
            return layer;
        }

        public static Texture2D CreateMonoColorTexture(int width, int height, Color clr)
        {
            var texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            Drawing.FillTextureOneColor(texture, clr);
            return texture;
        }

        /// <summary>
        /// Overwrites every pixel of the layer texture with the same position from
        /// oneActionTexture. That texture must be at least as large. The loop variable named y runs
        /// over width and serves as the x coordinate.
        /// </summary>
        public void CopyTextureToLayer(Texture2D oneActionTexture, BlendMode brushBlendMode)
        {
            var width = texture.width;
            var height = texture.height;
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    texture.SetPixel(y, x, oneActionTexture.GetPixel(y, x));
                }
            }
            name = "copy " + id;
            texture.Apply();
        }

        /// <summary>
        /// Composites oneActionTexture over the layer texture pixel by pixel with MixPixel, over
        /// the layer texture's full size.
        /// </summary>
        public void MergeUp(Texture2D oneActionTexture, BlendMode brushBlendMode)
        {
            var width = texture.width;
            var height = texture.height;
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    texture.SetPixel(y, x,
                        MixPixel(
                            oneActionTexture.GetPixel(y, x),
                            texture.GetPixel(y, x)));
                }
            }
            name = "merUp " + id;
            texture.Apply();
        }

        /// <summary>
        /// The result takes the size of texAbove, and texBelow is read at the same coordinates.
        /// Each pixel is MixPixel of above over below.
        /// </summary>
        public static Texture2D MergeTwoTexture(Texture2D texAbove, Texture2D texBelow,
            BlendMode blendMode = BlendMode.NORMAL)
        {
            var width = texAbove.width;
            var height = texAbove.height;
            var texMerged = new Texture2D(width, height, TextureFormat.ARGB32, false);
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    texMerged.SetPixel(y, x,
                        MixPixel(
                            texAbove.GetPixel(y, x),
                            texBelow.GetPixel(y, x)));
                }
            }
            texMerged.Apply();
            return texMerged;
        }

        /// <summary>
        /// Copies pixel by pixel into a new ARGB32 texture without mipmaps and keeps the name, so
        /// any source format ends up as ARGB32.
        /// </summary>
        public static Texture2D CloneTexture(Texture2D originalTexture)
        {
            var width = originalTexture.width;
            var height = originalTexture.height;
            Texture2D clonnedTex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            clonnedTex.name = originalTexture.name;
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    clonnedTex.SetPixel(y, x, originalTexture.GetPixel(y, x));
                }
            }
            clonnedTex.Apply();
            return clonnedTex;
        }

        /// <summary>
        /// Copies pixels of texture into texMerged at the same coordinates, starting at the dx and
        /// dy offsets and running for the texture's width and height.
        /// </summary>
        static void RecpaleTextureAreaWithDisplacment(Texture2D texture, Texture2D texMerged, int dx, int dy)
        {
            var width = texture.width + dx;
            var height = texture.height + dy;

            for (int y = dx; y < width; y++)
            {
                for (int x = dy; x < height; x++)
                {
                    texMerged.SetPixel(y, x, texture.GetPixel(y, x));
                }
            }

        }

        /// <summary>
        /// Fills the destination rect upRect in texMerged with a bilinear sample of the source
        /// sub-rect upTexRect, overwriting what was there. For upRect width 20 and a full 40-pixel
        /// source, destination x=10 maps to u=0.025, so the source is scaled down by 2.
        /// </summary>
        static void RecpaleTextureAreaInRect(Texture2D texture, Texture2D texMerged, Rect upRect, Rect upTexRect)
        {
            Rect texUVsRect = new Rect(upTexRect.x / texture.width,
                                      upTexRect.y / texture.height,
                                      upTexRect.width / texture.width,
                                      upTexRect.height / texture.height);
            var x1 = (int)upRect.x;
            var y1 = (int)upRect.y;
            var x2 = (int)upRect.width + x1;
            var y2 = (int)upRect.height + y1;
            for (int x = x1; x < x2; x++)
            {
                for (int y = y1; y < y2; y++)
                {
                    // Adding 0.5 samples at pixel centres, so the first and last pixels map inside
                    // the source rect, not onto its edges.
                    float ux = (x + 0.5f - upRect.x) / upRect.width;
                    float uy = (y + 0.5f - upRect.y) / upRect.height;
                    float tux = texUVsRect.x + ux * texUVsRect.width;
                    float tuy = texUVsRect.y + uy * texUVsRect.height;
                    texMerged.SetPixel(x, y, texture.GetPixelBilinear(tux, tuy));
                }
            }
        }

        static void MergeTextureAreaWithDisplacment(Texture2D texture, Texture2D texMerged, int dx, int dy)
        {
            var width = texture.width + dx;
            var height = texture.height + dy;
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    texMerged.SetPixel(y, x,
                        MixPixel(texture.GetPixel(y, x),
                                  texMerged.GetPixel(y, x)));
                }
            }
        }
        /// <summary>
        /// Same mapping as RecpaleTextureAreaInRect, but each sample is composited over the
        /// existing pixel with MixPixel instead of replacing it.
        /// </summary>
        static void MergeTextureInRect(Texture2D texture, Texture2D texMerged, Rect upRect, Rect upTexRect)
        {
            Rect texUVsRect = new Rect(upTexRect.x / texture.width,
                                      upTexRect.y / texture.height,
                                      upTexRect.width / texture.width,
                                      upTexRect.height / texture.height);

            var x1 = (int)upRect.x;
            var y1 = (int)upRect.y;
            var x2 = (int)upRect.width + x1;
            var y2 = (int)upRect.height + y1;
            for (int x = x1; x < x2; x++)
            {
                for (int y = y1; y < y2; y++)
                {
                    float ux = (x + 0.5f - upRect.x) / upRect.width;
                    float uy = (y + 0.5f - upRect.y) / upRect.height;
                    float tux = texUVsRect.x + ux * texUVsRect.width;
                    float tuy = texUVsRect.y + uy * texUVsRect.height;
                    Color c = MixPixel(texture.GetPixelBilinear(tux, tuy),
                                       texMerged.GetPixel(x, y));
                    texMerged.SetPixel(x, y, c);
                }
            }
        }

        /// <summary>
        /// True only when the texture size equals the rect size after truncation, so drawing maps
        /// texels one to one.
        /// </summary>
        public bool IsPixelPerfect()
        {
            var widthsetOk = texture.width == (int)rect.width;
            var heightOk = texture.height == (int)rect.height;
            return widthsetOk && heightOk;
        }

        /// <summary>
        /// Returns a texture the size of the embracing rect of both layer rects, starting fully
        /// transparent. The lower layer is written first and the upper one blended over it.
        /// Reversing this order would let the lower layer erase the upper one. Each layer is offset
        /// by its position relative to the merged rect's origin.
        /// </summary>
        public static Texture2D MergeDrawingTextureToLayer(Texture2D texAbove,
                                                Rect rectAbove, Rect rectAboveTexture,
                                                Texture2D texBelow, Rect rectBelow, Rect rectBelowTexture)
        {
            // A default Rect means no sub-rect was set, so the whole texture is the source.
            if (rectAboveTexture == default(Rect))
                rectAboveTexture = new Rect(0, 0, texAbove.width, texAbove.height);
            if (rectBelowTexture == default(Rect))
                rectBelowTexture = new Rect(0, 0, texBelow.width, texBelow.height);
            var newLayerRect = rectAbove.GetEmbracingRect(rectBelow);
            var texMerged = CreateMonoColorTexture((int)newLayerRect.width,
                                                   (int)newLayerRect.height,
                                                   new Color(0.5f, 0.5f, 0.5f, 0));
            RecpaleTextureAreaInRect(texBelow, texMerged,
                        new Rect(rectBelow.x - newLayerRect.x,
                                  rectBelow.y - newLayerRect.y,
                                  rectBelow.width, rectBelow.height),
                        rectBelowTexture);
            MergeTextureInRect(texAbove, texMerged,
                        new Rect(rectAbove.x - newLayerRect.x,
                                  rectAbove.y - newLayerRect.y,
                                  rectAbove.width, rectAbove.height),
                        rectAboveTexture);
            texMerged.Apply();
            return texMerged;
        }

        public static Layer MergeTwoLayers(Layer layerAbove, Layer layerBelow)
        {
            var newLayerRect = layerAbove.rect.GetEmbracingRect(layerBelow.rect);
            var texMerged = MergeDrawingTextureToLayer(layerAbove.texture,
                                        layerAbove.rect, layerAbove.textureRect,
                                        layerBelow.texture, layerBelow.rect, layerBelow.textureRect);
            // Because texMerged is not null, CreateLayer keeps it and does not use the colour
            // argument.
            var layerNew = CreateLayer(newLayerRect, texMerged,
                                        new Color(0.5f, 0.5f, 0.5f, 0));
            layerNew.name = "merTwo: " + layerAbove.id + "+" + layerBelow.id;
            return layerNew;
        }

        /// <summary>
        /// Places cAbove over cBelow with straight alpha. If either alpha is zero, the other colour
        /// is returned unchanged. Above (1,0,0,0.5) over below (0,0,1,1) gives alpha 1, ka 0.5, kb
        /// 0.5 and result (0.5,0,0.5,1).
        /// </summary>
        public static Color MixPixel(Color cAbove, Color cBelow)
        {
            if (cBelow.a == 0)
            {
                return cAbove;
            }
            else if (cAbove.a == 0)
            {
                return cBelow;
            }
            else
            {
                var alpha = cAbove.a + cBelow.a - cAbove.a * cBelow.a;
                var ka = cAbove.a / alpha;
                var kb = (1 - cAbove.a) * cBelow.a / alpha;

                var mixC = new Color(
                    cAbove.r * ka + kb * cBelow.r,
                    cAbove.g * ka + kb * cBelow.g,
                    cAbove.b * ka + kb * cBelow.b,
                    alpha);
                return mixC;
            }
        }

        /// <summary>
        /// Both textures must have the same size; otherwise it logs an error and changes neither.
        /// Each above pixel is composited into below and then set to transparent grey, which leaves
        /// the upper texture empty.
        /// </summary>
        public static void MoveTextureToSecondTextureAndClear(Texture2D textureAbove, Texture2D textureBellow)
        {
            if (textureAbove.width != textureBellow.width ||
                textureAbove.height != textureBellow.height)
            {
                Debug.LogError("Textures are not the same!");
                return;
            }
            var colorsAbove = textureAbove.GetPixels();
            var colorsBelow = textureBellow.GetPixels();
            for (int i = 0; i < colorsAbove.Length; i++)
            {
                colorsBelow[i] = MixPixel(colorsAbove[i], colorsBelow[i]);
                colorsAbove[i] = new Color(0.5f, 0.5f, 0.5f, 0);//clear first texture
            }
            textureAbove.SetPixels(colorsAbove);
            textureBellow.SetPixels(colorsBelow);
            textureAbove.Apply();
            textureBellow.Apply();
        }

        /// <summary>
        /// Keeps each pixel's alpha but replaces its RGB with the given colour. The Color32
        /// conversion rounds the channels to bytes.
        /// </summary>
        public static void PaintOneColorAndKeepTransparency(Texture2D texture, Color color)
        {
            var color32 = (Color32)color;
            var texColors = texture.GetPixels32();
            for (int i = 0; i < texColors.Length; i++)
            {
                color32.a = texColors[i].a;
                texColors[i] = color32;
            }
            texture.SetPixels32(texColors);
            texture.Apply();
        }
    }
}
