/*
 * Puzzle start payload: a long log id, a rating, and engine info whose level type T the caller
 * chooses.
 */
using Newtonsoft.Json;


namespace CYDAVIK.Core.V1.WebServices
{
	public class StartPuzzleActivityPayload<T> : Payload where T : Level
	{
		[JsonProperty("log_id")]
		public long m_logID;

		[JsonProperty("rating")]
		public int m_rating;

		[JsonProperty("engine_info")]
		public PuzzleEngineInfo<T> m_engineInfo= new PuzzleEngineInfo<T>();
	}
}
