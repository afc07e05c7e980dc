/*
 * Engine section of a puzzle start payload; level_info maps string keys to levels of type T, which
 * must derive from Level.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
	public class PuzzleEngineInfo<T> where T : Level
	{
		[JsonProperty("activity_info")]
		public ActivityInfo m_activityInfo;

		[JsonProperty("level_info")]
		public Dictionary<string, T> m_levelInfo= new Dictionary<string, T>();

		[JsonProperty("puzzle_info")]
		public PuzzleInfo m_puzzleInfo = new PuzzleInfo();
	}
}
