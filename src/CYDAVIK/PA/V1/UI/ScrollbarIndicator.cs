/*
 * Shows the ScrollRect's vertical scrollbar only while the user drags: Awake hides it, OnBeginDrag
 * shows it and OnEndDrag hides it. Each step does nothing if no vertical scrollbar is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.PA.V1.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollbarIndicator : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Cached once in Awake; RequireComponent guarantees a ScrollRect is on the same object.
        /// </summary>
        private ScrollRect m_triggerScrollRect;

        private void Awake()
        {
            m_triggerScrollRect = gameObject.GetComponent<ScrollRect>();

            // Hide the scrollbar at the start (if necessary)
            if (m_triggerScrollRect.verticalScrollbar != null)
            {
                m_triggerScrollRect.verticalScrollbar.gameObject.SetActive(false);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Show if necessary
            if (m_triggerScrollRect.verticalScrollbar != null)
            {
                m_triggerScrollRect.verticalScrollbar.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Called when the pointer is released, so the bar hides even if the content keeps moving
        /// with inertia.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            //Hide if necessary
            if (m_triggerScrollRect.verticalScrollbar != null)
            {
                m_triggerScrollRect.verticalScrollbar.gameObject.SetActive(false);
            }
        }
    }
}
