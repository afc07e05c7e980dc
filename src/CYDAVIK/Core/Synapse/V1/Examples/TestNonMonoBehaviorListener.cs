using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1.Examples
{
    public class TestNonMonoBehaviorListener : ISynapseListener <TestChangeValueSC>
    {

        /// <summary>
        /// Random on creation, so the GUI can show that the same singleton instance is being used.
        /// </summary>
        public int uniqueId { get; set; }

        /// <summary>
        /// Default text shown until a command is handled.
        /// </summary>
        public string counterStr="object not subsribed or not recive command yet";

        #region singleton
        private static TestNonMonoBehaviorListener m_instance;
        /*
        the key point is that object must be static and can not be destroyed by system
        if it not static but still can not be destroyed by syatem it does not matter 
        due to automatic seriallization mechanism stores info about all subsribers
        and bring them back after scene relioad
        */
        public static TestNonMonoBehaviorListener instance
        {
           
            get
            {
                // Lazy creation is not thread-safe, which is fine because it is only used from the
                // Unity main thread.
                if (null == m_instance)
                {
                    m_instance = new TestNonMonoBehaviorListener();
                    // Assigned once at creation, so the id stays fixed for the life of the
                    // instance.
                    m_instance.uniqueId = Random.Range(0,int.MaxValue);
                }
                return m_instance;
            }

    }
        #endregion //singleton

    /// <summary>
    /// Called through reflection by the Transmitter once this listener has been registered.
    /// </summary>
    public void HandleSC( TestChangeValueSC command ){

            // Built from the command's fields, for example "5/100".
            counterStr = command.valueNew + "/" + command.count;
		}
	}

    public class TestNonMonoBehaviorListenerGUI : MonoBehaviour
    {
        void OnGUI()
        {

            GUI.color = Color.green;
            // Reading instance here creates the singleton if it does not exist yet, even before it
            // has been subscribed.
            GUI.Label(new Rect(Screen.width / 2-200, 222, 175, 50), "Non MonoBehavior listener (uniqueId = " + TestNonMonoBehaviorListener.instance.uniqueId + ")");

            GUI.color = Color.red;
            GUI.Label(new Rect(Screen.width / 2, 222, 333, 25), "counter: " + TestNonMonoBehaviorListener.instance.counterStr);
        }

    }
}
