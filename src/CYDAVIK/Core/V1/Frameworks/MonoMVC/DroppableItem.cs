using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A slot that takes the dragged item when it is released over it, while it holds none.
    /// </summary>
    public class DroppableItem : MonoBehaviour, IDropHandler
    {
        [Serializable]
        public class DropEvent : UnityEvent<bool, Transform>
        {
        }

        [SerializeField]
        protected DropEvent m_OnDrop = new DropEvent();

        public DropEvent onDrop
        {
            get { return m_OnDrop; }
            set { m_OnDrop = value; }
        }

        /// <summary>
        /// The item the slot holds: its first child, or null.
        /// </summary>
        public GameObject item
        {
            get { return transform.childCount > 0 ? transform.GetChild(0).gameObject : null; }
        }

        public virtual void OnDrop(PointerEventData eventData)
        {
            if (!item && DraggableItem.itemBeingDragged != null)
            {
                onDrop.Invoke(true, DraggableItem.itemBeingDragged.transform);
                DraggableItem.itemBeingDragged.transform.SetParent(transform, true);
            }
        }
    }
}
