/*
 * Rebroadcasts Unity mouse callbacks on this object's collider through public Action fields that
 * other components subscribe to. Down, up, enter, exit and drag are dropped while a CategoryPopUp
 * exists. A click fires only on a mouse up that follows a down with no exit in between.
 */
using System;
using UnityEngine;


namespace CYDAVIK.Classroom.V1 {

    public class MouseEventNotifier : MonoBehaviour {
        #region MEMBER VARIABLES
        /// <summary>
        /// Each Action starts as an empty delegate, so it can be invoked without a null check, even
        /// after every subscriber is removed.
        /// </summary>
        public Action OnMouseDownEvents = () => { };
        public Action OnMouseUpEvents = () => { };
        public Action OnMouseEnterEvents = () => { };
        public Action OnMouseExitEvents = () => { };
        public Action OnMouseDragEvents = () => { };
        public Action OnMouseOverEvents = () => { };
        public Action OnMouseClickEvents = () => { };

        bool m_pressed;
        #endregion

        #region MONOBEHAVIOUR METHODS
        private void OnMouseDown() {
            if (IsNotBlockedByCategoryPopup()) {
                m_pressed = true;
                OnMouseDownEvents();
            }
        }

        private void OnMouseUp() {
            if (IsNotBlockedByCategoryPopup()) {
                OnMouseUpEvents();

                // A down, exit, re-enter and up sequence fires the up event but not the click,
                // because the exit cleared the flag.
                if (m_pressed) {
                    m_pressed = false;
                    OnMouseClickEvents();
                }
            }
        }

        private void OnMouseEnter() {
            if (IsNotBlockedByCategoryPopup()) { 
                OnMouseEnterEvents();
            }
        }

        private void OnMouseExit () {
            if (IsNotBlockedByCategoryPopup()) {
                m_pressed = false;
                OnMouseExitEvents();
            }
        }

        private void OnMouseDrag () {
            if (IsNotBlockedByCategoryPopup()) {
                OnMouseDragEvents();
            }
        }

        private void OnMouseOver () {
            
        }
        #endregion

        #region PRIVATE METHODS
        private static bool IsNotBlockedByCategoryPopup () {
            return CategoryPopUp.Find() == null;
        }
        #endregion
    }
}
