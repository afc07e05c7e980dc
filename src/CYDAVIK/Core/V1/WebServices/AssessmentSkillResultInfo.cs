/*
 * Maps the skill result response. The payload holds master group ids and string-keyed dictionaries
 * of groups, group assessments, assessment info, assessment instances, instance details and
 * skills. Each instance carries string-keyed results with totals, a percentage and a proficiency
 * level. Most of these dictionaries, and the response's payload field itself, are read through
 * ObjectOrEmptyArrayConverter instead of Newtonsoft's default handling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
    public class AssessmentSkillResultInfoPayload : Payload
    {
        [JsonProperty("master_group_ids")]
        public int[] m_masterIDs;

        /// <summary>
        /// This is the only converted dictionary here without an initializer, so it can be null
        /// when the key is absent.
        /// </summary>
        [JsonProperty("assessment_skills")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int[]>>))]
        public Dictionary<string, int[]> m_assessmentSkills;

        /// <summary>
        /// Reuses GroupInfoPayload from the assessment tree types and, unlike its neighbours, has
        /// no converter.
        /// </summary>
        [JsonProperty("group_info")]
        public Dictionary<string, GroupInfoPayload> m_groupInfo = new Dictionary<string, GroupInfoPayload>();

        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int[]>>))]
        [JsonProperty("group_assessments")]
        public Dictionary<string, int[]> m_groupAssessments = new Dictionary<string, int[]>();

        [JsonProperty("assessment_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, AssessmentInfoData>>))]
        public Dictionary<string, AssessmentInfoData> m_assessmentInfo = new Dictionary<string, AssessmentInfoData>();

        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int[]>>))]
        [JsonProperty("assessment_instances")]
        public Dictionary<string, int[]> m_assessmentInstance = new Dictionary<string, int[]>();

        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, InstanceInfoPayload>>))]
        [JsonProperty("instance_info")]
        public Dictionary<string, InstanceInfoPayload> m_instanceInfo = new Dictionary<string, InstanceInfoPayload>();

        [JsonProperty("skill_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, SkillInfoPayload>>))]
        public Dictionary<string, SkillInfoPayload> m_skillInfo = new Dictionary<string, SkillInfoPayload>();

    }

    /// <summary>
    /// Marked Serializable, and declares its own "payload" field with a converter on top of its
    /// ApiResponse&lt;T&gt; base.
    /// </summary>
    [Serializable]
    public class AssessmentSkillResultApiResponse : ApiResponse<AssessmentSkillResultInfoPayload>
    {
        [JsonProperty("payload")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<AssessmentSkillResultInfoPayload>))]
        public AssessmentSkillResultInfoPayload m_payload;
    }

    public class InstanceInfoPayload
    {
        [JsonProperty("assessment_instance_id")]
        public int m_instanceId;

        [JsonProperty("assessment_id")]
        public int m_assessmentId;

        /// <summary>
        /// Nullable, so a missing or null status stays null.
        /// </summary>
        [JsonProperty("assessment_instance_status")]
        public AssessmentStatus? m_assessmentStatus;

        /// <summary>
        /// Kept as the raw string; nothing here parses it into a time.
        /// </summary>
        [JsonProperty("timestamp_last_update")]
        public string m_lastUpdate;

        /// <summary>
        /// Starts empty; each string key holds a result with totals, a percentage and a proficiency
        /// level.
        /// </summary>
        [JsonProperty("skill_results")]
        public Dictionary<string, SkillResultInfoPayload> m_skillResults = new Dictionary<string, SkillResultInfoPayload>();
    }

    public class SkillInfoPayload
    {
        [JsonProperty("skill_id")]
        public int m_skillId;

        [JsonProperty("skill_name")]
        public string m_skillName;
    }

    public class SkillResultInfoPayload
    {
        [JsonProperty("total_questions")]
        public int m_totalQuestions;

        [JsonProperty("total_correct_responses")]
        public int m_totalCorrectResponses;

        /// <summary>
        /// Read as sent, not derived from the two totals above, so nothing in this class keeps the
        /// three consistent.
        /// </summary>
        [JsonProperty("percentage")]
        public float m_percentage;

        [JsonProperty("proficiency_level")]
        public int m_proficiencyLevel;
    }
}
