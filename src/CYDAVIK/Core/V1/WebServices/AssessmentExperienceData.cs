/*
 * Maps the assessment experience response. One payload carries the assessment, its current
 * instance and the skill ids, plus string-keyed dictionaries of screens, questions and answers,
 * the screen index and total, and a completion flag. Screens hold int question ids and questions
 * hold int answer ids, while the payload's dictionaries use string keys. A reader therefore turns
 * each int id into a string before looking it up, for example m_answersInfo["7"] for answer id 7.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
    public class AnswerInfoData
    {
        [JsonProperty("answer_id")]
        public int m_answerID;

        [JsonProperty("question_id")]
        public int m_questionID;

        [JsonProperty("answer_short_name")]
        public string m_shortName;

        [JsonProperty("answer_text")]
        public string m_text;

        /// <summary>
        /// Nullable ints here stay null when the key is missing or null in the JSON, which keeps an
        /// absent value apart from 0.
        /// </summary>
        [JsonProperty("answer_value")]
        public int? m_value;

        [JsonProperty("answer_position")]
        public int? m_position;

        [JsonProperty("answer_image")]
        public string m_image;

        [JsonProperty("answer_is_no_response")]
        public int? m_isNoResponse;

        [JsonProperty("answer_type")]
        public int? m_type;
    }

    /// <summary>
    /// The dictionary fields start empty, so a missing key leaves an empty map, but an explicit
    /// JSON null replaces the map with null.
    /// </summary>
    public class AssessmentExperienceInfoPayload : Payload
    {
        [JsonProperty("assessment_info")]
        public AssessmentInfoData m_assessmentInfo;

        [JsonProperty("assessment_instance")]
        public AssessmentInstanceData m_instanceInfo;

        /// <summary>
        /// Unlike the dictionaries below, this array has no initializer, so it is null when the key
        /// is absent.
        /// </summary>
        [JsonProperty("assessment_skills")]
        public int[] m_assessmentSkillsInfo;

        [JsonProperty("screen_info")]
        public Dictionary<string, ScreenInfoData> m_screenInfo = new Dictionary<string, ScreenInfoData>();

        [JsonProperty("questions_info")]
        public Dictionary<string, QuestionInfoData> m_questionsInfo = new Dictionary<string, QuestionInfoData>();

        [JsonProperty("answer_info")]
        public Dictionary<string, AnswerInfoData> m_answersInfo = new Dictionary<string, AnswerInfoData>();

        [JsonProperty("screen_index")]
        public int m_screenIndex;

        [JsonProperty("total_screens")]
        public int m_totalScreens;

        [JsonProperty("completed")]
        public bool m_isCompleted;

        /// <summary>
        /// Each string key maps to an int array, and Newtonsoft reads each JSON array straight into
        /// an int[] value.
        /// </summary>
        [JsonProperty("progress_bar")]
        public Dictionary<string, int[]> m_progressBarInfo = new Dictionary<string, int[]>();
    }

    public class AssessmentInstanceData
    {
        [JsonProperty("assessment_instance_id")]
        public int m_id;

        /// <summary>
        /// Reads the "assessment_id" value as text, so a numeric id 12 arrives as "12".
        /// </summary>
        [JsonProperty("assessment_id")]
        public string m_name;

        /// <summary>
        /// Nullable, so a missing or null status leaves no value rather than a default status.
        /// </summary>
        [JsonProperty("assessment_instance_status")]
        public AssessmentStatus? m_assessmentStatus;

        [JsonProperty("user_id")]
        public string m_userID;

        [JsonProperty("parent_id")]
        public string m_parentID;

        /// <summary>
        /// Plain int, so it reads as 0 when the key is absent.
        /// </summary>
        [JsonProperty("screen_id_current")]
        public int m_screenID;
    }

    public class QuestionInfoData
    {
        [JsonProperty("screen_id")]
        public int m_screenID;

        [JsonProperty("question_id")]
        public int m_questionID;

        [JsonProperty("question_short_name")]
        public string m_shortName;

        [JsonProperty("question_text")]
        public string m_text;

        [JsonProperty("question_position")]
        public int? m_position;

        [JsonProperty("question_validation")]
        public int? m_validation;

        [JsonProperty("question_image")]
        public string m_image;

        [JsonProperty("question_template_name")]
        public string m_templateName;

        /// <summary>
        /// These ids are ints, but the payload's answer dictionary has string keys, so each id is
        /// converted before lookup.
        /// </summary>
        [JsonProperty("answer_ids")]
        public int[] m_answerIDs;
    }

    public class ScreenInfoData
    {
        [JsonProperty("screen_id")]
        public int m_id;

        [JsonProperty("screen_name")]
        public string m_name;

        [JsonProperty("screen_template_name")]
        public string m_templateName;

        [JsonProperty("screen_audio")]
        public string m_audioLocation;

        [JsonProperty("screen_continued")]
        public int m_screenContinued;

        [JsonProperty("screen_show_no_response")]
        public int m_showNoResponse;

        /// <summary>
        /// Unlike the int fields beside it, this one is nullable and stays null when the key is
        /// absent.
        /// </summary>
        [JsonProperty("screen_validation")]
        public int? m_screenValidation;

        [JsonProperty("skill_id")]
        public int m_skillID;

        /// <summary>
        /// These ids are ints, but the payload's question dictionary has string keys, so each id is
        /// converted before lookup.
        /// </summary>
        [JsonProperty("question_ids")]
        public int[] m_questionIDs;
    }
}
