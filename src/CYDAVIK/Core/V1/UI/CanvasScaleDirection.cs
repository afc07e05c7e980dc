using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
    /// <summary>
    /// Makes the canvas scalers match the screen's longer side, so the layout suits the
    /// orientation.
    /// </summary>
    public class CanvasScaleDirection : MonoBehaviour
    {
        void Start()
        {
            foreach (CanvasScaleDirectionModifier modifier in FindObjectsOfType<CanvasScaleDirectionModifier>())
            {
                modifier.Refresh();
            }
        }
    }
}
