/*
 * An undoable command that sets one layer's colour. Execute stores the colour it replaces, and
 * UnExecute puts it back. Both directions emit a ChangeLayerColorOC carrying the colour that is
 * now on the layer.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ChangeLayerColorIC : InputCommand
    {
        #region Data
        public int layerId
        {
            get;
            set;
        }

        public Color oldColor
        {
            get;
            set;
        }

        public Color newColor
        {
            get;
            set;
        }
        #endregion

        #region Init
        public ChangeLayerColorIC()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves layerId at 0, not -1, so it targets layer 0 rather
        /// than the selection.
        /// </summary>
        public ChangeLayerColorIC(int layerId, Color newColor)
        {
            this.layerId = layerId;
            this.newColor = newColor;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, layerId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {

            DrawingModel model = modelBase as DrawingModel;
            DrawingDocument doc = model.GetDrawingDocument();
            // -1 means the selected layer; the id is written back so UnExecute targets the same
            // layer even if the selection changes later.
            if (layerId == -1)
            {
                layerId = doc.selectedLayerId;
            }
            Layer layer = doc.layers.GetById(layerId);
            // Captured on every Execute, so a redo after an undo records the colour again.
            oldColor = layer.color;
            layer.color = newColor;

            return new List<OutputCommand>() { new ChangeLayerColorOC(layerId, layer.color) };
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;
            DrawingDocument doc = model.GetDrawingDocument();

            Layer layer = doc.layers.GetById(layerId);
            layer.color = oldColor;
            return new List<OutputCommand>() { new ChangeLayerColorOC(layerId, layer.color) };
        }
    }

}
