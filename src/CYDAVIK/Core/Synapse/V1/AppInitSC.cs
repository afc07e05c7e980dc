/*
 * Synapse command that carries one string, goTo, set once at construction.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class AppInitSC : SynapseCommand
    {
        public string goTo { get; private set; }
        public AppInitSC(string goToFromNative)
        {
            goTo = goToFromNative;
        }
    }
}
