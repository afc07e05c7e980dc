using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Accordion component to collapse or expand a view
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UICollapsibleAccordion : MonoBehaviour
    {
        /// <summary>
        /// Reference to the chevron instance, chevron in center right of the header
        /// </summary>
        [SerializeField]
        private GameObject m_chevron;

        /// <summary>
        /// Reference to hit area of the component, the entire header pluss chevron
        /// </summary>
        [SerializeField]
        private Toggle m_hitArea;

        /// <summary>
        /// State default, can be open or collapsed
        /// </summary>
        [SerializeField]
        private State m_currentState = State.Expanded;

        // Events Declaration

        /// <summary>
        /// Delegate to requests State Change on the accordion
        /// </summary>
        /// <param name="state">State to be changed</param>
        public delegate void StateChangeDelegate(State state);

        /// <summary>
        /// State change request event
        /// </summary>
        public event StateChangeDelegate OnStateChange;

        public enum State
        {
            Collapsed,
            Expanded
        }

        /// <summary>
        /// This allow you to get and control if accordion is open or collapsed
        /// </summary>
        public State currentState
        {
            get
            {
                return m_currentState;
            }

            // Applies the visuals every time, even when the state is unchanged; OnStateChange is
            // raised only on a real change.
            set
            {
                bool stateChange = false;
                if (m_currentState != value)
                {
                    stateChange = true;
                }

                // Set State
                m_currentState = value;

                // Set toggle button acording state
                m_hitArea.isOn = m_currentState == State.Expanded;

                // Rotate Chevron acording state
                m_chevron.GetComponent<RectTransform>().localRotation = m_currentState == State.Collapsed ? Quaternion.Euler(Vector3.zero) : Quaternion.Euler(new Vector3(0.0f, 0.0f, 270.0f));

                // Show or Hide Accordion Content according state, except header, always visible
                foreach (Transform child in transform)
                {
                    // The first child is taken as the header and is never hidden.
                    if (child.GetSiblingIndex() == 0)
                    {
                        continue;
                    }

                    child.gameObject.SetActive(m_currentState == State.Expanded ? true : false);
                }

                // Any action controlled externaly from here
                if (stateChange && OnStateChange != null)
                {
                    OnStateChange(m_currentState);
                }
            }
        }

        /// <summary>
        /// Hook for Awake() + execute on Creation if activeInHierarchy option is true
        /// </summary>
        protected void Awake()
        {
            // If there is no hitArea setup, get the chevron, it has an attach Toggle
            if (m_hitArea == null)
            {
                // Throws if neither the hit area nor the chevron is assigned.
                m_hitArea = m_chevron.GetComponent<Toggle>();
            }

            // If there is still no hitArea, then nothing toggle, the accordion is disabled
            if (m_hitArea != null)
            {
                m_hitArea.onValueChanged.AddListener(OnValueChanged);
                // Syncs the toggle with the serialized state; this can raise OnValueChanged and so
                // apply the visuals on start.
                m_hitArea.isOn = m_currentState == State.Expanded;
            }
        }

        /// <summary>
        /// On hitArea toggle value changed
        /// </summary>
        /// <param name="state">New toggle State</param>
        public void OnValueChanged(bool state)
        {
            currentState = state ? State.Expanded : State.Collapsed;
        }
    }
}
