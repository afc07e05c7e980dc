/*
 * Sends either the user's answer JSON or a skip-skill request, then shows the next card when the
 * response arrives. Execute starts the request, keeps a copy of it in pendingRequest for retries,
 * and returns no commands. On a response, the callback parses the payload. If the assessment isn't
 * completed and the next screen belongs to a different skill, it animates the card out and
 * downloads that skill's bundle, continuing in ContinueLoadProcess. Otherwise it loads the data at
 * once. Both paths end in CreateQuestionFromAPI, which pushes a progress update and the new card
 * through Facade.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDAVIK.Core.V1.Gate;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.WebServices;

namespace CYDAVIK.PA.V1
{
    public class ShowQuestionCardFromAPIIC : ShowQuestionCardFromJsonAndBundleIC
    {
        public string apiJsonAnswerString { get; set; }
        public string ApiDataString { get; set; }

        public QuestionCardDocument doc { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, apiJsonAnswerString);
        }

        public ShowQuestionCardFromAPIIC(string apiJsonAnswerString, bool skipSkill = false)
        {
            this.apiJsonAnswerString = apiJsonAnswerString;
            m_skipSkill = skipSkill;
        }

        private QuestionCardModel questionCardModel;

        /// <summary>
        /// Fixed at construction; picks the skip request over the answer submission.
        /// </summary>
        private bool m_skipSkill;

        private List<Texture2D> questionsImages = new List<Texture2D>();
        private List<Texture2D> answerImages = new List<Texture2D>();

        /// <summary>
        /// Rebuilt on each Execute so that an empty response re-sends the same request.
        /// </summary>
        private System.Action pendingRequest;

        protected override List<OutputCommand> Execute(Model model)
        {
            questionCardModel = model as QuestionCardModel;

            bool skipSkill = m_skipSkill;

            if (skipSkill)
            {

                // The card is faded and its question and submit button disabled before the skip
                // request, so nothing can be pressed while waiting.
                QuestionCardViewBuilder.instance.FadeOut();
                
                QuestionCardViewBuilder.instance.DisableQuestion();
                QuestionCardViewBuilder.instance.DisableSubmitButton();
                
                CardNetworkModule.SkipSkillData(AssessmentPayloadData.Instance.InstanceID, CallBackFromAPIRequest);
                pendingRequest = () => { CardNetworkModule.SkipSkillData(AssessmentPayloadData.Instance.InstanceID, CallBackFromAPIRequest); };
            }
            else
            {
                CardNetworkModule.GetNextCardData(apiJsonAnswerString, CallBackFromAPIRequest, null);
                pendingRequest = () => { CardNetworkModule.GetNextCardData(apiJsonAnswerString, CallBackFromAPIRequest, null); };
            }
            List<OutputCommand> emptyCommands = new List<OutputCommand>();
            
            return emptyCommands;
           }

        void CallBackFromAPIRequest(string dataFromAPI)
        {
            // A null or empty reply re-sends the request through pendingRequest, and each further
            // empty reply sends it again.
            if(string.IsNullOrEmpty(dataFromAPI))
            {
                //Something goes wrong, avoid loading the question card, retry request
                Debug.LogError("Invalid data received from API request. String NULL or Empty. Retrying request");
                pendingRequest();
                return;
            }
            ApiDataString = dataFromAPI;
            AssessmentExperienceInfoPayload l_newTmpPayload = AssessmentPayloadData.Instance.ParseData(ApiDataString);
            // The skill of the first screenInfo entry is compared with the current one. A
            // completed payload always takes the direct path. When the payload is not completed,
            // screenInfo must be non-empty or First() throws.
            if(!l_newTmpPayload.m_isCompleted && AssessmentPayloadData.Instance.CurrentSkiilID != l_newTmpPayload.m_screenInfo[l_newTmpPayload.m_screenInfo.Keys.First()].m_skillID)
            {
                ExperienceControl.Find().CardAnimateOut();
                // The new skill id, as a string, names the bundle to download; loading resumes in
                // ContinueLoadProcess once it is done.
                DownloadBundle(l_newTmpPayload.m_screenInfo[l_newTmpPayload.m_screenInfo.Keys.First()].m_skillID.ToString(), ContinueLoadProcess);
            }
            else
            {
                // Same skill: the payload already parsed is loaded directly, with no bundle
                // download.
                AssessmentPayloadData.Instance.LoadAssessmentData(l_newTmpPayload);
                LoadImagesFromBundle();
                CreateQuestionFromAPI(ApiDataString);
            }
        }

        protected override void ContinueLoadProcess()
        {
            // Recorded before the new data is loaded, so PreviousSkillID holds the skill just left.
            AssessmentPayloadData.Instance.PreviousSkillID = AssessmentPayloadData.Instance.CurrentSkiilID;
            // ApiDataString is parsed again here rather than reusing the payload parsed in the
            // callback.
            AssessmentPayloadData.Instance.LoadAssessmentData(AssessmentPayloadData.Instance.ParseData(ApiDataString));
            LoadImagesFromBundle();
            CreateQuestionFromAPI(ApiDataString);
        }

        public void CreateQuestionFromAPI(string apiData)
        {
            // A null card from GetFromJsonData still sends an empty command list to Facade.
            QuestionCard generatedCard = GetFromJsonData(apiData);

            List<OutputCommand> tempCommands = new List<OutputCommand>();
            if (generatedCard != null)
            {
                tempCommands.Add(new ChangeProgressBarOC(AssessmentPayloadData.Instance.ScreenIndex, AssessmentPayloadData.Instance.TotalScreens, 0, 0));
                tempCommands.Add(new ShowQuestionCardOC(generatedCard));
            }
            
            // The response arrives after Execute has already returned, so the commands are played
            // through Facade's callback path instead.
            Facade.instance.PlayCallBackOutputCommand(tempCommands);
        }
    }
}
