/*
 * Progress data as two nested maps, each an outer key to inner keys, holding play counts and
 * completion percentages.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
	public class RecommendedLessonProgress
	{
		[JsonProperty("activity_plays")]
		public Dictionary<string, Dictionary<string, int>> m_activityPlays = new Dictionary<string, Dictionary<string, int>>();

		[JsonProperty("percent_complete")]
		public Dictionary<string, Dictionary<string, float>> m_percentComplete = new Dictionary<string, Dictionary<string, float>>();

        /// <summary>
        /// Builds an indented text dump. For example, m_activityPlays {"x": {"y": 2}} adds a line
        /// "\t\t\tx:" then "\t\t\t\ty: 2,". Every inner entry ends with a comma, the last one
        /// included. Empty maps leave only the two section headers.
        /// </summary>
        public override string ToString()
        {
            string fullString = "\tRecommendedLessonProgress:\n";
            fullString += "\t\tm_activityPlays:\n";

            foreach(KeyValuePair<string, Dictionary<string, int>> kvp in m_activityPlays) {
                fullString += "\t\t\t" + kvp.Key + ":\n";
                foreach(KeyValuePair<string, int> kvp2 in kvp.Value) {
                    fullString += "\t\t\t\t" + kvp2.Key + ": " + kvp2.Value + ",\n";
                }
            }

            fullString += "\t\tm_percentComplete:\n";

            foreach(KeyValuePair<string, Dictionary<string, float>> kvp in m_percentComplete) {
                fullString += "\t\t\t" + kvp.Key + ":\n";
                foreach(KeyValuePair<string, float> kvp2 in kvp.Value) {
                    fullString += "\t\t\t\t" + kvp2.Key + ": " + kvp2.Value + ",\n";
                }
            }


            return fullString;
        }
	}
}
