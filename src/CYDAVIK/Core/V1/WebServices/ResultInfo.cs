/*
 * Info subclass holding the latest integer value and an array of earlier ones.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class ResultInfo : Info
	{
		[JsonProperty("latest_value")]
		public int m_latestValue;

		[JsonProperty("previous_values")]
		public int[] m_previousValues;
	}
}
