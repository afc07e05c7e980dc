/*
 * Fades a hotspot image in while the mouse is held on the notifier's object, and fades it out on
 * release or exit. The handlers only flip a visibility flag. OnEnable attaches them and OnDisable
 * detaches them. Update moves a 0–1 visibility fraction toward that flag and tints the image
 * between the hidden and shown colors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1 {
    public class ButtonlessHotspot : MonoBehaviour {
        #region MEMBER VARIABLES
        [SerializeField] private MouseEventNotifier m_notifier;
        [SerializeField] private Image m_hotspot;
        [SerializeField] private Color m_shownColor = Color.white;
        [SerializeField] private Color m_hiddenColor = Color.clear;
        [SerializeField] private float m_fadeDuration = 0.1f;

        private bool m_isVisible;
        private float m_visiblePercent;
        #endregion

        #region MONOBEHAVIOUR METHODS
        private void OnEnable () {
            m_notifier.OnMouseDownEvents += ShowHotspot;
            m_notifier.OnMouseExitEvents += HideHotspot;
            m_notifier.OnMouseUpEvents += HideHotspot;
        }

        private void OnDisable () {
            m_notifier.OnMouseDownEvents -= ShowHotspot;
            m_notifier.OnMouseExitEvents -= HideHotspot;
            m_notifier.OnMouseUpEvents -= HideHotspot;
        }

        private void Update () {
            // lerp the hotspot color to create a fade
            float target;
            float speedDelta;
            if (m_isVisible) {
                target = 1;
                // The fraction covers its whole range in one fade duration: with 0.1 s and a 0.02
                // s frame it moves 0.2 per frame, so a full fade takes five frames.
                speedDelta = (Time.deltaTime / m_fadeDuration);
            }
            else {
                target = 0;
                speedDelta = -(Time.deltaTime / m_fadeDuration);
            }

            // The clamp lands the fraction exactly on 0 or 1, so this check stops color writes
            // once a fade finishes.
            if (m_visiblePercent != target) {
                m_visiblePercent = Mathf.Clamp01(m_visiblePercent + speedDelta);
                m_hotspot.color = Color.Lerp(m_hiddenColor, m_shownColor, m_visiblePercent);
            }
        }
        #endregion

        #region EVENT HANDLERS
        private void ShowHotspot () {
            m_isVisible = true;
        }

        private void HideHotspot () {
            m_isVisible = false;
        }
        #endregion
    }
}
