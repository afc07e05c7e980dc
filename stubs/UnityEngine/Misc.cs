// Stand-in for the Unity engine (not the engine): screen, immediate-mode GUI (draws nothing; a button
// reports a press the host queued by its label), rect transforms and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// These are fixed starting values that any code may set; Unity's Screen.width and height
        /// are read-only and report the actual display.
        /// </summary>
        public static int width { get; set; } = 2048;
        public static int height { get; set; } = 1536;
        public static float dpi { get; set; } = 264f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// This is built from width and height with refreshRate left at 0; in windowed mode Unity
        /// reports the desktop's resolution instead.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        /// <summary>
        /// The full argument is ignored and fullScreen is left unchanged, whereas Unity's
        /// SetResolution also switches full-screen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }
    public struct Resolution { public int width; public int height; public int refreshRate; }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    /// <summary>Immediate-mode GUI: nothing is drawn; a button reports true once, in a frame's OnGUI, for a
    /// press the host queued by its label (Engine.PressGUIButton); fields return their text.</summary>
    public static class GUI
    {
        internal static readonly List<string> s_pressed = new List<string>();
        internal static bool s_drawing;
        /// <summary>
        /// Outside a drawing pass, a queued press stays in the list; a label queued twice answers
        /// true on two calls.
        /// </summary>
        internal static bool Pressed(string text) { return s_drawing && s_pressed.Remove(text); }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static bool Button(Rect position, string text) { return Pressed(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
        /// <summary>
        /// Image buttons always return false, so no queued press can reach them.
        /// </summary>
        public static bool Button(Rect position, Texture image) { return false; }
        public static string TextField(Rect position, string text) { return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { return text; }
        public static string TextArea(Rect position, string text) { return text; }
        /// <summary>
        /// This returns value unchanged, while Unity's Toggle returns the flipped state when
        /// clicked.
        /// </summary>
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static float HorizontalSlider(Rect position, float value, float left, float right) { return value; }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
        /// <summary>
        /// func is never called, so nothing inside the window runs and its buttons never fire;
        /// Unity's Window calls it and returns the window's Rect.
        /// </summary>
        public static void Window(int id, Rect clientRect, GUI.WindowFunction func, string text) { }
        public delegate void WindowFunction(int id);
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
    }
    public sealed class GUILayoutOption { }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// This copies nothing from other, unlike Unity, which copies the style's settings.
        /// </summary>
        public GUIStyle(GUIStyle other) { }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public bool wordWrap { get; set; }
    }
    public class GUIStyleState { public Color textColor { get; set; } public Texture2D background { get; set; } }
    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        Vector2 ParentSize
        {
            get { var p = parent as RectTransform; return p == null ? new Vector2(Screen.width, Screen.height) : p.rect.size; }
        }
        /// <summary>The size from the anchors and sizeDelta, the rectangle around the pivot.</summary>
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                var size = new Vector2((anchorMax.x - anchorMin.x) * ps.x + sizeDelta.x, (anchorMax.y - anchorMin.y) * ps.y + sizeDelta.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize; var s = sizeDelta;
            if (axis == Axis.Horizontal) s.x = size - (anchorMax.x - anchorMin.x) * ps.x; else s.y = size - (anchorMax.y - anchorMin.y) * ps.y;
            sizeDelta = s;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            var axis = edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical;
            bool end = edge == Edge.Right || edge == Edge.Top;
            var amin = anchorMin; var amax = anchorMax;
            if (axis == Axis.Horizontal) { amin.x = amax.x = end ? 1 : 0; } else { amin.y = amax.y = end ? 1 : 0; }
            anchorMin = amin; anchorMax = amax;
            SetSizeWithCurrentAnchors(axis, size);
            var pos = anchoredPosition; var off = end ? -inset - size * (1 - pivot[(int)axis]) : inset + size * pivot[(int)axis];
            pos[(int)axis] = off; anchoredPosition = pos;
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void ForceUpdateRectTransforms() { }
    }

    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    /// <summary>
    /// min and max are discarded, whereas Unity's RangeAttribute keeps them in public min and max
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBaseAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
