using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    /// <summary>
    /// The hand that holds the tool changed.
    /// </summary>
    public class SwapHandOC : OutputCommand
    {
        public SwapHandOC()
        {
        }

        public SwapHandOC(bool isLeftHand)
        {
            this.isLeftHand = isLeftHand;
        }

        public bool isLeftHand { get; set; }
    }
}
