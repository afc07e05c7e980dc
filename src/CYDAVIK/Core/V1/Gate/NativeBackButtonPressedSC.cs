using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Gate
{
    /// <summary>
    /// The phone's back button was pressed.
    /// </summary>
    public class NativeBackButtonPressedSC : SynapseCommand
    {
    }
}
