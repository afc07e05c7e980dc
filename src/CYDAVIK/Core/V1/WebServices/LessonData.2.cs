using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
    // Current Lesson
    public class LessonInfo
    {
        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("activity_info")]
        public Dictionary<string, LessonActivityInfo> m_lessonActivityInfo = new Dictionary<string, LessonActivityInfo>();
    }

    public class LessonActivityInfo
    {
        [JsonProperty("activity_name")]
        public string m_activityName;

        /// <summary>
        /// Date kept as a raw string and not parsed.
        /// </summary>
        [JsonProperty("date_completed")]
        public string m_dateCompleted;

        [JsonProperty("is_completed")]
        public bool m_isCompleted;
    }

}
