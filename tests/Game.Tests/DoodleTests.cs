/*
 * Drives the painting example through its scene file, its palette buttons and the
 * DrawingController pointer handlers. Results are read back from the document's active layer
 * texture, the layer views and the tool cursor. OpenDrawing registers the scene builder and loads
 * the level, and Document and ActiveLayer go through Facade.instance.CurrentModel, so a test must
 * call OpenDrawing before it reads or paints. Pointer turns a texture pixel into screen space for
 * a 640x480 surface centred on the origin. Stroke and StrokeWith feed a press, drags and a release
 * to the controller. The last test also checks the flood fill and layer insertion order directly,
 * before opening the scene.
 */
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
            // The builder is registered under the scene's name before LoadLevel, and two frames
            // run before the controller instance is read.
            Engine.SceneBuilders[DrawingExampleScene.NAME] = DrawingExampleScene.Build;
            Application.LoadLevel(DrawingExampleScene.NAME);
            Engine.RunFrames(2);
            return DrawingController.instance;
        }

        static DrawingDocument Document { get { return ((DrawingModel)Facade.instance.CurrentModel).GetDrawingDocument(); } }
        static Texture2D ActiveLayer { get { return Document.GetActiveLayer().texture; } }

        /// <summary>A pointer over the texture pixel (x, y) of the 640x480 surface centred on the screen's origin.</summary>
        static PointerEventData Pointer(float x, float y) { return new PointerEventData(null) { position = new Vector2(x - 320, y - 240) }; }

        /// <summary>A press, drags and a release on the drawing surface.</summary>
        static void Stroke(params Vector2[] points)
        {
            // Needs at least one point. The first point is the press, every later one is a drag,
            // and the last is sent again as the release. A single point gives a press and release
            // at the same spot, which is how the bucket and dropper are clicked.
            var controller = DrawingController.instance;
            controller.OnPointerDown(Pointer(points[0].x, points[0].y));
            foreach (var p in points.Skip(1)) controller.OnDrag(Pointer(p.x, p.y));
            var last = points[points.Length - 1];
            controller.OnPointerUp(Pointer(last.x, last.y));
        }

        /// <summary>A tap on a palette button.</summary>
        static void Click(string button)
        {
            // Buttons are found by name under the Palette object, and one engine step follows each
            // click before the test reads or paints.
            GameObject.Find("Palette").transform.Find(button).GetComponent<Button>().OnPointerClick(new PointerEventData(null));
            Engine.Step();
        }

        /// <summary>The view sits at the rect, in the pixels of the 640x480 canvas centred on its parent.</summary>
        static void AssertAt(LayerView view, Rect rect)
        {
            // Size is compared with sizeDelta, and the rect centre, shifted by half the canvas,
            // with localPosition. A 40x30 rect at (50, 60) has centre (70, 75), so its local
            // position is (-250, -165).
            Assert.Equal(rect.size, ((RectTransform)view.transform).sizeDelta);
            Assert.Equal((Vector3)(rect.center - new Vector2(320, 240)), view.transform.localPosition);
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
            // The new layer starts transparent, while the Back image shows white.
            Assert.Equal(0, ActiveLayer.GetPixel(10, 10).a);
            Assert.Equal(Color.white, GameObject.Find("Back").GetComponent<Image>().sprite.texture.GetPixel(5, 5));
        }

        [Fact]
        public void J20_Paint_EachToolFromItsButtonChangesTheActiveLayerWhereTheStrokeWent()
        {
            OpenDrawing();
            // The first press paints with the scene's first tool and colour: the brush, red.
            Stroke(new Vector2(100, 100), new Vector2(200, 100));
            // Pixel 150 lies on the stroke from 100 to 200 and is red with some alpha. The pixel
            // 30 rows above it and pixel 300, past the stroke's end, stay transparent.
            Assert.Equal(1f, ActiveLayer.GetPixel(150, 100).r, 2);
            Assert.True(ActiveLayer.GetPixel(150, 100).a > 0.3f);
            Assert.Equal(0, ActiveLayer.GetPixel(150, 130).a);
            Assert.Equal(0, ActiveLayer.GetPixel(300, 100).a);
            // The drawing surface is cleared once the stroke is on the layer.
            Assert.Equal(0, DrawingController.instance.GetComponent<Image>().sprite.texture.GetPixel(150, 100).a);

            Click("TexturedBrush");
            Click("Color2");
            // A stroke with two equal points paints one dab. Colour 2 gives blue here, as the
            // layer and cursor tests also show.
            Stroke(new Vector2(100, 300), new Vector2(100, 300));
            Assert.True(ActiveLayer.GetPixel(100, 300).b > 0.9f);

            // Crayon: one-pixel line in the primary colour; leaving the canvas ends it.
            Click("Crayon");
            Click("Color1");
            // The line is drawn from 10 to 30, then runs off the canvas at -5, and the drag back
            // to 40 paints nothing. So x 20 is green and x 35 stays clear, and since the line is
            // one pixel high, row 401 stays clear too.
            Stroke(new Vector2(10, 400), new Vector2(30, 400), new Vector2(-5, 400), new Vector2(40, 400));
            Assert.Equal((Color32)Color.green, (Color32)ActiveLayer.GetPixel(20, 400));
            Assert.Equal(0, ActiveLayer.GetPixel(20, 401).a);
            Assert.Equal(0, ActiveLayer.GetPixel(35, 400).a);

            // Eraser: the paint under it goes.
            Click("Eraser");
            // Erasing at 150 clears the centre of the first stroke, while x 110, outside the
            // eraser, keeps its paint.
            Stroke(new Vector2(150, 100), new Vector2(150, 100));
            Assert.True(ActiveLayer.GetPixel(150, 100).a < 0.2f);
            Assert.True(ActiveLayer.GetPixel(110, 100).a > 0.3f);

            // Bucket: the transparent area around the click fills, the paint stays.
            Click("Bucket");
            Click("Color3");
            // The click at (500, 50) fills the connected transparent area out to (600, 450), and
            // the green crayon pixel keeps its colour.
            Stroke(new Vector2(500, 50));
            Assert.Equal((Color32)Color.yellow, (Color32)ActiveLayer.GetPixel(600, 450));
            Assert.Equal((Color32)Color.green, (Color32)ActiveLayer.GetPixel(20, 400));

            // Dropper: the colour under it becomes the primary colour.
            Click("Dropper");
            Click("Color4");
            // Colour 4 is chosen first, and the dropper on the green crayon pixel then replaces it
            // as the primary colour.
            Stroke(new Vector2(20, 400));
            Assert.Equal((Color32)Color.green, (Color32)DrawingController.instance.primaryColor);

            // Masked brush, with no mask layer: everywhere.
            Click("MaskedBrush");
            Click("Color0");
            Stroke(new Vector2(300, 200), new Vector2(340, 200));
            // Colour 0 is red, so the painted pixel's green channel falls below 0.6.
            Assert.True(ActiveLayer.GetPixel(320, 200).g < 0.6f);
        }

        [Fact]
        public void J21_Layers_AddedFromTheirButtonsSitAtTheirRectsRecolourAndUndo()
        {
            OpenDrawing();
            // The canvas layer's id is kept for the order check and the final undo.
            int canvas = Document.selectedLayerId;
            Click("AddImageLayer");
            var image = LayerViewSet.instance.GetActiveLayerView();
            // The image layer starts as a 40x30 rect at (50, 60). After a stroke on it, its view
            // moves and resizes to the layer's new rect, and the texture width follows the rect.
            AssertAt(image, new Rect(50, 60, 40, 30));
            // A stroke on it: its view follows the layer's new rect and texture.
            Stroke(new Vector2(60, 70), new Vector2(80, 70));
            AssertAt(image, Document.GetActiveLayer().rect);
            Assert.Equal(Document.GetActiveLayer().rect.width, image.texture.width);

            Click("Color2");
            Click("AddColorLayer");
            var colour = LayerViewSet.instance.GetActiveLayerView();
            // A colour layer covers the whole canvas and is filled with the primary colour, blue
            // here.
            AssertAt(colour, new Rect(0, 0, 640, 480));
            Assert.Equal((Color32)Color.blue, (Color32)colour.texture.GetPixel(3, 3));

            Click("AddTextLayer");
            var text = LayerViewSet.instance.GetActiveLayerView();
            AssertAt(text, new Rect(100, 300, 40, 16));
            // Views are kept in creation order from bottom to top, and their sibling indices
            // match, 0 to 3.
            Assert.Equal(new[] { canvas, image.layer.id, colour.layer.id, text.layer.id }, LayerViewSet.instance.GetAllLayers().Select(v => v.layer.id).ToArray());
            Assert.Equal(new[] { 0, 1, 2, 3 }, LayerViewSet.instance.GetAllLayers().Select(v => v.transform.GetSiblingIndex()).ToArray());

            var before = text.GetComponent<Image>().color;
            Click("Color0");
            Click("RecolorLayer");
            Assert.Equal(Color.red, text.GetComponent<Image>().color);
            Click("Undo");
            Assert.Equal(before, text.GetComponent<Image>().color);

            // Two more undos leave the image layer active. One further undo, followed by a step,
            // leaves only the canvas layer, selected.
            Click("Undo");
            Click("Undo");
            Assert.Equal(image.layer.id, LayerViewSet.instance.activeLayerId);
            Click("Undo");
            Engine.Step();
            Assert.Single(LayerViewSet.instance.GetAllLayers());
            Assert.Equal(canvas, LayerViewSet.instance.activeLayerId);
        }

        [Fact]
        public void J22_ToolCursor_EachToolsPictureTintedMirroredByTheHandAndFollowingThePointer()
        {
            var controller = OpenDrawing();
            var cursor = ActiveToolView.instance;
            Click("ToolSet");
            // Clicking each tool in the scene's list puts a clone of that tool's picture under the
            // cursor.
            foreach (var tool in DrawingExampleScene.ToolNames)
            {
                Click(tool);
                Assert.NotNull(cursor.transform.Find(tool + "(Clone)"));
            }
            Click("Brush");
            Click("Color2");
            var picture = cursor.transform.Find("Brush(Clone)");
            // The cursor's hot spot is the HotSpot child of the brush picture, and the picture's
            // material is tinted with the primary colour.
            Assert.Equal(picture.Find("HotSpot"), cursor.hotSpot);
            Assert.Equal(Color.blue, picture.GetComponent<Image>().material.color);
            // Hand mirrors the picture: x scale becomes -1, and a second click sets it back to 1.
            Click("Hand");
            Assert.Equal(-1f, picture.localScale.x);
            Click("Hand");
            Assert.Equal(1f, picture.localScale.x);

            controller.OnPointerDown(Pointer(100, 100));
            controller.OnDrag(Pointer(120, 110));
            // The cursor follows the dragged pointer. Pixel (120, 110) is screen (-200, -130).
            Assert.Equal(new Vector3(-200, -130, 0), cursor.transform.position);
            controller.OnPointerUp(Pointer(120, 110));
        }

        [Fact]
        public void J55_AndroidPathTest_ItsButtonsLoadThePictureAndTheDocuments()
        {
            // Each GUI button of the AndroidPathTest component loads one file into its tex or sss
            // field, and the test reads those fields by name.
            var tool = new GameObject("AndroidPathTest").AddComponent<AndroidPathTest>();
            Engine.Step();
            PressGUI("load png");
            Assert.Equal(640, Field<Texture>(tool, "tex").width);
            PressGUI("load xml");
            Assert.Contains("\"name\": \"doc_1\"", Field<string>(tool, "sss"));
            PressGUI("FileSystem GetFileContent");
            Assert.Equal("{}", Field<string>(tool, "sss").Trim());
            PressGUI("load file in editor(win)");
            Assert.Equal("{}", Field<string>(tool, "sss").Trim());
            PressGUI("FileSystem png");
            Assert.Equal("painthole_1", Field<Texture>(tool, "tex").name);
        }

        static void StrokeWith(Tool tool, Color color, params Vector2[] points)
        {
            // Tool and colour are set through facade commands rather than the palette buttons.
            Facade.instance.Run(new SelectToolIC(tool));
            Facade.instance.Run(new SelectColorIC(0, color));
            Stroke(points);
        }

        [Fact]
        public void Doodle_MasksFillBordersInsertedLayerOrderAndStrokesOffTheCanvas()
        {
            // A fill stops at a ring of another colour.
            var pixels = new Color32[25];
            // Builds a 5x5 grid with a black border on rows 0 and 4 and columns 0 and 4. Filling
            // from the centre (2, 2) turns the 3x3 interior red, 9 pixels, and leaves all 16
            // border pixels black.
            for (int i = 0; i < 5; i++) { pixels[i] = pixels[20 + i] = pixels[i * 5] = pixels[i * 5 + 4] = Color.black; }
            TextureUtilities.FloodFill(2, 2, 5, 5, new Color32(0, 0, 0, 0), Color.red, ref pixels);
            Assert.Equal(9, pixels.Count(p => p.r == 255 && p.g == 0));
            Assert.Equal(16, pixels.Count(p => p.Equals((Color32)Color.black)));

            // A layer inserted above the bottom one goes right above it; those higher move up.
            var layers = new LayerContainer();
            var bottom = new Layer(); var middle = new Layer(); var top = new Layer(); var added = new Layer();
            // Inserting above -1 places the bottom layer. Inserting added above bottom then shifts
            // middle and top up by one, giving zOrder 0, 1, 2, 3 for bottom, added, middle and
            // top.
            layers.InsertLayerAboveLayer(bottom, -1);
            layers.InsertLayerAboveLayer(middle, bottom.id);
            layers.InsertLayerAboveLayer(top, middle.id);
            layers.InsertLayerAboveLayer(added, bottom.id);
            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { bottom, added, middle, top }.Select(l => l.zOrder).ToArray());
            Assert.Equal(added, layers.GetLayerAbove(bottom.id));

            // A stroke that leaves the canvas paints up to its edge.
            OpenDrawing();
            // The stroke runs from x 630 to 700, past the right edge. The last column, 639, is
            // painted, and 620 stays clear.
            StrokeWith(new CircleBrushTool(0, 6, 0.5f, false), Red, new Vector2(630, 240), new Vector2(700, 240));
            Assert.True(ActiveLayer.GetPixel(639, 240).a > 0.3f);
            Assert.Equal(0, ActiveLayer.GetPixel(620, 240).a);

            // Textured brush: its mask's transparent half paints nothing.
            var mask = new Texture2D(2, 1);
            mask.SetPixel(0, 0, Color.white);
            mask.SetPixel(1, 0, Color.clear);
            mask.wrapMode = TextureWrapMode.Clamp;
            StrokeWith(new CircleBrushTexturedTool(1, 10, 0.5f, mask), Color.blue, new Vector2(100, 300), new Vector2(100, 300));
            Assert.True(ActiveLayer.GetPixel(95, 300).b > 0.9f);
            Assert.True(ActiveLayer.GetPixel(106, 300).a < 0.01f);

            // Masked brush: only where the mask layer is opaque.
            var maskLayer = Layer.CreateMonoColorTexture(640, 480, Color.clear);
            // The mask layer is opaque on the left half, where x is below 320. A stroke from 300
            // to 340 paints at 310 and leaves 330 clear.
            for (int y = 0; y < 480; y++) for (int x = 0; x < 320; x++) maskLayer.SetPixel(x, y, Color.white);
            Facade.instance.Run(new AddLayerIC(maskLayer, true));
            StrokeWith(new BrushWithMasking(6, 5, 1f, false), Red, new Vector2(300, 200), new Vector2(340, 200));
            Assert.True(ActiveLayer.GetPixel(310, 200).g < 0.5f);
            Assert.Equal(0, ActiveLayer.GetPixel(330, 200).a);
        }
    }
}
