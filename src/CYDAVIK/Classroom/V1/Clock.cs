/*
 * Rotates three clock hands every frame from the local system time.
 */
using UnityEngine;
using System;

namespace CYDAVIK.Classroom.V1 {
    public class Clock : MonoBehaviour {

        // constants
        private const float HOURS_TO_DEGREES = 30f;
        private const float MINUTES_TO_DEGREES = 6f;
        private const float SECONDS_TO_DEGREES = 6f;

        // member variables
        [SerializeField] private RectTransform m_second;
        [SerializeField] private RectTransform m_minute;
        [SerializeField] private RectTransform m_hour;

        private void Update () {
            DateTime time = DateTime.Now;

            // Negative angles turn the hands clockwise. The hour hand adds minutes as a fraction:
            // at 3:30 it sits at (3 + 0.5) × −30 = −105 degrees. Minute and second hands move in
            // whole steps.
            m_hour.rotation = Quaternion.Euler(0f, 0f, ((time.Hour + (time.Minute / 60f)) * -HOURS_TO_DEGREES));
            m_minute.rotation = Quaternion.Euler(0f, 0f, time.Minute * -MINUTES_TO_DEGREES);
            m_second.rotation = Quaternion.Euler(0f, 0f, time.Second * -SECONDS_TO_DEGREES);
        }
    }

}
