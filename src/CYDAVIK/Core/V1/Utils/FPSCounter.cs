/*
 * Shows a smoothed frames-per-second and frame-time readout in a UI Text, refreshed once per
 * update interval and colored by speed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Utils
{
    public class FPSCounter : MonoBehaviour
    {
        float m_deltaTime = 0.0f;

        [SerializeField]
        private Text m_fpsLabel = null;
        [SerializeField]
        private float m_updateInterval = 0.5f;
        //-------------------
        private float m_timeLeft;

        // [07/04/2019]
        #region MonoMVC stuffs
        void OnAwake()
        {
            if (m_fpsLabel == null)
            {
                Debug.LogError("FPS Label reference not set! GameObject: " + this.name);
            }

            m_deltaTime = 0;
        }
        #endregion

        void Update()
        {
            // Exponential moving average with weight 0.1: a previous value of 0.020 and a 0.030
            // frame give 0.021.
            m_deltaTime += (Time.deltaTime - m_deltaTime) * 0.1f;
            m_timeLeft -= Time.deltaTime;


            // m_timeLeft starts at zero, so the label is written on the first frame and then once
            // per interval.
            if (m_fpsLabel != null && m_timeLeft <= 0.0)
            {
                StringBuilder sb = new StringBuilder("FPS: ");
                float fps = 1.0f / m_deltaTime;
                float ms = m_deltaTime * 1000.0f;
                sb.AppendLine(fps.ToString("F2"));
                sb.Append("MS: " + ms.ToString("F2"));
                m_fpsLabel.text = sb.ToString();

                // Below 10 fps the label is red, from 10 up to 30 it is yellow, and from 30 upward
                // it is green.
                if (fps < 10)
                    m_fpsLabel.color = Color.red;
                else
                {
                    if (fps < 30)
                        m_fpsLabel.color = Color.yellow;
                    else
                        m_fpsLabel.color = Color.green;
                }

                m_timeLeft = m_updateInterval;
            }
        }
    }
}
