/*
 * Exercises the Transmitter command bus with the example senders and listeners. The checks cover
 * delivery by exact command type to active MonoBehaviour listeners and to registered
 * non-MonoBehaviour ones, commands passed as objects or as JSON strings, and the log messages for
 * bad input. Each test first adds its own Transmitter GameObject and then reaches the bus through
 * Transmitter.instance or the returned component.
 */
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Synapse.V1.Examples;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CommandBusTests : SceneTest
    {
        [Fact]
        public void J07_CommandBus_DeliversToEveryListenerOfTheExactType()
        {
            new GameObject("Synapse").AddComponent<Transmitter>();
            new GameObject("Sender").AddComponent<TestSynapseSender>();
            var shown = new GameObject("Listener").AddComponent<TestSynapseListenerTwo>();
            var hidden = new GameObject("Hidden").AddComponent<TestSynapseListenerTwo>();
            // An inactive listener of the same type is not reached and keeps its initial text.
            hidden.gameObject.SetActive(false);
            var nonMono = TestNonMonoBehaviorListener.instance;

            // The example's buttons: subscribe its listener, then send a change.
            PressGUI("Subscribe Non MonoBehaviod Listener");
            PressGUI("+1 = Send Synapse Command TestChangeValueSC");

            // The change command reaches both listeners, and each formats value and count in its
            // own way: the MonoBehaviour one as 1 of 100, the registered one as 1/100.
            Assert.Equal("1 of 100", Field<string>(shown, "valueToShow"));
            Assert.Equal("nothing to show", Field<string>(hidden, "valueToShow"));
            Assert.Equal("1/100", nonMono.counterStr);

            // A reset command reaches the MonoBehaviour listener, not the one registered for changes.
            Transmitter.instance.ReceiveCommand(new TestResetValueSC { wordEmpty = "empty" });
            Assert.Equal("empty", Field<string>(shown, "valueToShow"));
            Assert.Equal("1/100", nonMono.counterStr);

            // The same command as JSON arrives with its values.
            var json = Saver.instance.ConvertObjectToString(new TestChangeValueSC { valueNew = 7, count = 9, separator = "-" });
            Transmitter.instance.ReceiveCommandString(json);
            Assert.Equal("7-9", Field<string>(shown, "valueToShow"));
            Assert.Equal("7/9", nonMono.counterStr);
        }

        [Fact]
        public void Transmitter_RejectsBadInput()
        {
            new GameObject("Synapse").AddComponent<Transmitter>();
            new GameObject("Second").AddComponent<Transmitter>();
            // The second Transmitter logs the duplicate message.
            Assert.True(Logged("Synapse duplicated!"));

            Transmitter.instance.ReceiveCommandString("{ not json");
            Assert.True(Logged("Sent params parsing problem!"));

            // A MonoBehaviour is reached through the scene scan and may not register as well;
            // a listener must implement the command's interface.
            var mono = new GameObject("Listener").AddComponent<TestSynapseListenerTwo>();
            Transmitter.instance.AddNonMonoBehaviorListener(typeof(TestChangeValueSC), mono);
            Transmitter.instance.AddNonMonoBehaviorListener(typeof(TestResetValueSC), new TestNonMonoBehaviorListener());
            Transmitter.instance.ReceiveCommand(new TestChangeValueSC { valueNew = 2, count = 3, separator = "/" });
            Assert.Equal("2/3", Field<string>(mono, "valueToShow"));
            // The two rejected registrations log two IsValidNonMonobehaviorListener messages, yet
            // the MonoBehaviour still receives the change command.
            Assert.Equal(2, Engine.Log.Count(l => l.Contains("IsValidNonMonobehaviorListener falied")));
        }

        [Fact]
        public void Transmitter_SendsDynamicCommandsAsJsonOnly()
        {
            var transmitter = new GameObject("Synapse").AddComponent<Transmitter>();
            var listener = new GameObject("Listener").AddComponent<TestSynapseListenerTwo>();
            string sent = null;
            // The handler captures the JSON sent. The dynamic send leaves the scene listener's
            // text unchanged, and Loader turns the JSON back into a reset command holding none.
            transmitter.onSendCommand += json => sent = json;

            transmitter.SendCommandToDynamicListeners(new TestResetValueSC { wordEmpty = "none" });

            Assert.Equal("nothing to show", Field<string>(listener, "valueToShow"));
            var back = (TestResetValueSC)Loader.instance.LoadObjectFromString(sent);
            Assert.Equal("none", back.wordEmpty);
        }
    }
}
