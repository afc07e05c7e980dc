/*
 * Example command payloads. TestChangeValueSC carries a new value, a total and a separator that
 * listeners join into text such as "3 of 100". TestResetValueSC carries the word shown after a
 * reset.
 */
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1.Examples
{
    public class TestChangeValueSC : SynapseCommand
    {
        public int valueNew { get; set; }
        public int count { get; set; }
        public string separator { get; set; }
    }
    public class TestResetValueSC : SynapseCommand
    {
        public string wordEmpty { get; set; }
    }


    public class TicketMachineDataSC : SynapseCommand
    {
        public string TicketMachineDataJson { get; set; }
    }


}
