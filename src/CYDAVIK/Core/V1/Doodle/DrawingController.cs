/*
 * Turns pointer input on a UI Image into strokes made by the active Tool, and reacts to output
 * commands that change the tool, colours, input blocking and document size. On pointer down the
 * screen position becomes a texture coordinate. If the tool needs it, the active layer texture is
 * cloned, and the tool is initialised. Drags forward positions to the tool. On pointer up the
 * tool's result texture is committed through UpdateLayerTextureIC, and the matching
 * UpdateLayerTextureOC clears the overlay texture. StartActivityOC must be handled before any
 * pointer event, since it creates the overlay texture and pixel buffer the other methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle
{
    public class DrawingController : MonoBehaviour,
        IPointerDownHandler, IPointerUpHandler, IDragHandler,
        IMonoListener<SelectToolOC>, IMonoListener<SelectColorOC>, IMonoListener<BlockDrawingInputOC>, IMonoListener<SetLevelDifficultyOC>, IMonoListener<UpdateLayerTextureOC>, IMonoListener<StartActivityOC>
    {
        /// <summary>
        /// Image that receives the white document-sized backdrop.
        /// </summary>
        [SerializeField]
        protected GameObject m_backObject;
        protected Image m_drawingImage;
        protected Texture2D m_drawingTexture;
        /// <summary>
        /// Copy of the active layer texture made on pointer down and set as the active texture, so
        /// the tool works on the copy.
        /// </summary>
        protected Texture2D m_clonedActiveLayerTexture;
        /// <summary>
        /// Cached pixel buffer matching m_drawingTexture, created in IniDrawingTexture and reused
        /// by FillDrawingSurfaceOneColor.
        /// </summary>
        protected Color32[] m_pixellArrayForDrawing;
        /// <summary>
        /// True from the start of a stroke until its end; drag and end ignore events while it is
        /// false.
        /// </summary>
        protected bool m_pointerDown = false;


        protected ActiveToolView m_activeToolView;

        #region Unity MonoBehavior
        private void Awake()
        {
            instance = this;
        }

        protected LayerView currentMaskLayer;
        #endregion

        #region public
        /// <summary>
        /// Set in Awake, so the last controller to wake becomes the static instance.
        /// </summary>
        public static DrawingController instance { get; private set; }
        public Tool activeTool { get; set; }
        public Color primaryColor { get; set; }
        public Color secondaryColor { get; set; }
        public bool isBlocked { get; set; }
        public int width { get; protected set; }
        public int height { get; protected set; }
        #endregion

        #region protected
        /// <summary>
        /// Called last when StartActivityOC is handled; empty here, for subclasses to override.
        /// </summary>
        public virtual void InitializeForNewDocumentSize(int width, int height)
        {

        }
        #endregion
        #region private
        /// <summary>
        /// Coroutine that clears isBlocked once interval seconds have passed.
        /// </summary>
        IEnumerator UnlockDrawing(float interval)
        {
            yield return new WaitForSeconds(interval);
            isBlocked = false;
        }

        /// <summary>
        /// Fills the overlay with grey at alpha 0, which is fully transparent.
        /// </summary>
        public void ClearDrawingSurface()
        {
            FillDrawingSurfaceOneColor(new Color(0.5f, 0.5f, 0.5f, 0f));
        }

        /// <summary>
        /// Writes the colour into every buffered pixel, pushes the buffer to the texture, reads it
        /// back and applies it, then returns the buffer; IniDrawingTexture must have run first.
        /// </summary>
        public Color32[] FillDrawingSurfaceOneColor(Color32 color)
        {
            for (int i = 0; i < m_pixellArrayForDrawing.Length; i++)
            {
                m_pixellArrayForDrawing[i] = color;
            }
            m_drawingTexture.SetPixels32(m_pixellArrayForDrawing);

            m_pixellArrayForDrawing = m_drawingTexture.GetPixels32();
            m_drawingTexture.Apply();


            return m_pixellArrayForDrawing;
        }

        /// <summary>
        /// Builds a texture the size of the document, fills it white and sets it as the backdrop
        /// sprite.
        /// </summary>
        void GenerateBackSurface(DrawingDocument doc)
        {
            Image drawingImage = m_backObject.GetComponent<Image>();
            Texture2D tex = new Texture2D(doc.width, doc.height);
            var myColor = Color.white;
            var pixelsColor = tex.GetPixels32();
            for (int i = 0; i < pixelsColor.Length; i++)
            {
                pixelsColor[i] = myColor;
            }
            tex.SetPixels32(pixelsColor);
            tex.Apply();
            Sprite newSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(doc.width/2f,doc.height/2f));
            newSprite.name = "Back";
            drawingImage.sprite = newSprite;
            drawingImage.color = Color.white;
		}

		/// <summary>
		/// A null texture is replaced by a new ARGB32 texture of the given size. The sprite gets a
		/// centre pivot, and the RectTransform is sized in pixels, so 640x480 gives sizeDelta
		/// (640,480). A missing Image is logged before the next line dereferences it.
		/// </summary>
		public static Texture2D AdjustImageSize(GameObject obj, Texture2D tex, int width, int height)
        {
            if (tex == null)
            {
                tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            }

            Image drawingImage = obj.GetComponent<Image>();
            if (drawingImage == null)
            {
                Debug.LogError(obj.name + " Image component not found");
            }

            Rect drawingRect = new Rect(0, 0, width, height);

            drawingImage.sprite = Sprite.Create(tex, drawingRect, new Vector2(0.5f, 0.5f));
            drawingImage.rectTransform.sizeDelta = drawingRect.size;
            return tex;
        }

        /// <summary>
        /// The local point is measured from the rect's centre, and adding half the size moves the
        /// origin to the lower-left corner. On a 640x480 image a click at the centre gives local
        /// (0,0), which becomes (320,240); a failed conversion becomes (0,0) and maps to the
        /// centre.
        /// </summary>
        public Vector2 ConvertScreenToTextureCoord(Vector3 pointerPosition)
        {
            Vector2 localCursor = new Vector2(pointerPosition.x, pointerPosition.y);
            if (null == m_drawingImage)
            {
                Debug.LogError("Screen point is out of DrawingSurface");

            }

            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(m_drawingImage.rectTransform, localCursor, null, out localCursor))
            {
                Debug.LogError("Screen point is out of DrawingSurface");
                localCursor = Vector2.zero;
            }

            return localCursor + new Vector2(m_drawingImage.rectTransform.rect.width / 2, m_drawingImage.rectTransform.rect.height / 2);
        }

        /// <summary>
        /// A null camera converts the world position as for a screen-space overlay canvas.
        /// </summary>
        public Vector2 ConvertDotPositionToScreen(Vector3 dotPosition)
        {
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(null, dotPosition);
            return screenPos;
        }

        /// <summary>
        /// The order matters: flag the stroke, clone the layer, find the mask under the position,
        /// initialise the tool, then begin. If the tool needs no layer, it still receives whatever
        /// clone is left from an earlier stroke.
        /// </summary>
        public void StartDrawInTextureCoord(Vector2 positionIntexture)
        {
                        m_pointerDown = true;
            if ((activeTool.DoesNeedActiveLayerForDraw()))
            {
                LayerView layerView = LayerViewSet.instance.GetActiveLayerView();
                m_clonedActiveLayerTexture = Layer.CloneTexture(layerView.texture);
                LayerViewSet.instance.SetActiveTexture(m_clonedActiveLayerTexture);
            }

            var ActiveLayerView = LayerViewSet.instance.GetActiveLayerView();
            // The mask layer depends on where the stroke starts under the active layer view.
            currentMaskLayer = ActiveLayerView.GetMaskingLayer(positionIntexture);
            activeTool.InitDrawingTool(positionIntexture, m_drawingTexture, m_clonedActiveLayerTexture, ActiveLayerView, currentMaskLayer, LayerViewSet.instance.activeLayerId, primaryColor, secondaryColor, ActiveLayerView.rect);
            activeTool.OnDrawingBegin(positionIntexture);
        }
        protected virtual void StartDraw(PointerEventData data)
        {
            var pos = ConvertScreenToTextureCoord(data.position);
            StartDrawInTextureCoord(pos);


        }

        protected virtual void DrawWhenDrag(PointerEventData data)
        {
            if (!m_pointerDown)
            {
                return;
            }
            DragDrawInTextureCoord(ConvertScreenToTextureCoord(data.position));
        }

        public virtual void DragDrawInTextureCoord(Vector2 positionIntexture)
        {

            activeTool.OnDraw(positionIntexture);
        }

        protected virtual void EndDraw(PointerEventData data)
        {
            var pos = ConvertScreenToTextureCoord(data.position);
            EndDrawInTextureCoord(pos);
        }
        /// <summary>
        /// Does nothing unless a stroke is in progress. A null tool result means there is nothing
        /// to commit; otherwise the layer update uses a rect spanning the whole result texture as
        /// both rects.
        /// </summary>
        public void EndDrawInTextureCoord(Vector3 positionIntexture)
        {
           

            if (!m_pointerDown)
            {
                return;
            }
            m_pointerDown = false;
            
            

            Texture2D resultTexture2d = activeTool.OnDrawingEnd(positionIntexture);


            if (resultTexture2d != null)
            {
                Rect rect = new Rect(0, 0, resultTexture2d.width, resultTexture2d.height);
                // Targets the layer the tool recorded as its original layer.
                Facade.instance.Run(new UpdateLayerTextureIC(resultTexture2d, activeTool.origLayerId, rect, rect));
            }
        }
        #endregion

        #region MVC callbacks
        /// <summary>
        /// Clears the overlay after each layer texture update.
        /// </summary>
        public virtual float HandleOC(UpdateLayerTextureOC command)
        {
            ClearDrawingSurface();
            return 0;
        }

        public virtual float HandleOC(SelectToolOC command)
        {
            activeTool = command.activeTool;
            return 0;
        }

        public virtual float HandleOC(SetLevelDifficultyOC command)
        {
            isBlocked = false;
            return 0;
        }

        /// <summary>
        /// Index 0 sets the primary colour; any other index sets the secondary colour.
        /// </summary>
        public virtual float HandleOC(SelectColorOC command)
        {
            if (command.colorIndex == 0)
            {
                primaryColor = command.newColor;
            }
            else
            {
                secondaryColor = command.newColor;
            }
            return 0;
        }

        /// <summary>
        /// A positive interval schedules an automatic unblock; zero or less leaves isBlocked as the
        /// command set it.
        /// </summary>
        public virtual float HandleOC(BlockDrawingInputOC command)
        {
            isBlocked = command.isBlocked;
            if (command.interval > 0f)
            {
                StartCoroutine(UnlockDrawing(command.interval));
            }

            return 0;
        }

        /// <summary>
        /// Creates the overlay texture at document size, caches its pixels and sizes this object's
        /// Image to match.
        /// </summary>
        public void IniDrawingTexture(DrawingDocument doc)
        {
            width = doc.width;
            height = doc.height;
            m_drawingTexture = Layer.CreateMonoColorTexture(width, height, default(Color));
            m_pixellArrayForDrawing = m_drawingTexture.GetPixels32();
            AdjustImageSize(gameObject, m_drawingTexture, width, height);
            m_drawingImage = gameObject.GetComponent<Image>();
        }

        /// <summary>
        /// The overlay is set up before the backdrop and the subclass hook; the ActiveToolView is
        /// looked up only once, on the first activity.
        /// </summary>
        public virtual float HandleOC(StartActivityOC command)
        {
            var doc = command.document as DrawingDocument;

            IniDrawingTexture(doc);

            if (m_activeToolView == null)
            {
                m_activeToolView = View.instance.GetComponentInChildren<ActiveToolView>();
            }

            AdjustImageSize(m_backObject, null, width, height);

            GenerateBackSurface(doc);

            InitializeForNewDocumentSize(width, height);

            return 0;
        }
        #endregion

        #region Unity interface
        /// <summary>
        /// When blocked, the event reaches neither the tool view nor the drawing; otherwise the
        /// tool view is notified before drawing starts.
        /// </summary>
        public void OnPointerDown(PointerEventData data)
        {           
            if (isBlocked)
            {
                return;
            }
	        if (m_activeToolView)
	        {
		        m_activeToolView.OnPointerDown(data);
	        }
            StartDraw(data);
        }

        public void OnDrag(PointerEventData data)
        {
            if (isBlocked)
            {
                return;
            }
            if (m_activeToolView)
            {
                m_activeToolView.OnDrag(data);
            }
            DrawWhenDrag(data);
        }
        public void OnPointerUp(PointerEventData data)
        {
            if (isBlocked)
            {
                return;
            }
            if (m_activeToolView)
            {
                m_activeToolView.OnPointerUp(data);
            }
            EndDraw(data);
        }
        #endregion
    }

}
