using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// Blocks or frees drawing input; a positive interval frees it after that many seconds.
    /// </summary>
    public class BlockDrawingInputOC : OutputCommand
    {
        public BlockDrawingInputOC()
        {
        }

        public BlockDrawingInputOC(bool isBlocked, float interval)
        {
            this.isBlocked = isBlocked;
            this.interval = interval;
        }

        public bool isBlocked { get; set; }

        public float interval { get; set; }
    }
}
