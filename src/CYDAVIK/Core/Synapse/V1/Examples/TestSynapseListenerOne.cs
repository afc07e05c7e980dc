/*
 * Listens for both example commands and shows a blinking red notice for five seconds after each
 * one arrives. Each HandleSC only records the text and the arrival time. OnGUI reads them every
 * frame to decide whether to draw.
 */
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1.Examples
{
    /// <summary>
    /// this listener displays a flash notification when a reset event is received
    /// </summary>
    public class TestSynapseListenerOne : MonoBehaviour ,
        ISynapseListener<TestChangeValueSC> ,
        ISynapseListener<TestResetValueSC> 
    {

        private bool    m_isResetFXshown = false;
        private bool    m_isTestVisible  = false;
        private float   m_startFXtime=0;
        private float   m_intervalFX = 5;
        private string  blinkedtext = string.Empty;
        void OnGUI()
        {
            GUI.color = Color.green;
            GUI.Label(new Rect(Screen.width / 2-200, 100, 175, 25), "Listener 1 FX :" );
            if (!m_isResetFXshown)
                return;

            // Ends the effect once m_intervalFX seconds have passed since the last command. The
            // current frame can still draw.
            if (m_startFXtime + m_intervalFX < Time.time)
                m_isResetFXshown=false;

            // Blink rule: the text is drawn only in the first half of each elapsed second. For
            // example, 2.3 s after the command the fraction is 0.3, so it is drawn; at 2.7 s it is
            // hidden.
            if (Time.time - m_startFXtime - (Mathf.Floor(Time.time - m_startFXtime)) > 0.5f)
                return;

            GUI.color = Color.red;
            GUI.Label(new Rect(Screen.width / 2, 100, 250, 25), blinkedtext);
    
        }
        

        /// <summary>
        /// Both handlers restart the five-second window, so a new command extends the effect and
        /// replaces its text.
        /// </summary>
        public void HandleSC(TestResetValueSC command)
        {
            m_isResetFXshown = true;
            m_startFXtime = Time.time;
            blinkedtext = "WARNING!!! value was reseted!!!";
        }

        public void HandleSC(TestChangeValueSC command)
        {
            m_isResetFXshown = true;
            m_startFXtime = Time.time;
            blinkedtext = "chaged to " + command.valueNew;
        }
    }
}
