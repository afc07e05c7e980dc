/*
 * An undoable command that adds one layer to the drawing document and selects it. Execute
 * remembers the currently selected layer and builds the layer from a texture or a colour. It
 * covers the whole document or a custom rect, goes above the selection and is reported through
 * AddLayerOC and SelectLayerOC. UnExecute deletes that layer by the id Execute recorded and
 * restores the earlier selection. Each constructor sets a different subset of inputs, and the rest
 * keep their defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class AddLayerIC : InputCommand
    {
        #region Data
        /// <summary>
        /// Written by Execute once the layer exists; UnExecute deletes the layer with this id.
        /// </summary>
        public int newLayerId
        {
            get;
            set;
        }
        /// <summary>
        /// -1 keeps the id that Layer.CreateLayer assigns; any value of 0 or more replaces it.
        /// </summary>
        public int newCustomLayerId
        {
            get; set;
        }

        Texture2D newTexure
        {
            get;
            set;
        }
        Color color
        {
            get;
            set;
        }

        /// <summary>
        /// Stays -1 when the document had no layers, and UnExecute then skips restoring a
        /// selection.
        /// </summary>
        public int oldActiveLayerId
        {
            get;
            set;
        }

        /// <summary>
        /// A default (all-zero) rect means the layer spans the whole document.
        /// </summary>
        public Rect customLayerRect
        {
            get; set;
        }

        public Rect textureRect
        {
            get; set;
        }

        public bool isMask { get; set; }
        #endregion

        #region Init
        /// <summary>
        /// The only constructor that sets isMask or a custom layer id.
        /// </summary>
        public AddLayerIC(Texture2D newTexure, bool isMask = false, int newCustomLayerId = -1)
        {
            this.newTexure = newTexure;
            this.oldActiveLayerId = -1;
            this.newCustomLayerId = newCustomLayerId;
            this.isMask = isMask;
           
        }
        public AddLayerIC(Texture2D newTexure, Rect rect)
        {
            this.newTexure = newTexure;
            customLayerRect = rect;
            this.oldActiveLayerId = -1;
            this.newCustomLayerId = -1;

        }

		public AddLayerIC(Texture2D newTexure, Rect rect,Rect textureRect)
        {
            this.newTexure = newTexure;
            this.customLayerRect = rect;
            this.textureRect = textureRect;
            this.oldActiveLayerId = -1;
            this.newCustomLayerId = -1;

        }
        /// <summary>
        /// A colour-only layer: newTexure stays null and is passed to CreateLayer as such.
        /// </summary>
        public AddLayerIC(Color color)
        {
            this.color = color;
            this.oldActiveLayerId = -1;
            this.newCustomLayerId = -1;
        }
        public AddLayerIC()
        {
            this.oldActiveLayerId = -1;
            this.newCustomLayerId = -1;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, newLayerId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;
            DrawingDocument doc = model.GetDrawingDocument();
            if (doc.layers == null)
            {
                doc.layers = new LayerContainer();
            }

            // An empty container has no active layer to remember.
            if (doc.layers.count > 0)
            {
                oldActiveLayerId = doc.GetActiveLayer().id;
            }
            Rect docRect = new Rect(0, 0, doc.width, doc.height);
            // For example, a customLayerRect of (10,10,100,50) replaces the full
            // (0,0,doc.width,doc.height) rect.
            if (customLayerRect != default(Rect))
            {
                docRect = customLayerRect;
            }
            Layer newLayer = Layer.CreateLayer(docRect, newTexure, color);
            newLayer.isMask = isMask;
            newLayer.textureRect = textureRect;
            if (newCustomLayerId >= 0)
            {
                newLayer.id = newCustomLayerId;
            }
            newLayerId = newLayer.id;
            // Inserted relative to the current selection before the selection moves to the new
            // layer.
            doc.layers.InsertLayerAboveLayer(newLayer, doc.selectedLayerId);
            doc.selectedLayerId = newLayer.id;
            // The output reports document size, not the layer rect.
            return new List<OutputCommand> { new AddLayerOC(newLayer, doc.width, doc.height), new SelectLayerOC(newLayer.id) };
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;
            DrawingDocument doc = model.GetDrawingDocument();

            // With one layer or fewer, undo changes nothing and emits no commands, so it never
            // deletes the only layer.
            if (doc.layers.count <= 1)
            {
                return new List<OutputCommand>();
            }
            doc.layers.DeleteChildById(newLayerId);
            if (oldActiveLayerId > -1)
            {
                doc.selectedLayerId = oldActiveLayerId;
            }
            var output = new List<OutputCommand>();
            output.Add(new DeleteLayerOC(newLayerId));
            // Only re-selects when Execute found a previous layer.
            if (oldActiveLayerId > -1)
            {
                output.Add(new SelectLayerOC(oldActiveLayerId));
            }


            return output;
        }
    }

}
