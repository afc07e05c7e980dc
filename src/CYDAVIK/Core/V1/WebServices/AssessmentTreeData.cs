using CYDAVIK.Core.V1.WebServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
    #region AssessmentInfo

    public class AssessmentInfoData
    {
        [JsonProperty("assessment_id")]
        public int m_id;

        [JsonProperty("assessment_name")]
        public string m_name;

        [JsonProperty("assessment_description")]
        public string m_description;

        [JsonProperty("assessment_introduction")]
        public string m_introduction;

        [JsonProperty("assessment_group_id")]
        public int m_groupID;

        [JsonProperty("assessment_group_position")]
        public int m_groupPosition;

        [JsonProperty("assessment_instance_status")]
        public AssessmentStatus? m_assessmentStatus;

        [JsonProperty("timestamp_last_update")]
        public string m_lastUpdate;

        /// <summary>
        /// Null when no instance has been started for this assessment yet.
        /// </summary>
        [JsonProperty("assessment_instance_id")]
        public int? m_instanceID;

        [JsonProperty("progress")]
        public float? m_progress;
    }

    /// <summary>
    /// The Payload Itself
    /// </summary>
    public class AssessmentInfoPayload : Payload
    {
        [JsonProperty("master_group_ids")]
        public int[] m_masterIDs; // 0 or 1 master group ids depending on account

        [JsonProperty("group_ids")]
        public int[] m_groupIDs; // 0 or more child group ids depending on master id

        [JsonProperty("assessment_ids")]
        public int[] m_assessmentIDs; // 0 or more assessment ids depending on group ids

        /// <summary>
        /// Read from "group_info" despite the member name.
        /// </summary>
        [JsonProperty("group_info")]
        public Dictionary<string, GroupInfoPayload> m_memberInfo = new Dictionary<string, GroupInfoPayload>(); // group info based on master_group_ids

        [JsonProperty("group_assessments")]
        public Dictionary<string, int[]> m_groupAssessments = new Dictionary<string, int[]>(); // group assessment ids based on group_ids

        [JsonProperty("assessment_info")]
        public Dictionary<string, AssessmentInfoData> m_assessmentInfo = new Dictionary<string, AssessmentInfoData>(); // assessment info based on assessment_ids
    }

    public class GroupInfoPayload
    {
        [JsonProperty("assessment_group_name")]
        public string m_groupName;

        [JsonProperty("children")]
        public int[] m_children;
    }

    #endregion

    // Continued with assessment tree stuff (most likely will stay as API, but need to remain for JSON purposes)
    public class ChildrenInfo
    {
        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("assessment_info")]
        public Dictionary<string, ComprehensiveAssessmentInfo<SkillsInfo>> m_assessmentInfo = new Dictionary<string, ComprehensiveAssessmentInfo<SkillsInfo>>();

        [JsonProperty("result_info")]
        public Dictionary<string, ComprehensiveAssessmentInfo<ResultInfo>> m_resultInfo = new Dictionary<string, ComprehensiveAssessmentInfo<ResultInfo>>();
    }

    /// <summary>
    /// T picks whether each node carries skill details or result details; it must derive from Info.
    /// </summary>
    public class ComprehensiveAssessmentInfo<T> where T : Info
    {
        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("comprehensive_assessment")]
        public T m_comprehensiveAssessment;

        [JsonProperty("skills_groups_info")]
        public Dictionary<string, SkillsGroupInfo<T>> m_skillsGroupInfo =
            new Dictionary<string, SkillsGroupInfo<T>>();
    }

    /// <summary>
    /// Abstract base so one generic tree holds either skills or results, each with a name.
    /// </summary>
    public abstract class Info
    {
        [JsonProperty("name")]
        public string m_name;
    }
}
