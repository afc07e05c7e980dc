/*
 * Carries a removed layer's id; the parameterless constructor leaves it 0 until set through the
 * property.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// A layer was removed.
    /// </summary>
    public class DeleteLayerOC : OutputCommand
    {
        public DeleteLayerOC()
        {
        }

        public DeleteLayerOC(int layerId)
        {
            this.layerId = layerId;
        }

        public int layerId { get; set; }
    }
}
