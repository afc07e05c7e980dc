/*
 * Plays a random rollover sound from a list and reports a click to analytics each time the mouse
 * goes down on the notifier's object. The handler is attached in OnEnable and removed in
 * OnDisable, so a disabled component ignores clicks.
 */
using CYDAVIK.Core.V1.Analytics;
using System;
using UnityEngine;


namespace CYDAVIK.Classroom.V1 {

    public class ClassroomStudentSound : MonoBehaviour, IAnalyticsItem {
        #region MEMBER VARIABLES
        [SerializeField] private MouseEventNotifier m_notifier;
        [SerializeField] private string[] m_audioIds;

        private ClassroomControl m_classroomControl;
        #endregion

        [SerializeField] private string m_analyticsId;

        private void OnEnable() {
            m_notifier.OnMouseDownEvents += OnMouseDownHandler;
        }

        private void OnDisable() {
            m_notifier.OnMouseDownEvents -= OnMouseDownHandler;
        }

        #region EVENT HANDLERS
        /// <summary>
        /// Tracking runs even when no sound plays.
        /// </summary>
        public void OnMouseDownHandler() {
            PlaySound();
            TrackAnalyticsEvent();
        }

        public AnalyticsEventTypeEnum eventType {
            get {
                return AnalyticsEventTypeEnum.CLICK;
            }
        }

        public string analyticsId {
            get {
                return m_analyticsId;
            }
            set {
                m_analyticsId = value;
            }
        }

        public void TrackAnalyticsEvent() {
            AnalyticsReporter.TrackItem(this);
        }
        #endregion

        private void PlaySound() {
            // A null or empty list plays nothing. The integer Random.Range excludes its upper
            // bound, so with three ids it picks index 0, 1 or 2.
            if(m_audioIds != null && m_audioIds.Length > 0) {
                int seed = UnityEngine.Random.Range(0, m_audioIds.Length);

                // ClassroomControl is cached after the first successful lookup; until it exists,
                // each click logs a warning and plays nothing.
                if (m_classroomControl == null) {
                    m_classroomControl = ClassroomControl.Find();

                    if(m_classroomControl == null) {
                        Debug.LogWarning(string.Format("Attempting to play audio key {0} before ClassroomControl is created. Play aborted.", m_audioIds[seed]));

                        return;
                    }
                }

                m_classroomControl.PlaySound(m_audioIds[seed], SoundType.ROLLOVER);
            }
        }
    }
}
