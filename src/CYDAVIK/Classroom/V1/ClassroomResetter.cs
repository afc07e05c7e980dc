/*
 * Keeps one instance alive across scene loads and clears the saved classroom state when the app
 * resumes after more than an hour paused. Awake destroys any later duplicate.
 */
using CYDAVIK.Classroom.V1;
using UnityEngine;

namespace CYDAVIK.Classroom.V1 {

    public class ClassroomResetter : MonoBehaviour {

        private float m_pauseTime;

        // private properties
        static ClassroomResetter m_instance = null;

        void Awake () {
            if (m_instance != null) {
                Destroy (gameObject);
            } else {
                m_instance = this;
            }
        }

        void Start () {
            DontDestroyOnLoad (transform.gameObject);
        }

        void OnApplicationPause (bool paused) {
            if(paused) {
                m_pauseTime = Time.realtimeSinceStartup;
            } else {
                // Uses real time in seconds: a 61-minute pause clears the saved state, and a
                // 59-minute pause does not.
                if(Time.realtimeSinceStartup - m_pauseTime > 3600) {
                    ClassroomSaveState.Clear();
                }
            }
        }
    }
}
