/*
 * Keeps layers keyed by id and answers order questions by scanning zOrder values. The scan finds
 * the nearest layer below or above a given one, or either, and inserts a new layer directly above
 * a chosen one by shifting higher layers up. Clone deep-copies every layer and keeps its id, so
 * ids in the copy match the source.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class LayerContainer : SerializableContainer<Layer>
    {
        public LayerContainer() : base()
        {
        }
               

        public override SerializableObject Clone()
        {
            var container = new LayerContainer();
            foreach (var ch in children.Values)
            {
                var layer = ch as Layer;
                var clonned = layer.Clone();
                clonned.id = layer.id;
                container.Add(clonned);
            }
            return container;
        }

        /// <summary>
        /// Returns the layer with the largest zOrder still below the given layer's, or null if none
        /// is lower. With zOrders 0, 2 and 5 and the given layer at 5, it returns the one at 2.
        /// Because the comparison is strict, equal zOrders are never treated as below. The given id
        /// must exist, since its zOrder is read directly.
        /// </summary>
        public Layer GetLayerBelow(int layerAboveId)
        {
            Layer layerAbove = GetById(layerAboveId);
            var aboveOrder = layerAbove.zOrder;
            var minOrder = float.MinValue;
            Layer returnLayer = null;
            foreach (var ch in children.Values)
            {
                var layer = ch as Layer;
                if (layer.zOrder < aboveOrder && minOrder < layer.zOrder)
                {
                    returnLayer = layer;
                    minOrder = layer.zOrder;
                }
            }
            return returnLayer;
        }

        /// <summary>
        /// Mirror of GetLayerBelow: it returns the smallest zOrder strictly above the given
        /// layer's, or null at the top.
        /// </summary>
        public Layer GetLayerAbove(int layerBellowId)
        {
            Layer layerAbove = GetById(layerBellowId);
            var aboveOrder = layerAbove.zOrder;
            var maxOrder = float.MaxValue;
            Layer returnLayer = null;
            foreach (var ch in children.Values)
            {
                var layer = ch as Layer;
                if (layer.zOrder > aboveOrder && maxOrder > layer.zOrder)
                {
                    returnLayer = layer;
                    maxOrder = layer.zOrder;
                }
            }
            return returnLayer;
        }

        /// <summary>
        /// Prefers the layer below and falls back to the one above. It returns null only when the
        /// given layer is alone.
        /// </summary>
        public Layer GetLayerBelowOrAbove(int centerLayerId)
        {
            Layer returnLayer = GetLayerBelow(centerLayerId);
            if (returnLayer == null)
            {
                returnLayer = GetLayerAbove(centerLayerId);
            }
            return returnLayer;
        }
        
        /// <summary>
        /// Every layer above the selected layer is shifted up one, and the new layer is placed at
        /// the selected layer's zOrder + 1.
        /// </summary>
        public void InsertLayerAboveLayer(Layer newLayer, int selectedLayerId)
        {
            // Into an empty container the layer goes in at zOrder 0, and the selected id is not
            // looked up.
            if (children.Count == 0)
            {
                newLayer.zOrder = 0;
                this.Add(newLayer);
                return;
            }

            var selectedLayer = GetById(selectedLayerId);
            // With zOrders 0, 1 and 2 and the layer at 1 selected, the layer at 2 moves to 3 and
            // the new layer takes 2. This keeps the order free of gaps and duplicates.
            foreach (var ch in children.Values)
            {
                var layer = ch as Layer;
                if (layer.zOrder <= selectedLayer.zOrder) continue;
                layer.zOrder++;
            }
            newLayer.zOrder = selectedLayer.zOrder + 1;
            this.Add(newLayer);
        }
    }
}
