/*
 * Carries a layer id to listeners; LayerViewSet's handler stores it as activeLayerId, which
 * GetActiveLayerView then looks up.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The layer now drawn on.
    /// </summary>
    public class SelectLayerOC : OutputCommand
    {
        public SelectLayerOC()
        {
        }

        public SelectLayerOC(int layerId)
        {
            this.layerId = layerId;
        }

        public int layerId { get; set; }
    }
}
