/*
 * Info subclass with a completion flag, an integer progress value and a pause date kept as a
 * string.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class SkillsInfo : Info
	{
		[JsonProperty("is_completed")]
		public bool m_isCompleted;

		[JsonProperty("progress")]
		public int m_progress;

		[JsonProperty("date_paused")]
		public string m_datePaused;
	}
}
