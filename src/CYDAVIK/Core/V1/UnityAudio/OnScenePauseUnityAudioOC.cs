/*
 * Output command that pauses sounds through Sound2dChannelsList when the scene pauses, then
 * returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class OnScenePauseUnityAudioOC : OutputCommand
	{

		public override string ToString ()
		{
			string result = string.Format ("{0}", GetType ().Name);
			return result;
		}

		protected override float Execute (View view)
		{
			Sound2dChannelsList.PauseSoundsOnScenePause ();
			return 0;
		}
	}
}
