using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class PlayUnityAudioOC : UnityAudioOCBase
	{
		public PlayUnityAudioOC( string path, string ID, ChannelType chanType, bool soundIsStreamed = true, int tick = 0 ) : base( ID, chanType, tick )
		{
			pathToClip = path;
			isStreamed = soundIsStreamed;
		}

		private string pathToClip { get; set; }
		private bool isStreamed { get; set; }
		private bool isLooped { get; set; }

		protected override float Execute(View view)
		{
			PlaySound2D();
			return 0;
		}

		private void PlaySound2D()
		{
			// A null or empty ID plays the whole channel and ignores pathToClip.
			if (string.IsNullOrEmpty(uniqueID))
			{
				Sound2dChannelController channel = Sound2dChannelsList.GetChannel(channelType);
				if (channel != null)
					channel.Play();
			}
			else
			{
				bool setupNewSound = false;
				// A named channel that does not exist yet gets a new sound from pathToClip; otherwise
				// a sound with this ID is looked for on the channel, or among the sounds without one
				// for NO_CHANNEL, to resume.
				if( channelType != ChannelType.NO_CHANNEL && Sound2dChannelsList.GetChannel(channelType) == null ){
					setupNewSound = true;
				} else {
					Sound2dChannelController channel = Sound2dChannelsList.GetChannel(channelType);
					Sound2D sound = Sound2dChannelController.FindSound(channel, uniqueID);
					if (sound != null) {
						sound.Play();
					} else if (!string.IsNullOrEmpty (pathToClip))
						setupNewSound = true;
				}

				if (setupNewSound) {
					Sound2D.Play (pathToClip, channelType, 1, isStreamed, 1, isLooped, uniqueID);
				}
			}
		}
	}
}
