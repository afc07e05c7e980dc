using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// Hides every persistent scene.
    /// </summary>
    public class HidePersistentObjectsSC : SynapseCommand
    {
    }
}
