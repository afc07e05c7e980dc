/*
 * Holds one assessment screen's data for the rest of the scene. ParseData turns a URL-escaped JSON
 * response into an AssessmentExperienceInfoPayload, and Initialize or LoadAssessmentData then
 * copies it into flat public properties: assessment, skill, instance, current-screen, question and
 * answer data. Awake stores the component in the static Instance, so other scripts can reach it
 * only after Awake has run; AnswerView, for example, reads ScreenShowNoResponse through it. A load
 * writes a group of properties only when that section of the payload is non-null. Groups whose
 * section is missing keep the values from the previous load.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;

namespace CYDAVIK.PA.V1
{
    public class AssessmentPayloadData : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance. LoadAssessmentData sets it to true as its
        /// last step, and nothing here sets it back to false.
        /// </summary>
        static private bool m_isDataLoaded = false;

        /// <summary>
        /// Stays null until some component's Awake runs. If several components exist, the one whose
        /// Awake ran last is returned.
        /// </summary>
        static AssessmentPayloadData m_instance = null;
        static public AssessmentPayloadData Instance { get { return m_instance; } }
        static public bool isDataLoaded { get { return m_isDataLoaded; } }


        private int m_sectionQuestionNumber;
        public int SectionQuestionNumber { get { return m_sectionQuestionNumber; } set { m_sectionQuestionNumber = value; } }
        public AssessmentExperienceInfoPayload ExperiencePayloadData { get; set; }
        public UserAnswerObj AnswerObj { get; set; }

        private int[] m_skillsInfo;
        public AssessmentInfoData m_assessmentData { get; set; } // Represents the Mission Data
        private AssessmentInstanceData m_instanceData;
        /// <summary>
        /// Filled from the payload's progress bar section, whose keys are skill ids written as
        /// strings.
        /// </summary>
        private Dictionary<string, int[]> m_progressBarInfo;
        private Dictionary<string, ScreenInfoData> m_screenData; // ScreenInfoData represents the Section Data
        private ScreenInfoData m_CurrentScreen;
        private Dictionary<string, QuestionInfoData> m_questionData; // QuestionInfoData represents the Question Data
        private QuestionInfoData m_currentQuestion;
        private Dictionary<string, AnswerInfoData> m_answerData; // AnswerInfoData represents the Answer Data
        private List<AnswerInfoData> m_currentAnswers;

        public bool isNoAnswer { get; set; }
        public bool isNoResponse { get; set; }

        public bool IsCompleted { get; set; }
        public int TotalScreens { get; set; }
        public int ScreenIndex { get; set; }

        public int SkillsNumber { get; set; }
        public int[] SkillsIDs { get; set; }
        public int CurrentSkill { get; set; }
        public int PreviousSkillID { get; set; }
        /// <summary>
        /// Keeps its spelling. Besides giving the current skill, it supplies PreviousSkillID on the
        /// next call to LoadAssessmentData.
        /// </summary>
        public int CurrentSkiilID { get; set; } // used as the 'id' in the intermediate screen template

        // Assessment's variables
        public AssessmentStatus? Status { get; set; } // Represents the Mission Status
        public string AssessmentName { get; set; }
        public string IntroTitle { get; set; }
        public string IntroText { get; set; }

        public float? Progress { get; set; }
        public int ID { get; set; }
        public int GroupID { get; set; }
        public string LastUpdate { get; set; }
        public int GroupPosition { get; set; }

        // Instance's variables
        public AssessmentStatus? InstanceStatus { get; set; }
        public string InstanceName { get; set; }
        public int? InstanceID { get; set; }
        public string InstanceParentID { get; set; }
        public string InstanceUserID { get; set; }
        public int InstanceScreenID { get; set; } // Used the instance ID to be set Screen ID (i.e. Section/Module ID)

        // Current screen's variables
        public int ScreenID { get; set; }
        public string ScreenName { get; set; }
        public string ScreenPrefab { get; set; }
        public string ScreenAudio { get; set; }
        public int ScreenContinued { get; set; }
        /// <summary>
        /// AnswerView compares this with 1 to choose which object's ToggleGroup its toggles join.
        /// </summary>
        public int ScreenShowNoResponse { get; set; }
        public int? ScreenValidation { get; set; }
        public int[] ScreenQuestions { get; set; }

        // Current screen's questions' variables
        public List<AssessmentExperienceQuestion> Questions { get; set; }
        public int QuestionsNumber { get; set; }

        // Current screen's questions' answers' variables
        public List<AssessmentExperienceAnswer> Answers { get; set; }
        public int AnswersNumber { get; set; }

        void Awake()
        {
            // For a temporary reference in other scripts ***
            m_instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // Start runs after Awake, so the flag is cleared once the component is enabled,
            // whatever was set in between.
            isNoAnswer = false;
        }

        /// <summary>
        /// Only forwards to LoadAssessmentData. Callers usually pass the result of ParseData.
        /// </summary>
        public void Initialize(AssessmentExperienceInfoPayload experiencePayload)
        {
            LoadAssessmentData(experiencePayload);
        }

        /// <summary>
        /// For null or empty input it logs an error and asks the ExperienceControl found by
        /// Find(true) to cancel the assessment. It then goes on to LoadData with the same input.
        /// </summary>
        public AssessmentExperienceInfoPayload ParseData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                Debug.LogError("Cannot create Experience Payload. Null or empty data from API. Returning to assessment center");
                ExperienceControl experinceControl = ExperienceControl.Find(true);
                experinceControl.CancelAssessment();
            }

            //get AssessmentExperienceInfoPayload
            AssessmentExperienceInfoPayload payload = LoadData<AssessmentExperienceInfoPayload>(data);
            return payload;
        }

        /// <summary>
        /// Each section is copied only when the payload carries it. The order matters: the
        /// assessment info runs before the instance info, so an instance id present in both ends up
        /// as the instance's value.
        /// </summary>
        public void LoadAssessmentData(AssessmentExperienceInfoPayload experiencePayload)
        {
            ExperiencePayloadData = experiencePayload;
            IsCompleted = ExperiencePayloadData.m_isCompleted;

            if (ExperiencePayloadData.m_assessmentInfo != null)
            {
                SetAssessmentInfo(ExperiencePayloadData.m_assessmentInfo);
                // SetAssessmentInfo has already assigned the same value, so this line changes
                // nothing.
                GroupPosition = m_assessmentData.m_groupPosition;
            }

            if (ExperiencePayloadData.m_assessmentSkillsInfo != null)
            {
                m_skillsInfo = ExperiencePayloadData.m_assessmentSkillsInfo;
                SkillsIDs = m_skillsInfo;
            }
            if (ExperiencePayloadData.m_instanceInfo != null)
            {
                m_instanceData = ExperiencePayloadData.m_instanceInfo;
                InstanceName = m_instanceData.m_name;
                InstanceStatus = m_instanceData.m_assessmentStatus;

                InstanceID = m_instanceData.m_id;
                InstanceParentID = m_instanceData.m_parentID;
                InstanceUserID = m_instanceData.m_userID;

                // The instance's m_id fills both InstanceID and InstanceScreenID.
                InstanceScreenID = m_instanceData.m_id;
            }
            if (ExperiencePayloadData.m_screenInfo != null)
            {
                m_screenData = ExperiencePayloadData.m_screenInfo;

                if (m_screenData.Keys.Count > 0)
                {
                    // Only one screen is read: the first key the dictionary enumerates. Any other
                    // entries are ignored.
                    m_CurrentScreen = m_screenData[m_screenData.Keys.First<string>()];

                    ScreenID = m_CurrentScreen.m_id;
                    ScreenName = m_CurrentScreen.m_name;
                    ScreenPrefab = m_CurrentScreen.m_templateName;
                    ScreenAudio = m_CurrentScreen.m_audioLocation;
                    ScreenContinued = m_CurrentScreen.m_screenContinued;
                    ScreenShowNoResponse = m_CurrentScreen.m_showNoResponse;
                    ScreenValidation = m_CurrentScreen.m_screenValidation;
                    ScreenQuestions = m_CurrentScreen.m_questionIDs;

                    // PreviousSkillID is 0 only before any screen has set it. In that case it
                    // takes the current screen's skill; on later loads it takes the skill of the
                    // previous load. Example: screens with skills 5 then 7 give Previous 5 /
                    // Current 5, then Previous 5 / Current 7.
                    if(PreviousSkillID == 0)
                    {
                        PreviousSkillID = m_CurrentScreen.m_skillID;
                    } 
                    else
                    {
                        PreviousSkillID = CurrentSkiilID;
                    }
                    CurrentSkiilID = m_CurrentScreen.m_skillID;

                    // Gives the 0-based position of the current skill in SkillsIDs, or -1 if it is
                    // absent. For SkillsIDs {3,5,7} and skill 5 this yields CurrentSkill 1 and
                    // SkillsNumber 3. SkillsIDs must be non-null here, set by this load or an
                    // earlier one, or Array.IndexOf throws.
                    CurrentSkill = System.Array.IndexOf(SkillsIDs, CurrentSkiilID);
                    SkillsNumber = SkillsIDs.Length;
                    TotalScreens = ExperiencePayloadData.m_totalScreens;
                    ScreenIndex = ExperiencePayloadData.m_screenIndex;
                }
            }
            if (ExperiencePayloadData.m_questionsInfo != null)
            {
                m_questionData = ExperiencePayloadData.m_questionsInfo;

                if (m_questionData.Keys.Count > 0)
                {
                    // The list is rebuilt only when the dictionary has entries. An empty
                    // dictionary leaves Questions and QuestionsNumber from the previous load.
                    Questions = new List<AssessmentExperienceQuestion>();

                    foreach (KeyValuePair<string, QuestionInfoData> entry in m_questionData)
                    {
                        QuestionInfoData questionInfo = entry.Value;
                        AssessmentExperienceQuestion question = new AssessmentExperienceQuestion();

                        question.ID = questionInfo.m_questionID;
                        question.ScreenID = questionInfo.m_screenID;
                        question.Name = questionInfo.m_shortName;
                        question.Prefab = questionInfo.m_templateName;
                        question.Image = questionInfo.m_image;
                        // Remove extension from file name
                        if (question.Image != null && questionInfo.m_image.Length > 4)
                        {
                            question.Image = questionInfo.m_image.Substring(0, questionInfo.m_image.Length - 4);
                        }
                        question.Text = questionInfo.m_text;
                        question.AnswerIDs = questionInfo.m_answerIDs;
                        question.Position = questionInfo.m_position;
                        question.Validation = questionInfo.m_validation;

                        Questions.Add(question);
                    }
                    QuestionsNumber = Questions.Count;
                }
            }
            if (ExperiencePayloadData.m_answersInfo != null)
            {
                m_answerData = ExperiencePayloadData.m_answersInfo;
                // Unlike the question block, the count and the list are reset even when the
                // dictionary is empty, giving 0 and an empty list.
                AnswersNumber = m_answerData.Count;

                Answers = new List<AssessmentExperienceAnswer>();

                foreach (KeyValuePair<string, AnswerInfoData> entry in m_answerData)
                {
                    AnswerInfoData answerInfo = entry.Value;
                    AssessmentExperienceAnswer answer = new AssessmentExperienceAnswer();

                    answer.ID = answerInfo.m_answerID;
                    answer.QuestionID = answerInfo.m_questionID;
                    answer.Name = answerInfo.m_shortName;
                    answer.Text = answerInfo.m_text;
                    answer.Value = answerInfo.m_value;
                    answer.Image = answerInfo.m_image;
                    // Remove extension from file name
                    if(answer.Image != null && answerInfo.m_image.Length > 4)
                    {
                        answer.Image = answerInfo.m_image.Substring(0, answerInfo.m_image.Length - 4);
                    }
                    answer.isNoResponse = answerInfo.m_isNoResponse;
                    answer.Position = answerInfo.m_position;
                    answer.Type = answerInfo.m_type;

                    Answers.Add(answer);
                }
            }
            if (ExperiencePayloadData.m_progressBarInfo != null)
            {
                m_progressBarInfo = ExperiencePayloadData.m_progressBarInfo;
                for (int i = 0; i < m_progressBarInfo.Count; i++)
                {
                    int[] skillInfo = m_progressBarInfo[m_skillsInfo[i].ToString()];
                }
            }

            m_isDataLoaded = true;
        }

        /// <summary>
        /// Copies the assessment section into the public properties. It also sets InstanceID, which
        /// a later instance section in LoadAssessmentData overwrites.
        /// </summary>
        public void SetAssessmentInfo(AssessmentInfoData assessmentData)
        {
            m_assessmentData = assessmentData;

            Status = m_assessmentData.m_assessmentStatus;
            AssessmentName = m_assessmentData.m_name;
            IntroTitle = m_assessmentData.m_description;
            IntroText = m_assessmentData.m_introduction;

            Progress = m_assessmentData.m_progress;
            ID = m_assessmentData.m_id;
            GroupID = m_assessmentData.m_groupID;
            LastUpdate = m_assessmentData.m_lastUpdate;
            GroupPosition = m_assessmentData.m_groupPosition;
            InstanceID = m_assessmentData.m_instanceID;
        }

        /// <summary>
        /// Unwraps the transport envelope in two levels. The GatePackage's m_response is an
        /// ApiResponse, and its m_payload is the typed result. The constraint limits T to Payload
        /// types.
        /// </summary>
        private T LoadData<T>(string data)
             where T : Payload
        {
            ApiResponse<T> response = null;

            // The text is URL-unescaped before Json.NET parses it, so escaped characters in the
            // response become plain JSON again.
            GatePackage<ApiResponse<T>, T> execution = JsonConvert.DeserializeObject<GatePackage<ApiResponse<T>, T>>(WWW.UnEscapeURL(data));
            response = execution.m_response;

            return response.m_payload;
        }
    }
}
