using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// An item the pointer drags; a DroppableItem under it takes it on release.
    /// </summary>
    public class DraggableItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static GameObject itemBeingDragged;

        public Transform itemParent;

        /// <summary>
        /// The item's offset from the pointer when the drag began.
        /// </summary>
        public Vector3 startDragPosition;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            itemBeingDragged = gameObject;
            itemParent = transform.parent;
            startDragPosition = transform.position - (Vector3)eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            transform.position = (Vector3)eventData.position + startDragPosition;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // Not taken by a drop target: back where it was.
            if (transform.parent == itemParent)
            {
                transform.localPosition = Vector3.zero;
            }
            itemBeingDragged = null;
        }
    }
}
