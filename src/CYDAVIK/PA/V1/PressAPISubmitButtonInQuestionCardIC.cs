/*
 * Handles the submit button. If the assessment is already completed, it emits only a progress-bar
 * update. Otherwise it increments the section question counter and turns the user's answers into
 * JSON. It then runs ShowQuestionCardFromAPIIC, which sends them; that command returns no output,
 * so the next card arrives later through its callback. The JSON shape depends on the no-response
 * flags and on the current screen prefab.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.WebServices;

namespace CYDAVIK.PA.V1
{
    public class PressAPISubmitButtonInQuestionCardIC : InputCommand
    {
        public UserAnswer userAnswer { get; set; }
        public UserAnswerContainer userAnswerContainer { get; set; }

        public PressAPISubmitButtonInQuestionCardIC(UserAnswer userAnswer, UserAnswerContainer userAnswerContainer)
        {
            this.userAnswer = userAnswer;
            this.userAnswerContainer = userAnswerContainer;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, userAnswer);
        }

        private string ConvertAnswerToJson(QuestionCard currentCard, UserAnswer userAnswer, UserAnswerContainer userAnswerContainer)
        {
            UserAnswerObj l_userAnswerObj = new UserAnswerObj();
            // InstanceID must have a value, or .Value throws.
            l_userAnswerObj.m_instanceID = AssessmentPayloadData.Instance.InstanceID.Value;
            
            // A no-response screen with isNoAnswer false sends one "no_response" entry for the
            // first question in the simple format. The answer container is ignored.
            if (AssessmentPayloadData.Instance.isNoResponse && !AssessmentPayloadData.Instance.isNoAnswer)
            {
                answerSimpleObj l_answerFinalObj = new answerSimpleObj();
                l_answerFinalObj.m_questionID = AssessmentPayloadData.Instance.Questions[0].ID;
                l_answerFinalObj.m_type = "no_response";
                l_userAnswerObj.m_simpleAnswers.Add(l_answerFinalObj); return l_userAnswerObj.GetSimpleAnswerData();
            }
            // A null container skips the loop and still returns the full format, with no answers
            // added.
            if (userAnswerContainer != null)
            {
                for (int i = 0; i < userAnswerContainer.count; i++)
                {
                    // Every element must be a UserAnswer; for any other type the cast yields null
                    // and the next line throws.
                    UserAnswer tmpUserAnswer = userAnswerContainer.GetElementByIndex(i) as UserAnswer;
                    answerObj l_answerFinalObj = new answerObj();
                    l_answerFinalObj.m_questionID = tmpUserAnswer.questionID;
                    l_answerFinalObj.m_answerID = tmpUserAnswer.id;
                    l_answerFinalObj.m_type = string.Empty;
                    // The response field depends on the prefab. The two text-answer prefabs send
                    // the typed string, the draggable image prefab sends the answer id, and any
                    // other prefab sends the boolean input.
                    switch (AssessmentPayloadData.Instance.ScreenPrefab)
                    {
                        case "single-image-text-question-text-answer-horizontal":
                        case "text-question-text-answer-vertical":
                            l_answerFinalObj.m_response = tmpUserAnswer.stringUserInput;
                            break;
                        case "multi-image-multi-image-answer-draggable-horizontal":
                            l_answerFinalObj.m_response = tmpUserAnswer.id;
                            break;
                        default:
                            l_answerFinalObj.m_response = tmpUserAnswer.boolUserInput;
                            break;
                    }
                    
                    l_userAnswerObj.m_answers.Add(l_answerFinalObj);
                }
            }

            return l_userAnswerObj.GetFullAnswerData();
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            QuestionCardDocument doc = modelBase.activeDocument as QuestionCardDocument;
            QuestionCard currentCard = doc.currentCardFromAPI;

            List<OutputCommand> tempCommands = new List<OutputCommand>();

            if (AssessmentPayloadData.Instance.IsCompleted)
            {
                tempCommands.Add(new ChangeProgressBarOC(AssessmentPayloadData.Instance.ScreenIndex, AssessmentPayloadData.Instance.TotalScreens, 0, 0));
            }
            else
            {
                // The counter is bumped before the request is sent, and only while the assessment
                // is not completed.
                AssessmentPayloadData.Instance.SectionQuestionNumber++;
                string apiObjectString = ConvertAnswerToJson(currentCard, userAnswer, userAnswerContainer);
                tempCommands.AddRange(new ShowQuestionCardFromAPIIC(apiObjectString).Invoke(modelBase));
            }
            return tempCommands;
        }
    }
}
