using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1.Examples
{
    /// <summary>
    /// This is an example class used to show the current version's SynapseCommand Listeners working.
    /// </summary>
    public class TestSynapseSender : MonoBehaviour {

        /// <summary>
        /// Increased before each send, so the first command carries 1.
        /// </summary>
        private int valueInt=0;
    
        void OnGUI( )
        {
            GUI.color = Color.yellow;
            // All buttons are centred on the screen width; the subscribe button sits above the
            // others at y 2.
            if (GUI.Button(new Rect(Screen.width/2-190, 50, 333, 25),"+1 = Send Synapse Command TestChangeValueSC"))
            {
                SendTestChangeValueSC();
            }
            if (GUI.Button(new Rect(Screen.width/2-190,75,333,25), "reset = Send Synapse Command TestResetValueSC") )
            {
                SendTestResetValueSC();
            }
            if (GUI.Button(new Rect(Screen.width/2-190, 2, 333, 25), "Subscribe Non MonoBehaviod Listener"))
            {
                SubscribeNonMonoBehaviodListener();
            }

        }

        /// <summary>
        /// Send general TestChangeValueSC command
        /// </summary>
        private void SendTestChangeValueSC()
        {
            var command = new TestChangeValueSC();

            // Pre-increment means the sent value and the local counter always match.
            command.valueNew = ++valueInt;
            command.count = 100;
            command.separator = " of ";

            // Goes to every active MonoBehaviour listener, then to registered non-MonoBehaviour
            // listeners.
            Transmitter.instance.ReceiveCommand(command);
        }

        /// <summary>
        /// send TestResetValueSC to dynamic listeners
        /// dynamic listeners with it access may be added after game start 
        /// for example 
        /// Transmitter.instance.AddNonMonoBehaviorListener(typeof(TestChangeValueSC), new TestChangeValueListener());
        /// </summary>
        private void SendTestResetValueSC()
        {
            // The local counter is reset even though the command below only goes to onSendCommand
            // subscribers.
            valueInt = 0;
            var command = new TestResetValueSC();
            // TestSynapseListenerTwo shows this word in place of the counter when it handles a
            // reset.
            command.wordEmpty = "empty";
            // note: will not send to standart listeners, since sistem will not know 
            // about temporary created commands like TestResetValueSC
            Transmitter.instance.SendCommandToDynamicListeners(command);
        }

        /// <summary>
        /// register non MonoBehaviour listeners of command: test
        /// in some requered time after launch app
        ///</summary>
        private void SubscribeNonMonoBehaviodListener()
        {
            // Each press adds the same singleton again, so after n presses it handles each change
            // n times.
            Transmitter.instance.AddNonMonoBehaviorListener( typeof(TestChangeValueSC) , TestNonMonoBehaviorListener.instance);
        }

    }
}
