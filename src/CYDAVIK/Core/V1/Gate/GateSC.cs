using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Gate
{
    /// <summary>
    /// Tells the scripts that the phone app paused, resumed, stopped or recycled them.
    /// </summary>
    public class GateSC : SynapseCommand
    {
        public enum GateEventType
        {
            PAUSE,
            RESUME,
            STOP,
            RECYCLE
        }

        public GateEventType eventType { get; set; }

        public string argument { get; set; }

        public GateSC()
        {
        }

        public GateSC(GateEventType eventType, string argument)
        {
            this.eventType = eventType;
            this.argument = argument;
        }
    }
}
