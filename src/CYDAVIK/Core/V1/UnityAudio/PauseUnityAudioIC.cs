/*
 * Input command that forwards its sound ID and channel into one PauseUnityAudioOC, built with the
 * default tick of 0.
 */
using System.Collections.Generic;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;


namespace CYDAVIK.Core.V1.UnityAudio
{
	public class PauseUnityAudioIC : UnityAudioICBase
	{
		public PauseUnityAudioIC(string ID, ChannelType chanType ) : base( ID, chanType )
		{
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			List<OutputCommand> outputCommands = new List<OutputCommand>();
			outputCommands.Add(new PauseUnityAudioOC(uniqueID, channelType));
			return outputCommands;
		}
	}
}
