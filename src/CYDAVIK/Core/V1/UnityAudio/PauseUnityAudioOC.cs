/*
 * Output command that pauses either a whole channel or one sound on it, chosen by whether uniqueID
 * is empty.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class PauseUnityAudioOC : UnityAudioOCBase
	{
		public PauseUnityAudioOC( string ID, ChannelType chanType, int tick = 0 ) : base( ID, chanType, tick )
		{
		}

		protected override float Execute(View view)
		{
			PauseSound2D();
			return 0;
		}

		private void PauseSound2D()
		{
			Sound2dChannelController channel = Sound2dChannelsList.GetChannel(channelType);
			// A null or empty ID pauses the whole channel, if it exists; otherwise only the sound
			// with that ID is paused.
			if (string.IsNullOrEmpty(uniqueID))
			{
				if (channel != null)
					channel.Pause(false);
			}
			else
			{
				Sound2D sound = Sound2dChannelController.FindSound(channel, uniqueID);
				if (sound != null)
				{
					sound.Pause(false);
				}
			}
		}
	}
}
