/*
 * Thin front end for the scene's Gate audio: each method forwards to the Gate found in Start, and
 * does nothing or returns 0 when no Gate was found. Create and Find locate the instance by the
 * GameObject name UnityAudioContainer, and a new GameObject is made only when none is found.
 * Because the Gate lookup happens in Start, calls made before the component's first frame, such as
 * right after Create, are ignored.
 */
using CYDAVIK.Core.V1.Gate;
using UnityEngine;

namespace CYDAVIK.Core.V1.UnityAudio
{
    public class UnityAudio : MonoBehaviour
    {
        public const string CONTAINER_NAME = "UnityAudioContainer";

        private Gate.Gate m_gate;
        /// <summary>
        /// Set once in Start, so a Gate created later is not picked up.
        /// </summary>
        private bool m_gateFound;

        public static UnityAudio Create()
        {
            UnityAudio ua = Find();
            GameObject go = null;
            if (ua == null)
            {
                Debug.Log("UnityAudio.Create: is creating a new instance, since none exist already.");
                go = new GameObject(CONTAINER_NAME);
                ua = go.AddComponent<UnityAudio>();
            }
            else
            {
                Debug.Log("UnityAudio.Create: Did not create new instance, because existing instance was found. Returning.");
            }

            return ua;
        }

        public static UnityAudio Find()
        {
            // GameObject.Find matches by name and returns only active objects, so an inactive
            // container counts as missing and Create would add another.
            GameObject container = GameObject.Find(CONTAINER_NAME);
            UnityAudio us = null;
            if (container != null)
            {
                us = container.GetComponent<UnityAudio>();
            }
            else
            {
                Debug.Log("No existing instance of UnityAudio was found.");
            }

            return us;
        }

        private void Initialize()
        {
            m_gate = Gate.Gate.Find();
            m_gateFound = m_gate != null;
        }

        // Use this for initialization
        void Start()
        {
            Initialize();
        }

        // Add a sound to the Gate's list of sounds
        public void AddSound(string uniqueId, string url, string type, bool autostart, bool looping)
        {
            if (m_gateFound)
            {
                m_gate.AddSound(uniqueId, url, type, autostart, looping);
            }
        }

        // Play a sound from the Gate's list of sounds
        public void PlaySound(string uniqueId)
        {
            if (m_gateFound)
            {
                m_gate.PlaySound(uniqueId);
            }
        }

        public void PauseSound(string uniqueId)
        {
            if (m_gateFound)
            {
                m_gate.PauseSound(uniqueId);
            }
        }

        public void StopSound(string uniqueId)
        {
            if (m_gateFound)
            {
                m_gate.StopSound(uniqueId);
            }
        }

        /// <summary>
        /// Returns 0 when no Gate was found, which a caller cannot tell apart from a real zero
        /// duration.
        /// </summary>
        public float GetDuration(string uniqueId)
        {
            float dur = 0f;

            if (m_gateFound)
            {
                dur = m_gate.GetDuration(uniqueId);
            }

            return dur;
        }

        /// <summary>
        /// Returns 0 when no Gate was found.
        /// </summary>
        public float GetPosition(string uniqueId)
        {
            float pos = 0f;

            if (m_gateFound)
            {
                pos = m_gate.GetPosition(uniqueId);
            }

            return pos;
        }

        public void SetPosition(string uniqueId, float position)
        {
            if (m_gateFound)
            {
                m_gate.SetPosition(uniqueId, position);
            }
        }

        /// <summary>
        /// Passes the URL, looping flag and type straight to the Gate; no Sound object or ID is
        /// created here.
        /// </summary>
        public void PlayNewSound(string url, bool looping, string type)
        {
            if (m_gateFound)
            {
                m_gate.PlayNewSound(url, looping, type);
            }
        }
    }
}
