// Stand-in for the Unity engine's UI (not the engine): widgets hold their values and raise their events
// when the scripts or the host call them. Nothing is drawn and there is no layout pass.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; }
        public bool pixelPerfect { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas { get { var c = this; foreach (var p in GetComponentsInParent<Canvas>(true)) c = p; return c; } }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        public void SetAlpha(float alpha) { m_alpha = alpha; }
        public float GetAlpha() { return m_alpha; }
        float m_alpha = 1f;
        public bool cull { get; set; }
        public bool isMask { get; set; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// Only _MainTex and _Color are stored; any other property name is dropped here, whereas
        /// Unity sets it on the material.
        /// </summary>
        public void SetTexture(string name, Texture value) { if (name == "_MainTex") mainTexture = value; }
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
        /// <summary>
        /// Both of these ignore their value in this stub; Unity stores the property on the
        /// material.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
    }

    public class Font : Object
    {
        public Material material { get; set; }
        /// <summary>The glyphs of the font's atlas (Unity's characterInfo).</summary>
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            foreach (var glyph in characterInfo) if (glyph.index == ch) { info = glyph; return true; }
            info = default(CharacterInfo);
            return false;
        }
        /// <summary>
        /// The size is ignored and the font has no glyphs, so GetCharacterInfo on it finds nothing;
        /// Unity's dynamic font renders glyphs from the system font.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname }; }
    }
    public struct CharacterInfo
    {
        public int index;
        public int advance, glyphWidth, glyphHeight, minX, minY;
        public Vector2 uvBottomLeft;
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
        public bool enabled { get; set; } = true;
    }
    public sealed class MeshRenderer : Renderer { }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public bool richText { get; set; } = true;
        public string text { get; set; }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>An orthographic camera looking down z, centred on its position, covering the screen.</summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// This falls back to any camera when none is tagged MainCamera; Unity returns the first
        /// enabled camera with that tag, or null if there is none.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        /// <summary>
        /// The orthographic flag and fieldOfView are not used, so every conversion treats the
        /// camera as orthographic. For example, with orthographicSize 5 and a screen 1000 pixels
        /// high, one pixel is 0.01 units, so screen point (600, 500) on a screen 1000 pixels wide
        /// lands 1 unit to the right of the camera.
        /// </summary>
        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            // The camera's rotation and its viewport rect are ignored here, unlike in Unity.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
        /// <summary>
        /// The ray always points along +z from the converted point, even when orthographic is
        /// false, where Unity casts from the camera through the pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
        public void Render() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// This always reports true here; Unity returns false when the ray from the screen point
        /// misses the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local; ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect.rect.Contains(local);
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint; }
    }

    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
    }
    [Flags] public enum DrivenTransformProperties { None = 0, All = -1, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPosition = 6, SizeDeltaX = 4096, SizeDeltaY = 8192, SizeDelta = 12288, AnchorMin = 768, AnchorMax = 3072, Pivot = 49152 }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        bool IsDestroyed();
    }
    public static class CanvasUpdateRegistry
    {
        /// <summary>
        /// Registration is a no-op here, so Rebuild is never called on any element, unlike in
        /// Unity's canvas update loop.
        /// </summary>
        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { }
        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element) { return true; }
        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { }
        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { }
        public static bool IsRebuildingLayout() { return false; }
    }
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
    public static class LayoutUtility
    {
        /// <summary>
        /// This uses the first layout element found, or else the rect's own width; Unity combines
        /// every layout element on the object by priority and takes the largest value.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) { var e = rect.GetComponent<ILayoutElement>(); return e != null ? e.preferredWidth : rect.rect.width; }
        public static float GetPreferredHeight(RectTransform rect) { var e = rect.GetComponent<ILayoutElement>(); return e != null ? e.preferredHeight : rect.rect.height; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f }; }
        }
    }
    [Serializable]
    public class SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        Material m_Material;
        /// <summary>The graphic's material; one of its own when none was set.</summary>
        public virtual Material material { get { return m_Material ?? (m_Material = new Material((Shader)null)); } set { m_Material = value; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// This applies the alpha to color at once and ignores duration; Unity tweens the
        /// CanvasRenderer's alpha over the duration and leaves color untouched.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        /// <summary>
        /// This changes color at once and ignores duration; Unity tweens the CanvasRenderer's color
        /// instead.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a); }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha); }
    }
    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return m_override ?? sprite; } set { m_override = value; } }
        Sprite m_override;
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public bool fillCenter { get; set; } = true;
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get { return m_fill; } set { m_fill = Mathf.Clamp01(value); } }
        float m_fill = 1f;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
        public override void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return sprite == null ? 0 : sprite.rect.width; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return sprite == null ? 0 : sprite.rect.height; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture { get { return texture; } }
    }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; }
        public int resizeTextMaxSize { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool alignByGeometry { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        /// <summary>A rough measure: half the font size per character.</summary>
        public virtual float preferredWidth { get { return (text ?? "").Length * fontSize * 0.5f; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        /// <summary>
        /// For the text "a\nb" at fontSize 14 and lineSpacing 1, this gives 2 × 14 = 28; Unity
        /// measures the text with the font instead.
        /// </summary>
        public virtual float preferredHeight { get { return fontSize * lineSpacing * Math.Max(1, (text ?? "").Split('\n').Length); } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
        public virtual bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; } = new SpriteState();
        Graphic m_TargetGraphic;
        /// <summary>The graphic it tints; unset, the one on its object, as the editor assigns when it is added.</summary>
        public Graphic targetGraphic { get { return m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Graphic>()); } set { m_TargetGraphic = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable()
        {
            foreach (var g in GetComponentsInParent<CanvasGroup>())
            {
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return interactable && isActiveAndEnabled;
        }
        protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }
        /// <summary>
        /// This is empty and never called in this stub, so colors, spriteState and transition are
        /// never applied to targetGraphic; Unity tints or swaps the graphic as the state changes.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }
        /// <summary>A press selects it, as the engine's selectables do.</summary>
        public virtual void OnPointerDown(PointerEventData eventData) { if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        /// <summary>
        /// The pointer button is not checked here; Unity's Button fires only for the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsInteractable()) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None = 0, Fade = 1 }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleTransition toggleTransition { get; set; } = ToggleTransition.Fade;
        public Graphic graphic { get; set; }
        ToggleGroup m_Group;
        bool m_IsOn;
        public ToggleGroup group
        {
            get { return m_Group; }
            set { if (m_Group != null) m_Group.UnregisterToggle(this); m_Group = value; if (value != null) value.RegisterToggle(this); }
        }
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
        /// <summary>
        /// Unlike Unity, turning a toggle off by script is allowed here even when its group forbids
        /// switching off and no other toggle is on; only a click is refused, by InternalToggle.
        /// </summary>
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this, notify);
            if (notify) onValueChanged.Invoke(m_IsOn);
        }
        void InternalToggle()
        {
            if (!IsInteractable()) return;
            if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return;
            isOn = !isOn;
        }
        public virtual void OnPointerClick(PointerEventData eventData) { InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in m_Toggles.ToList())
                if (t != toggle) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }
        public void SetAllTogglesOff() { foreach (var t in m_Toggles.ToList()) t.isOn = false; }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        float m_Value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public Direction direction { get; set; }
        public RectTransform fillRect { get; set; }
        /// <summary>
        /// Neither rect moves when the value changes, unlike Unity, which resizes the fill and
        /// places the handle.
        /// </summary>
        public RectTransform handleRect { get; set; }
        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }
        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
        public void SetValueWithoutNotify(float input) { Set(input, false); }
        void Set(float input, bool notify)
        {
            var v = Mathf.Clamp(input, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (notify) m_OnValueChanged.Invoke(v);
        }
        /// <summary>
        /// Dragging does nothing here; in Unity it moves the value with the pointer.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        float m_Value;
        /// <summary>
        /// numberOfSteps is not applied; when it is above 1, Unity snaps the value to the nearest
        /// step.
        /// </summary>
        public float value { get { return m_Value; } set { var v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
        public float size { get; set; } = 0.2f;
        public int numberOfSteps { get; set; }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string m_Text = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        [Obsolete] public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                // contentType and lineType are not applied here; Unity validates each character by
                // them, for example by removing line breaks from a single-line field.
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public bool readOnly { get; set; }
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(m_Text); } }
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { DeactivateInputField(); }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, IInitializePotentialDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        Vector2 m_Normalized;
        /// <summary>
        /// The content is not moved here; Unity moves the content to match the new position.
        /// </summary>
        public Vector2 normalizedPosition { get { return m_Normalized; } set { m_Normalized = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { normalizedPosition = new Vector2(value, m_Normalized.y); } }
        public float verticalNormalizedPosition { get { return m_Normalized.y; } set { normalizedPosition = new Vector2(m_Normalized.x, value); } }
        public void StopMovement() { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var d = eventData.delta;
            // This adds the raw pointer delta with no limit; Unity scales it by the canvas and
            // applies movementType, elasticity and inertia.
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
    }

    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return transform.m_children.OfType<RectTransform>().Where(c => c.gameObject.activeInHierarchy).ToList(); } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        /// <summary>
        /// The preferred size here is the group's own rect size; Unity computes it from the
        /// children, spacing and padding.
        /// </summary>
        public virtual float preferredWidth { get { return rectTransform == null ? 0 : rectTransform.rect.width; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return rectTransform == null ? 0 : rectTransform.rect.height; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
        /// <summary>
        /// Children are never placed in this stub; Unity's layout groups set each child's position
        /// and size.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        protected void SetDirty() { }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1;
        public virtual float minHeight { get; set; } = -1;
        public virtual float preferredWidth { get; set; } = -1;
        public virtual float preferredHeight { get; set; } = -1;
        public virtual float flexibleWidth { get; set; } = -1;
        public virtual float flexibleHeight { get; set; } = -1;
        public virtual int layoutPriority { get; set; } = 1;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
        /// <summary>
        /// These are empty here, so the rect is never resized to fit, and AspectRatioFitter behaves
        /// the same way.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None = 0, WidthControlsHeight = 1, HeightControlsWidth = 2, FitInParent = 3, EnvelopeParent = 4 }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
    }
    public class GraphicRaycaster : BaseRaycaster { public bool ignoreReversedGraphics { get; set; } = true; }
    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class RectMask2D : UIBehaviour { }
    public abstract class BaseMeshEffect : UIBehaviour { }
    public class Shadow : BaseMeshEffect { public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance { get; set; } = new Vector2(1, -1); }
    public class Outline : Shadow { }
}
