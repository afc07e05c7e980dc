/*
 * Output command that resumes sounds through Sound2dChannelsList after a scene pause, then returns
 * 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
	public class OnSceneResumeUnityAudioOC : OutputCommand
	{

		public override string ToString ()
		{
			string result = string.Format ("{0}", GetType ().Name);
			return result;
		}

		protected override float Execute (View view)
		{
			Sound2dChannelsList.ResumeSoundsAfterScenePause ();
			return 0;
		}
	}
}
