using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.Events;
using static Player.SceneParts;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The objects the painting scene holds (the framework's "drawing" scene), with their
    /// serialized values: the layers, the drawing surface, the tool cursor and the palette.
    /// </summary>
    public static class DrawingExampleScene
    {
        public const string NAME = "DrawingExampleScene";

        public static void Build()
        {
            new GameObject("SceneController").AddComponent<DrawingSceneController>();

            var view = new GameObject("View", typeof(RectTransform));
            view.AddComponent<Canvas>();
            view.AddComponent<View>();

            var back = Child(view.transform, "Back");
            back.AddComponent<Image>();
            Child(view.transform, "Layers").AddComponent<LayerViewSet>();
            var surface = Child(view.transform, "DrawingSurface");
            surface.AddComponent<Image>();
            surface.SetActive(false);
            Set(surface.AddComponent<DrawingController>(), "m_backObject", back);
            surface.SetActive(true);

            // The cursor: a picture of the tool with its hot spot; the tool set has one per tool.
            var toolView = Child(view.transform, "ActiveTool").AddComponent<ActiveToolView>();
            Set(toolView, "m_defaultToolPrefab", Cursor("ToolCursor"));
            var pictures = new ActiveToolPrefabsContainer { m_activeToolPrefabContainer = ToolNames.Select(Cursor).ToList() };
            Set(toolView, "m_toolPrefabContainers", new List<ActiveToolPrefabsContainer> { pictures });

            BuildPalette(Child(view.transform, "Palette").transform);
        }

        public static readonly string[] ToolNames = { "Brush", "TexturedBrush", "MaskedBrush", "Crayon", "Eraser", "Bucket", "Dropper" };
        public static readonly Color[] Colors = { Color.red, Color.green, Color.blue, Color.yellow, Color.black, Color.white };

        static GameObject Cursor(string name)
        {
            var cursor = Engine.CreatePrefab(name);
            cursor.AddComponent<Image>();
            Child(cursor.transform, "HotSpot");
            return cursor;
        }

        /// <summary>
        /// The palette: a button per tool and colour, buttons that add an image, a colour and a text
        /// layer, recolour the selected layer and undo the last of these, the hand and the tool-set
        /// buttons. Each onClick runs its input command; the first tool and colour start chosen.
        /// </summary>
        static void BuildPalette(Transform palette)
        {
            Button PaletteButton(string name, UnityAction onClick)
            {
                var button = ImageButton(palette, name);
                button.onClick.AddListener(onClick);
                return button;
            }
            var tools = new Tool[] { new CircleBrushTool(0, 8, 0.5f, false), new CircleBrushTexturedTool(1, 10, 0.5f, Layer.CreateMonoColorTexture(8, 8, Color.white)),
                new BrushWithMasking(2, 8, 0.5f, false), new CrayonWithMasking(3, 1), new EraserTool(4, 8, 0.9f), new BucketTool(5, false, 0), new DropperTool(6, 1) };
            var toolButtons = tools.Select(tool => PaletteButton(ToolNames[tool.id], () => Facade.instance.Run(new SelectToolIC(tool)))).ToList();
            var colorButtons = Colors.Select((color, i) => PaletteButton("Color" + i, () => Facade.instance.Run(new SelectColorIC(0, color)))).ToList();

            // A blank picture, one colour, and a text in a font whose glyphs are blank.
            var done = new Stack<InputCommand>();
            UnityAction Undoable(System.Func<InputCommand> command) { return () => { var ic = command(); Facade.instance.Run(ic); done.Push(ic); }; }
            var font = new Font { characterInfo = "ABC".Select(c => new CharacterInfo { index = c, advance = 10, glyphWidth = 8, glyphHeight = 10 }).ToArray() };
            PaletteButton("AddImageLayer", Undoable(() => new AddLayerIC(Layer.CreateMonoColorTexture(40, 30, Color.white), new Rect(50, 60, 40, 30))));
            PaletteButton("AddColorLayer", Undoable(() => new AddLayerIC(DrawingController.instance.primaryColor)));
            PaletteButton("AddTextLayer", Undoable(() => new AddTextLayerIC(Layer.CreateMonoColorTexture(8, 8, Color.white), new Vector2(2, 2), "ABC", font, 12, DrawingController.instance.primaryColor, new Rect(100, 300, 40, 16), false)));
            PaletteButton("RecolorLayer", Undoable(() => new ChangeLayerColorIC(((DrawingModel)Facade.instance.CurrentModel).GetDrawingDocument().selectedLayerId, DrawingController.instance.primaryColor)));
            PaletteButton("Undo", () => { if (done.Count > 0) Facade.instance.Undo(done.Pop()); });

            bool leftHand = false;
            PaletteButton("Hand", () => Facade.instance.Run(new SwapHandIC(leftHand = !leftHand)));
            PaletteButton("ToolSet", () => Facade.instance.Run(new SelectToolContainerIC(new SerializableObject { id = 0 })));

            // As a first tap on the palette would.
            toolButtons[0].onClick.Invoke();
            colorButtons[0].onClick.Invoke();
        }
    }
}
