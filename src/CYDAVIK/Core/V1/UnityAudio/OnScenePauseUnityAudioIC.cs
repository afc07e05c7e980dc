/*
 * Input command that ignores the model and turns a scene pause into a single
 * OnScenePauseUnityAudioOC; ToString gives only the type name.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
	/// <summary>
	/// On scene pause unity audio input command.
	/// </summary>
	public class OnScenePauseUnityAudioIC : InputCommand
	{
		/// <summary>
		/// The list always holds exactly one output command.
		/// </summary>
		protected override List<OutputCommand> Execute(Model model)
		{
			List<OutputCommand> outputCommands = new List<OutputCommand>();
			outputCommands.Add(new OnScenePauseUnityAudioOC());
			return outputCommands;
		}

		public override string ToString()
		{
			string result = string.Format("{0}", GetType().Name);
			return result;
		}
	}
}
