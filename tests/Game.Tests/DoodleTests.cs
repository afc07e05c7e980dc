using System.Linq;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DoodleTests : SceneTest
    {
        static readonly Color Red = new Color(1, 0, 0, 1);

        /// <summary>Loads the painting scene through the player's scene file.</summary>
        static DrawingController OpenDrawing()
        {
            Engine.SceneBuilders[DrawingExampleScene.NAME] = DrawingExampleScene.Build;
            Application.LoadLevel(DrawingExampleScene.NAME);
            Engine.RunFrames(2);
            return DrawingController.instance;
        }

        static DrawingDocument Document { get { return ((DrawingModel)Facade.instance.CurrentModel).GetDrawingDocument(); } }
        static Texture2D ActiveLayer { get { return Document.GetActiveLayer().texture; } }

        /// <summary>A pointer over the texture pixel (x, y) of the 640x480 surface centred on the screen's origin.</summary>
        static PointerEventData Pointer(float x, float y) { return new PointerEventData(null) { position = new Vector2(x - 320, y - 240) }; }

        static void Stroke(Tool tool, Color color, params Vector2[] points)
        {
            var controller = DrawingController.instance;
            Facade.instance.Run(new SelectToolIC(tool));
            Facade.instance.Run(new SelectColorIC(0, color));
            controller.OnPointerDown(Pointer(points[0].x, points[0].y));
            foreach (var p in points.Skip(1)) controller.OnDrag(Pointer(p.x, p.y));
            var last = points[points.Length - 1];
            controller.OnPointerUp(Pointer(last.x, last.y));
        }

        [Fact]
        public void J19_OpenADrawing_LoadsDoc1WithItsCanvasAndLayer()
        {
            var controller = OpenDrawing();
            Assert.Equal(640, Document.width);
            Assert.Equal(480, Document.height);
            Assert.Equal(640, controller.width);
            var view = LayerViewSet.instance.GetActiveLayerView();
            Assert.Single(LayerViewSet.instance.GetAllLayers());
            Assert.Equal(640, view.texture.width);
            Assert.Equal(0, ActiveLayer.GetPixel(10, 10).a);
            Assert.Equal(Color.white, GameObject.Find("Back").GetComponent<Image>().sprite.texture.GetPixel(5, 5));
        }

        [Fact]
        public void J20_Paint_EachToolChangesTheActiveLayerWhereTheStrokeWent()
        {
            OpenDrawing();
            // Brush: the line is painted, the rest untouched.
            Stroke(new CircleBrushTool(0, 8, 0.5f, false), Red, new Vector2(100, 100), new Vector2(200, 100));
            Assert.Equal(Red.r, ActiveLayer.GetPixel(150, 100).r, 2);
            Assert.True(ActiveLayer.GetPixel(150, 100).a > 0.3f);
            Assert.Equal(0, ActiveLayer.GetPixel(150, 130).a);
            Assert.Equal(0, ActiveLayer.GetPixel(300, 100).a);
            // The drawing surface is cleared once the stroke is on the layer.
            Assert.Equal(0, DrawingController.instance.GetComponent<Image>().sprite.texture.GetPixel(150, 100).a);

            // Textured brush: its mask's transparent half paints nothing.
            var mask = new Texture2D(2, 1);
            mask.SetPixel(0, 0, Color.white);
            mask.SetPixel(1, 0, Color.clear);
            mask.wrapMode = TextureWrapMode.Clamp;
            Stroke(new CircleBrushTexturedTool(1, 10, 0.5f, mask), Color.blue, new Vector2(100, 300), new Vector2(100, 300));
            Assert.True(ActiveLayer.GetPixel(95, 300).b > 0.9f);
            Assert.True(ActiveLayer.GetPixel(106, 300).a < 0.01f);

            // Crayon: one-pixel line in the primary colour; leaving the canvas ends it.
            Stroke(new CrayonWithMasking(2, 1), Color.green, new Vector2(10, 400), new Vector2(30, 400), new Vector2(-5, 400), new Vector2(40, 400));
            Assert.Equal((Color32)Color.green, (Color32)ActiveLayer.GetPixel(20, 400));
            Assert.Equal(0, ActiveLayer.GetPixel(20, 401).a);
            Assert.Equal(0, ActiveLayer.GetPixel(35, 400).a);

            // Eraser: the paint under it goes.
            Stroke(new EraserTool(3, 8, 0.9f), Color.white, new Vector2(150, 100), new Vector2(150, 100));
            Assert.True(ActiveLayer.GetPixel(150, 100).a < 0.2f);
            Assert.True(ActiveLayer.GetPixel(110, 100).a > 0.3f);

            // Bucket: the transparent area around the click fills, the paint stays.
            Stroke(new BucketTool(4, false, 0), Color.yellow, new Vector2(500, 50));
            Assert.Equal((Color32)Color.yellow, (Color32)ActiveLayer.GetPixel(600, 450));
            Assert.Equal((Color32)Color.green, (Color32)ActiveLayer.GetPixel(20, 400));

            // Dropper: the colour under it becomes the primary colour.
            Stroke(new DropperTool(5, 1), Color.black, new Vector2(20, 400));
            Assert.Equal((Color32)Color.green, (Color32)DrawingController.instance.primaryColor);

            // Masked brush: only where the mask layer is opaque.
            var maskLayer = Layer.CreateMonoColorTexture(640, 480, Color.clear);
            for (int y = 0; y < 480; y++) for (int x = 0; x < 320; x++) maskLayer.SetPixel(x, y, Color.white);
            Facade.instance.Run(new AddLayerIC(maskLayer, true));
            Stroke(new BrushWithMasking(6, 5, 1f, false), Red, new Vector2(300, 200), new Vector2(340, 200));
            Assert.True(ActiveLayer.GetPixel(310, 200).g < 0.5f);
            Assert.Equal(0, ActiveLayer.GetPixel(330, 200).a);
        }

        [Fact]
        public void J21_Layers_AddSelectRecolourAndUndo()
        {
            OpenDrawing();
            int canvas = Document.selectedLayerId;
            var image = new AddLayerIC(Layer.CreateMonoColorTexture(64, 64, Color.blue), new Rect(10, 10, 64, 64));
            var colour = new AddLayerIC(new Color(0, 1, 0, 0.5f));
            var font = new Font { characterInfo = new[] { new CharacterInfo { index = 'H', advance = 5, glyphWidth = 4, glyphHeight = 4 } } };
            var text = new AddTextLayerIC(Layer.CreateMonoColorTexture(4, 4, Color.white), new Vector2(2, 2), "HH", font, 12, Red, new Rect(0, 0, 32, 16), false);
            Facade.instance.Run(image);
            Facade.instance.Run(colour);
            Facade.instance.Run(text);

            var views = LayerViewSet.instance.GetAllLayers();
            Assert.Equal(new[] { canvas, image.newLayerId, colour.newLayerId, text.newLayerId }, views.Select(v => v.layer.id).ToArray());
            Assert.Equal(new[] { 0, 1, 2, 3 }, views.Select(v => v.layer.zOrder).ToArray());
            Assert.Equal(new[] { 0, 1, 2, 3 }, views.Select(v => v.transform.GetSiblingIndex()).ToArray());
            Assert.Equal(text.newLayerId, LayerViewSet.instance.activeLayerId);
            Assert.Equal(64, views[1].texture.width);
            Assert.Equal(0.5f, views[2].texture.GetPixel(3, 3).a, 2);
            var glyphs = views[3].texture;
            Assert.Equal((Color32)Red, (Color32)glyphs.GetPixel(3, 3));
            Assert.Equal((Color32)Red, (Color32)glyphs.GetPixel(8, 3));
            Assert.Equal(0, glyphs.GetPixel(6, 3).a);

            var recolour = new ChangeLayerColorIC(colour.newLayerId, Red);
            Facade.instance.Run(recolour);
            Assert.Equal(Red, views[2].GetComponent<Image>().color);
            Facade.instance.Undo(recolour);
            Assert.Equal(Color.white, views[2].GetComponent<Image>().color);

            Facade.instance.Undo(text);
            Facade.instance.Undo(colour);
            Assert.Equal(image.newLayerId, LayerViewSet.instance.activeLayerId);
            Facade.instance.Undo(image);
            Engine.Step();
            Assert.Single(LayerViewSet.instance.GetAllLayers());
            Assert.Equal(canvas, LayerViewSet.instance.activeLayerId);

            // The last layer is never undone.
            var only = new AddLayerIC(Color.red);
            Facade.instance.Run(only);
            Facade.instance.Undo(only);
            Facade.instance.Undo(only);
            Assert.Single(Document.layers.children);
        }

        [Fact]
        public void J22_ToolCursor_FollowsThePointerWithTheToolAndColour()
        {
            var controller = OpenDrawing();
            Facade.instance.Run(new SelectToolIC(new CircleBrushTool(0, 4, 0.5f, false)));
            Facade.instance.Run(new SelectColorIC(0, Red));
            var cursor = ActiveToolView.instance;
            var picture = cursor.transform.Find("ToolCursor(Clone)");
            Assert.NotNull(picture);
            Assert.Equal(picture.Find("HotSpot"), cursor.hotSpot);
            Assert.Equal(Red, picture.GetComponent<Image>().material.color);

            controller.OnPointerDown(Pointer(100, 100));
            controller.OnDrag(Pointer(120, 110));
            Assert.Equal(new Vector3(-200, -130, 0), cursor.transform.position);
            controller.OnPointerUp(Pointer(120, 110));
        }

        [Fact]
        public void Doodle_FillBordersInsertedLayerOrderAndStrokesOffTheCanvas()
        {
            // A fill stops at a ring of another colour.
            var pixels = new Color32[25];
            for (int i = 0; i < 5; i++) { pixels[i] = pixels[20 + i] = pixels[i * 5] = pixels[i * 5 + 4] = Color.black; }
            TextureUtilities.FloodFill(2, 2, 5, 5, new Color32(0, 0, 0, 0), Color.red, ref pixels);
            Assert.Equal(9, pixels.Count(p => p.r == 255 && p.g == 0));
            Assert.Equal(16, pixels.Count(p => p.Equals((Color32)Color.black)));

            // A layer inserted above the bottom one goes right above it; those higher move up.
            var layers = new LayerContainer();
            var bottom = new Layer(); var middle = new Layer(); var top = new Layer(); var added = new Layer();
            layers.InsertLayerAboveLayer(bottom, -1);
            layers.InsertLayerAboveLayer(middle, bottom.id);
            layers.InsertLayerAboveLayer(top, middle.id);
            layers.InsertLayerAboveLayer(added, bottom.id);
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { bottom, added, middle, top }.Select(l => l.zOrder).ToArray());
            Assert.Equal(added, layers.GetLayerAbove(bottom.id));

            // A stroke that leaves the canvas paints up to its edge.
            OpenDrawing();
            Stroke(new CircleBrushTool(0, 6, 0.5f, false), Red, new Vector2(630, 240), new Vector2(700, 240));
            Assert.True(ActiveLayer.GetPixel(639, 240).a > 0.3f);
            Assert.Equal(0, ActiveLayer.GetPixel(620, 240).a);
        }
    }
}
