using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using static Player.SceneParts;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The objects the painting scene holds (the framework's "drawing" scene), with their
    /// serialized values.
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

            // The cursor: a picture of the tool with its hot spot.
            var cursor = Engine.CreatePrefab("ToolCursor");
            cursor.AddComponent<Image>();
            Child(cursor.transform, "HotSpot");
            var toolView = Child(view.transform, "ActiveTool").AddComponent<ActiveToolView>();
            Set(toolView, "m_defaultToolPrefab", cursor);
            Set(toolView, "m_toolPrefabContainers", new List<ActiveToolPrefabsContainer>());
        }
    }
}
