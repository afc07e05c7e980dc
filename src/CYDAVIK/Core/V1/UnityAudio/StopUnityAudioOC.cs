/*
 * Output command that stops either a whole channel or one sound on it, chosen by whether uniqueID
 * is empty.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class StopUnityAudioOC : UnityAudioOCBase
	{
		public StopUnityAudioOC( string ID, ChannelType chanType, int tick = 0 ) : base( ID, chanType, tick )
		{
		}

		protected override float Execute( View view)
		{
			StopSound2D();
			return 0;
		}

		private void StopSound2D()
		{
			Sound2dChannelController channel = Sound2dChannelsList.GetChannel(channelType);

			// A null or empty ID stops the whole channel, if it exists; otherwise only the sound
			// found by that ID on the channel is stopped.
			if (string.IsNullOrEmpty(uniqueID))
			{
				if (channel != null)
					channel.Stop();
			}
			else
			{
				Sound2D sound = Sound2dChannelController.FindSound(channel, uniqueID);
				if (sound != null)
				{
					sound.Stop();
				}
			}
		}
	}
}
