/*
 * Input command that carries a clip path and a streaming flag, which defaults to true, beside the
 * ID and channel, and passes them into one PlayUnityAudioOC.
 */
using System.Collections.Generic;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class PlayUnityAudioIC : UnityAudioICBase
	{
		public PlayUnityAudioIC( string ID, ChannelType chanType, string path, bool soundIsStreamed = true ) : base ( ID, chanType )
		{
			pathToClip = path;
			isStreamed = soundIsStreamed;
		}

		private string pathToClip { get; set; }
		private bool isStreamed { get; set; }

		protected override List<OutputCommand> Execute(Model model)
		{
			List<OutputCommand> outputCommands = new List<OutputCommand>();
			// PlayUnityAudioOC takes the path first, then the ID, channel and streaming flag.
			outputCommands.Add(new PlayUnityAudioOC(pathToClip, uniqueID, channelType, isStreamed));
			return outputCommands;
		}
	}
}
