/*
 * Acts as a drop target. When it holds no item, it raises onDrop with the dragged transform and
 * reparents that item under itself. Because this happens before the drag ends,
 * DragHandler.OnEndDrag sees the new parent and keeps it.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.PA.V1
{
    public class DropHandler : DroppableItem
    {
        public override void OnDrop(PointerEventData eventData)
        {
            if(!item)
            {
                if (m_OnDrop != null)
                {
                    onDrop.Invoke(true, DraggableItem.itemBeingDragged.transform);
                }
                DraggableItem.itemBeingDragged.transform.SetParent(transform, true);
            }
            
        }
    }
}
