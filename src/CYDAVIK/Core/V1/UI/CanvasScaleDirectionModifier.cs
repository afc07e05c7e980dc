using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
    /// <summary>
    /// Sets its canvas scaler to match width in portrait and height in landscape.
    /// </summary>
    public class CanvasScaleDirectionModifier : MonoBehaviour
    {
        public void Refresh()
        {
            CanvasScaler scaler = GetComponent<CanvasScaler>();
            if (scaler != null)
            {
                scaler.matchWidthOrHeight = Screen.width > Screen.height ? 1f : 0f;
            }
        }
    }
}
