using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
    /// <summary>
    /// An item that can be dragged by the rotation gizmo.
    /// </summary>
    public class DragItem : MonoBehaviour
    {
    }
}
