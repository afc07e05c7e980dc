/*
 * Base for brush-style tools, adding an anti-alias sample setting and a hardness value to Tool and
 * reporting that drawing does not need a copy of the active layer texture.
 */
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;


namespace CYDAVIK.Core.V1.Doodle
{
    public class BrushTool : Tool
    {
        public Drawing.Samples AntiAlias = Drawing.Samples.Samples4;

        public BrushTool()
        {
        }
        public BrushTool(int id, int size) : base(id,size)
        {
        }
    
        public float hardness { get; set; }

        /// <summary>
        /// self drawing; dont need the active layer texture
        /// </summary>
        /// <returns></returns>
        public override bool DoesNeedActiveLayerForDraw()
        {
            return false;
        }
    }
}
