/*
 * Listener that handles one SynapseCommand subtype through HandleSC.
 */
namespace CYDAVIK.Core.Synapse.V1
{
	public interface ISynapseListener<SynapseCommandType> : IListener where SynapseCommandType : SynapseCommand
	{
		void HandleSC(SynapseCommandType command);
	}
}
