/*
 * Commands are SerializableObject subclasses, so Transmitter can turn them into text with Saver
 * and rebuild them with Loader. Listeners are matched on the exact runtime type. A listener for
 * SynapseCommand itself does not receive these subclasses.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.Synapse.V1
{
  public class SettingsSavedSC : SynapseCommand {};

    public class SynapseCommand : SerializableObject
    {
        public SynapseCommand()
        {
        }

    };

    public class ContinueValueSC : SynapseCommand
    {
        public ContinueValueSC()
        {
            
        }

        public string ContinueUrlData
        {
            get;
            set;
        }
    };

    public class MoreGamesValueSC : SynapseCommand
    {
        public MoreGamesValueSC()
        {
            
        }

        public string MoreGamesUrlData
        {
            get;
            set;
        }
    };

}
