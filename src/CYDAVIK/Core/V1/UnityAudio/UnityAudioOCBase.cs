/*
 * Base output command holding the sound ID and channel for audio playback commands, with a tick
 * passed through to OutputCommand.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class UnityAudioOCBase : OutputCommand
	{
		public UnityAudioOCBase( string ID, ChannelType chanType, int tick = 0 ) : base ( tick ){
			uniqueID = ID;
			channelType = chanType;
		}

		public string uniqueID { get; set; }
		public ChannelType channelType { get; set; }

		/// <summary>
		/// State is set to EXECUTED before Execute runs, and the method returns 0 whatever Execute
		/// returns.
		/// </summary>
		public float Invoke( View view )
		{
			state = CommandState.EXECUTED;
			float delay = Execute( view );
			return 0;
		}

		public override string ToString()
		{
			string result = string.Format("{0}:{1}, {2}", GetType().Name, uniqueID, channelType.ToString());
			return result;
		}
	}
}
