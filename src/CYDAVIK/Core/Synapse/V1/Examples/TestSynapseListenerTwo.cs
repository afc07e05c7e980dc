using UnityEngine;


namespace CYDAVIK.Core.Synapse.V1.Examples
{
    /// <summary>
    /// this listener display a text below of first example, 
    /// that contains a value received from the TestChangeValueSC command
    /// </summary>
    public class TestSynapseListenerTwo : MonoBehaviour ,
        ISynapseListener<TestChangeValueSC> ,
        ISynapseListener<TestResetValueSC> 
    {
        
        /// <summary>
        /// Shown until the first command arrives.
        /// </summary>
        string valueToShow="nothing to show";

        void OnGUI( )
        {
            GUI.color = Color.green;
            GUI.Label(new Rect(Screen.width / 2-200, 125, 175, 25), "Listener 2 Counter:");
            GUI.Label (new Rect ( Screen.width / 2 , 125, 175, 25 ), valueToShow );
        }

        public void HandleSC(TestChangeValueSC command)
        {
            var tmpSeparator = command.separator;
            // Built from the command's fields, so a value of 3 with count 100 and separator " of "
            // shows "3 of 100".
            valueToShow = command.valueNew.ToString() + tmpSeparator + command.count.ToString();
        }
        public void HandleSC(TestResetValueSC command)
        {
            // The reset shows whatever word the sender put in the command.
            valueToShow = command.wordEmpty;
        }

    }

}
