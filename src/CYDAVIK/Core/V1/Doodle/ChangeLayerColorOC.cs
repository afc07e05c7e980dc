/*
 * An output command that applies a colour to the LayerView with the given id, looked up in the
 * LayerViewSet singleton, and returns 0.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ChangeLayerColorOC : OutputCommand
    {
        #region Data
        public int layerId
        {
            get;
            set;
        }

        public Color color
        {
            get;
            set;
        }

        #endregion

        #region Init
        public ChangeLayerColorOC() : base()
        { }

        /// <summary>
        /// tick is passed straight to the OutputCommand base.
        /// </summary>
        public ChangeLayerColorOC(int layerId, Color color, int tick = 0)
            : base(tick)
        {
            this.color = color;
            this.layerId = layerId;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0}:{1},{2}", GetType().Name, layerId, color);
        }

        protected override float Execute(View view)
        {
            LayerView layerView = LayerViewSet.instance.GetLayerViewById(layerId);
            layerView.gameObject.name = layerView.gameObject.name;
            layerView.SetColor(color);
            return 0f;
        }

    }
}
