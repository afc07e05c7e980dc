/*
 * Maps the recommended lesson response. It holds skill and lesson id arrays, then string-keyed
 * dictionaries that link skills to lessons and lessons to activities. Further dictionaries give
 * each lesson or activity its details, user timestamps, play counts and progress. A reader walks
 * from ids to details by turning each int into its string key. LessonInfo and LessonActivityInfo
 * describe a separate current-lesson shape with a name and per-activity completion.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
    #region CurrentLessons

    /// <summary>
    /// The Payload Itself
    /// </summary>
    public class RecommendLessonPayload : Payload
    {
        [JsonProperty("skill_ids")]
        public int[] m_skillIds;

        [JsonProperty("lesson_ids")]
        public int[] m_lessonIds;

        /// <summary>
        /// Read through ObjectOrEmptyArrayConverter, as is lesson_activity_plays; the other
        /// dictionaries here use Newtonsoft's default handling.
        /// </summary>
        [JsonProperty("skill_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, SkillInfoPayload>>))]
        public Dictionary<string, SkillInfoPayload> m_skillInfo = new Dictionary<string, SkillInfoPayload>();

        [JsonProperty("skill_lessons")]
        public Dictionary<string, int[]> m_skillLessons = new Dictionary<string, int[]>();

        [JsonProperty("lesson_info")]
        public Dictionary<string, RecommendedLessonInfo> m_lessonInfo = new Dictionary<string, RecommendedLessonInfo>();

        [JsonProperty("assessment_skills")]
        public Dictionary<string, int[]> m_assessmentSkills = new Dictionary<string, int[]>();

        [JsonProperty("lesson_activities")]
        public Dictionary<string, int[]> m_lessonActivities = new Dictionary<string, int[]>();

        [JsonProperty("activity_info")]
        public Dictionary<string, RecommendedLessonActivityInfo> m_activityInfo = new Dictionary<string, RecommendedLessonActivityInfo>();

        [JsonProperty("user_lesson_info")]
        public Dictionary<string, LessonActivityInfoPayload> m_lessonActivityInfo = new Dictionary<string, LessonActivityInfoPayload>();

        /// <summary>
        /// Has two levels of string keys, so reading one play record takes two lookups, for example
        /// m_lessonActivityPlays["3"]["8"] for outer key 3 and inner key 8. Either level may be
        /// missing, so each lookup needs a check.
        /// </summary>
        [JsonProperty("lesson_activity_plays")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, Dictionary<string, LessonActivityPlaysPayload>>>))]
        public Dictionary<string, Dictionary<string, LessonActivityPlaysPayload>> m_lessonActivityPlays = new Dictionary<string, Dictionary<string, LessonActivityPlaysPayload>>();

        /// <summary>
        /// A float per key as sent; nothing here derives it from the play counts or the completion
        /// timestamps.
        /// </summary>
        [JsonProperty("lesson_progress")]
        public Dictionary<string, float> m_lessonProgress = new Dictionary<string, float>();
    }

    public class LessonActivityInfoPayload
    {
        [JsonProperty("lesson_id")]
        public int m_lessonId;

        /// <summary>
        /// These nullable long timestamps stay null when absent or null, so an unset time differs
        /// from 0.
        /// </summary>
        [JsonProperty("assigned_timestamp")]
        public long? m_assignedTimestamp;

        [JsonProperty("completed_timestamp")]
        public long? m_completedTimestamp;
    }

    public class LessonActivityPlaysPayload
    {
        [JsonProperty("activity_id")]
        public int m_activityId;

        [JsonProperty("plays")]
        public int m_plays;

        [JsonProperty("last_played_timestamp")]
        public long? m_lastPlayedTimestamp;
    }

    /// <summary>
    /// Derives from Payload, even though it appears as a dictionary value inside
    /// RecommendLessonPayload.
    /// </summary>
    public class RecommendedLessonActivityInfo : Payload
    {
        [JsonProperty("id")]
        public int m_id;

        /// <summary>
        /// The "icontext" value lands in m_name.
        /// </summary>
        [JsonProperty("icontext")]
        public string m_name;

        [JsonProperty("icon")]
        public string m_icon;

        [JsonProperty("url")]
        public string m_url;

        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("sound")]
        public string m_sound;

        /// <summary>
        /// Joins every field into one line, and a null string field prints as nothing. For example,
        /// id 5 with no name gives "m_id: 5 ,m_name:  ,m_icon: ...".
        /// </summary>
        public override string ToString()
        {
            return "m_id: " + m_id + " ,m_name: " + m_name + " ,m_icon: " + m_icon + " ,m_url: " + m_url + " ,m_type: " + m_type + " ,m_sound: " + m_sound;
        }
    }

    /// <summary>
    /// Derives from Payload, even though it appears as a dictionary value inside
    /// RecommendLessonPayload.
    /// </summary>
    public class RecommendedLessonInfo : Payload
    {
        [JsonProperty("lesson_id")]
        public int m_lessonId;

        [JsonProperty("name")]
        public string m_name;
    }
    #endregion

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
        /// The completion date is kept as text alongside the m_isCompleted flag; neither is derived
        /// from the other.
        /// </summary>
        [JsonProperty("date_completed")]
        public string m_dateCompleted;

        [JsonProperty("is_completed")]
        public bool m_isCompleted;
    }

}
