using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The views of the drawing's layers, under this object from the bottom layer up, and the
    /// layer drawn on.
    /// </summary>
    public class LayerViewSet : MonoBehaviour,
        IMonoListener<AddLayerOC>, IMonoListener<DeleteLayerOC>, IMonoListener<SelectLayerOC>, IMonoListener<UpdateLayerTextureOC>
    {
        private readonly Dictionary<int, LayerView> m_views = new Dictionary<int, LayerView>();

        public static LayerViewSet instance { get; private set; }

        public int activeLayerId { get; private set; }

        void Awake()
        {
            instance = this;
        }

        public LayerView GetActiveLayerView()
        {
            return GetLayerViewById(activeLayerId);
        }

        public LayerView GetLayerViewById(int layerId)
        {
            LayerView view;
            return m_views.TryGetValue(layerId, out view) ? view : null;
        }

        /// <summary>
        /// The layer views from the bottom up.
        /// </summary>
        public List<LayerView> GetAllLayers()
        {
            return m_views.Values.OrderBy(v => v.layer.zOrder).ToList();
        }

        /// <summary>
        /// Shows a texture on the active layer in place of its own, while a stroke is drawn.
        /// </summary>
        public void SetActiveTexture(Texture2D texture)
        {
            GetActiveLayerView().texture = texture;
        }

        public float HandleOC(AddLayerOC command)
        {
            Layer layer = command.layer;
            var go = new GameObject("layer_" + layer.id, typeof(RectTransform));
            go.transform.SetParent(transform, false);
            LayerView view = go.AddComponent<LayerView>();
            view.layer = layer;
            view.rect = layer.rect;
            view.texture = layer.texture;
            view.SetColor(layer.color);
            Place(view, layer.rect);
            m_views[layer.id] = view;
            Restack();
            return 0;
        }

        public float HandleOC(DeleteLayerOC command)
        {
            LayerView view = GetLayerViewById(command.layerId);
            if (view != null)
            {
                m_views.Remove(command.layerId);
                Destroy(view.gameObject);
            }
            return 0;
        }

        public float HandleOC(SelectLayerOC command)
        {
            activeLayerId = command.layerId;
            return 0;
        }

        public float HandleOC(UpdateLayerTextureOC command)
        {
            LayerView view = GetLayerViewById(command.layerId);
            view.rect = command.rect;
            view.texture = command.texture;
            Place(view, command.rect);
            return 0;
        }

        /// <summary>
        /// Sizes the view to the rect and places it there, in the pixels of the document's canvas,
        /// centred on this object.
        /// </summary>
        private static void Place(LayerView view, Rect rect)
        {
            DrawingDocument doc = ((DrawingModel)Facade.instance.CurrentModel).GetDrawingDocument();
            ((RectTransform)view.transform).sizeDelta = rect.size;
            view.transform.localPosition = rect.center - new Vector2(doc.width, doc.height) / 2f;
        }

        private void Restack()
        {
            List<LayerView> views = GetAllLayers();
            for (int i = 0; i < views.Count; i++)
            {
                views[i].transform.SetSiblingIndex(i);
            }
        }
    }
}
