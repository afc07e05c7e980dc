/*
 * Base input command holding the sound ID and channel shared by the play, pause and stop audio
 * commands.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class UnityAudioICBase : InputCommand
	{
		public string uniqueID;
		public ChannelType channelType;
		
		public UnityAudioICBase( string ID, ChannelType chanType, string path = null  ){
			uniqueID = ID;
			channelType = chanType;
		}

		public override string ToString()
		{
			// For example, "StopUnityAudioIC:click, NO_CHANNEL".
			string result = string.Format("{0}:{1}, {2}", GetType().Name, uniqueID, channelType.ToString());
			return result;
		}
	}
}
