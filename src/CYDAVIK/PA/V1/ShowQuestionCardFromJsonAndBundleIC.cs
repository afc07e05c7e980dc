/*
 * Builds the next assessment question card once its skill bundle is available. Execute takes the
 * document from the QuestionCardModel and starts DownloadBundle, whose API reply OnGetBundleInfo
 * turns into bundle URLs for BundleLoadTool. When loading completes, ContinueLoadProcess requests
 * question and answer textures into two position-indexed lists and then calls CreateCard.
 * CreateCard turns AssessmentPayloadData.Instance into a card through GetFromJsonData, stores it
 * on the document and plays progress-bar and show-card commands through the Facade. Failed bundle
 * requests and loads are retried, while failed texture loads cancel the assessment.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.PA.V1.Utils;
using Payload = CYDAVIK.Core.V1.WebServices.Payload;

namespace CYDAVIK.PA.V1
{
    public class ShowQuestionCardFromJsonAndBundleIC : InputCommand
    {
        // IMPORTANT: KEY MUST MATCH BUNDLED SYSTEM PACKAGE MAKER
        public const string BUNDLE_KEY = "AssessmentExperience.unity3d";
        /// <summary>
        /// LoadImagesFromBundle appends the current skill ID and ".unity3d" to this prefix to find
        /// the texture package, and DownloadBundle sends the same prefix plus the ID as bundle_key.
        /// </summary>
        public const string NEW_BUNDLE_KEY = "assessment_skill_";
        /// <summary>
        /// API method name passed to Client.ApiRequest when asking for bundle information.
        /// </summary>
        public const string GET_BUNDLE = "unity_get_bundles";

        /// <summary>
        /// Only ToString reads this value.
        /// </summary>
        public string jsonAnswerString { get; set; }

        /// <summary>
        /// Raw API data from the string constructor, handed to GetFromJsonData by CreateCard.
        /// </summary>
        public string dataString { get; set; }

        /// <summary>
        /// Last bundle-info reply, kept so OnBundleLoadFail can parse it again.
        /// </summary>
        public string currentBundlePayload { get; set; }

        /// <summary>
        /// Taken from the model in Execute; CreateCard writes to it, so Execute must run first.
        /// </summary>
        public QuestionCardDocument doc { get; set; }

        /// <summary>
        /// A null jsonAnswerString gives just the type name followed by a colon.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}:{jsonAnswerString}";
        }

        public ShowQuestionCardFromJsonAndBundleIC()
        {
        }

        /// <summary>
        /// A null or empty string logs an error and cancels the assessment, yet dataString is still
        /// assigned and the object is still built.
        /// </summary>
        public ShowQuestionCardFromJsonAndBundleIC(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                Debug.LogError("Null or empty data from API.");
                var ec = ExperienceControl.Find();
                ec.CancelAssessment();
            }

            dataString = jsonString;
        }

        /// <summary>
        /// Parallel to the question list: LoadImagesFromBundle resizes it to QuestionsNumber null
        /// entries and SetImageAt fills slot i for question i.
        /// </summary>
        List<Texture2D> questionsImages = new List<Texture2D>();
        /// <summary>
        /// Parallel to the answer list in the same way, sized to AnswersNumber.
        /// </summary>
        List<Texture2D> answerImages = new List<Texture2D>();

        /// <summary>
        /// Builds the card from AssessmentPayloadData.Instance. The screen prefab picks the card
        /// class and protoId. Then the multi-question branch (more than one question) or the
        /// single-question branch fills text, images, sound and answers. With zero questions, only
        /// the prefab choice applies.
        /// </summary>
        public QuestionCard GetFromJsonData(string data)
        {
            QuestionCard newCard = new QuestionCard();
            // A completed assessment short-circuits to a plain card with protoId 1 and no content.
            if (AssessmentPayloadData.Instance.IsCompleted == true)
            {
                newCard.protoId = 1;
                return newCard;
            }
            

            newCard.isInstruction = false;
            bool isContainer = false;
            int screenType = 0;

            // A missing prefab name falls back to the instruction screen, and the fallback is
            // written back into the shared payload data.
            if (string.IsNullOrEmpty(AssessmentPayloadData.Instance.ScreenPrefab))
            {
                AssessmentPayloadData.Instance.ScreenPrefab = "text-question-no-answer";
            }
                
            // Each prefab name maps to a card class and a protoId from 1 to 13. isContainer marks
            // option and multi-question layouts, and screenType is 201 or 202 only for the two
            // multi-image multi-question prefabs, 0 otherwise. An unknown name logs an error and
            // keeps a plain QuestionCard with no protoId set here.
            switch (AssessmentPayloadData.Instance.ScreenPrefab)
            {
                case "text-question-no-answer":
                    newCard.protoId = 1;
                    newCard.isInstruction = true;
                    break;
                case "single-image-multi-answer-horizontal":
                    newCard = new QuestionCardOptionsContainer();
                    newCard.protoId = 2;
                    isContainer = true;
                    break;
                case "single-image-multi-answer-vertical":
                    newCard = new QuestionCardOptionsContainer();
                    newCard.protoId = 3;
                    isContainer = true;
                    break;
                case "multi-image-multi-answer-horizontal":
                    newCard = new QuestionCardMultiQuestionContainer();
                    newCard.protoId = 4;
                    screenType = 201;
                    isContainer = true;
                    break;
                case "no-question-multi-image-answer-horizontal":
                    newCard = new QuestionCardOptionsContainer();
                    newCard.protoId = 5;
                    isContainer = true;
                    break;
                case "single-image-multi-image-answer-horizontal":
                    newCard = new QuestionCardOptionsContainer();
                    newCard.protoId = 6;
                    isContainer = true;
                    break;
                case "multi-image-multi-image-answer-draggable-horizontal":
                    newCard = new QuestionCardMultiQuestionContainer();
                    newCard.protoId = 7;
                    screenType = 202;
                    isContainer = true;
                    break;
                case "single-image-text-question-text-answer-horizontal":
                    newCard = new QuestionCardOneWordAnswer();
                    newCard.protoId = 8;
                    break;
                case "text-question-text-answer-vertical":
                    newCard = new QuestionCardOneWordAnswer();
                    newCard.protoId = 9;
                    break;
                case "single-image-text-question-no-answer-horizontal":
                    newCard.protoId = 10;
                    break;
                case "text-question-multi-answer-vertical":
                    newCard = new QuestionCardOptionsContainer();
                    newCard.protoId = 11;
                    isContainer = true;
                    break;
                case "single-image-no-answer":
                    newCard.protoId = 12;
                    break;
                case "no-question-multi-image-answer-vertical":
                    newCard = new QuestionCardOptionsContainer();
                    newCard.protoId = 13;
                    isContainer = true;
                    break;
                default:
                    Debug.LogError("No question prefab to match the type: " + AssessmentPayloadData.Instance.ScreenPrefab);
                    break;
            }

            // Container
            if (AssessmentPayloadData.Instance.QuestionsNumber > 1)
            {
                newCard.isNoRsponseHided = !Convert.ToBoolean(AssessmentPayloadData.Instance.ScreenShowNoResponse);
                newCard.isNoRsponseHided = false;

                // The final flag is hidden when ScreenShowNoResponse is 0 or ScreenContinued is 1,
                // shown otherwise. For example, show-no-response 1 with continued 0 leaves it
                // false.
                if (AssessmentPayloadData.Instance.ScreenShowNoResponse == 0)
                    newCard.isNoRsponseHided = true;

                if (AssessmentPayloadData.Instance.ScreenContinued == 1)
                    newCard.isNoRsponseHided = true;


                // The first question's Validation sets instruction mode for the whole card: null
                // or 0 gives false, and any other value gives true.
                newCard.isInstruction = Convert.ToBoolean(AssessmentPayloadData.Instance.Questions[0].Validation);

                // Getting sound from 'screen_audio' 
                newCard.sound = AssessmentPayloadData.Instance.ScreenAudio;

                // Only the multi-question container keeps a list of child cards, created fresh
                // before the loop adds to it.
                if (newCard is QuestionCardMultiQuestionContainer)
                    (newCard as QuestionCardMultiQuestionContainer).optionsContainer = new List<QuestionCard>(); // Container
                for (int i = 0; i < AssessmentPayloadData.Instance.QuestionsNumber; i++)
                {
                    // Answers container
                    QuestionCardOptionsContainer c = new QuestionCardOptionsContainer();
                    c.optionsContainer = new List<AnswerVariant>();
                    // Child containers carry screenType as protoId and their answers carry its
                    // negative. A 201 screen gives children 201 and answers -201, while other
                    // layouts give 0 to both.
                    c.protoId = screenType;
                    // Getting id from 'question_id'
                    c.id = AssessmentPayloadData.Instance.Questions[i].ID;
                    // Getting question from 'question_text'
                    c.text = AssessmentPayloadData.Instance.Questions[i].Text.ParseMarkup();

                    // Empty or "blank" image names give no image. Otherwise the texture at the
                    // same index is used if loaded, and c.image keeps its default while that slot
                    // is still null.
                    if (AssessmentPayloadData.Instance.Questions[i].Image == null || AssessmentPayloadData.Instance.Questions[i].Image == String.Empty)
                    { 
                        c.image = null;
                    }
                    else if (AssessmentPayloadData.Instance.Questions[i].Image == "blank")
                    {
                        c.image = null;
                    }
                    else
                    {
                        // questionsImages is indexed by question position; entries whose textures
                        // have not loaded stay null.
                        if (questionsImages[i] != null)
                            c.image = questionsImages[i];
                    }

                    c.isMultiChioseAllowed = false;
                    for (int j = 0; j < AssessmentPayloadData.Instance.Questions[i].AnswerIDs.Length; j++)
                    {
                        // Answer itself
                        AnswerVariant a = new AnswerVariant();
                        a.id = AssessmentPayloadData.Instance.Questions[i].AnswerIDs[j];
                        a.protoId = -screenType;

                        int currentAnsId = 0;
                        // Linear search for the answer with this ID, where the last match wins. If
                        // none matches, currentAnsId stays 0, so the first answer's image and text
                        // are used.
                        for (int k = 0; k < AssessmentPayloadData.Instance.AnswersNumber; k++)
                        {
                            if (AssessmentPayloadData.Instance.Answers[k].ID == a.id)
                            {
                                currentAnsId = k;
                            }
                        }

                        // Getting image from 'answer_id'
                        if (String.IsNullOrEmpty(AssessmentPayloadData.Instance.Answers[currentAnsId].Image) == true)
                        {
                            a.image = null;
                        }
                        else
                        {
                            // answerImages is indexed by answer position; answers without images
                            // keep a null entry.
                            a.image = answerImages[currentAnsId];
                        }
                        // Getting text from 'answer_text'
                        a.text = AssessmentPayloadData.Instance.Answers[currentAnsId].Text;

                        c.optionsContainer.Add(a);
                    }

                    // Runs after every answer variant of this question has been added to c.
                    c.AddChildIntoContainer();

                    // Because of the as cast, only a QuestionCardMultiQuestionContainer receives
                    // the child. For a QuestionCardOptionsContainer the cast yields null and c is
                    // not attached to newCard.
                    if (isContainer == true)
                    {
                        (newCard as QuestionCardMultiQuestionContainer)?.optionsContainer.Add(c);
                    }
                }
                (newCard as QuestionCardMultiQuestionContainer)?.AddChildIntoContainer();
            }

            // Single
            if (AssessmentPayloadData.Instance.QuestionsNumber == 1)
            {
                // Runs once here, copying the only question's ID, parsed text, image, sound and
                // no-response flag onto the card itself.
                for (int i = 0; i < AssessmentPayloadData.Instance.QuestionsNumber; i++)
                {
                    newCard.id = AssessmentPayloadData.Instance.Questions[i].ID;
                    newCard.text = AssessmentPayloadData.Instance.Questions[i].Text.ParseMarkup();

                    if (AssessmentPayloadData.Instance.Questions[i].Image == null || AssessmentPayloadData.Instance.Questions[i].Image == String.Empty)
                    {
                        newCard.image = null;
                    }
                    else
                    {
                        if (questionsImages[i] != null)
                            newCard.image = questionsImages[i];
                    }

                    // ScreenShowNoResponse 0 hides the no-response option and 1 shows it.
                    newCard.isNoRsponseHided = !Convert.ToBoolean(AssessmentPayloadData.Instance.ScreenShowNoResponse);

                    newCard.sound = AssessmentPayloadData.Instance.ScreenAudio;
                    newCard.isMultiChioseAllowed = false;
                }

                // Two or more answers are added in Position order. A lone answer is handled by the
                // next branch, and only for one-word cards.
                if (AssessmentPayloadData.Instance.Answers != null && AssessmentPayloadData.Instance.Answers.Count > 1)
                {
                    // Getting arrays from 'answer_position'

                    for (int i = 0; i < AssessmentPayloadData.Instance.Answers.Count; i++)
                    {
                        int temp = i;
                        // Slot i takes the answer whose Position equals i, the last match winning,
                        // and falls back to answer i when none matches. For answers A (Position 1)
                        // and B (Position 0), slot 0 takes B and slot 1 takes A. Duplicated
                        // positions can repeat one answer and leave another out.
                        for (int j = 0; j < AssessmentPayloadData.Instance.Answers.Count; j++)
                        {
                            if (AssessmentPayloadData.Instance.Answers[j].Position.HasValue)
                            {
                                if (AssessmentPayloadData.Instance.Answers[j].Position == i)
                                {
                                    temp = j;
                                }
                            }
                        }
                        AnswerVariant a = new AnswerVariant();
                        a.id = AssessmentPayloadData.Instance.Answers[temp].ID;
                        // A Value of null or 0 marks the answer wrong, and any other value marks
                        // it correct.
                        a.isCorrect = Convert.ToBoolean(AssessmentPayloadData.Instance.Answers[temp].Value);
                        // Getting image from 'answer_image'
                        if (String.IsNullOrEmpty(AssessmentPayloadData.Instance.Answers[temp].Image))
                        {
                            a.image = null;
                        }
                        else
                        {
                            a.image = answerImages[temp];
                        }
                        // Getting text from 'answer_text'
                        a.text = AssessmentPayloadData.Instance.Answers[temp].Text;
                        // Answers reach the card through Add, not through optionsContainer.
                        newCard.Add(a);
                    }

                    // For option containers, optionsContainer is replaced by an empty list before
                    // AddChildIntoContainer is called, separately from the answers added above.
                    if (isContainer == true)
                    {
                        (newCard as QuestionCardOptionsContainer).optionsContainer = new List<AnswerVariant>();
                        (newCard as QuestionCardOptionsContainer).AddChildIntoContainer();
                    }
                }
                else if (AssessmentPayloadData.Instance.Answers != null && newCard.GetType().Name == "QuestionCardOneWordAnswer")
                {
                    // Reached only when the card's exact class name is QuestionCardOneWordAnswer,
                    // so subclasses do not match. It adds one variant with the first answer's ID
                    // and no text or image.
                    AnswerVariant a = new AnswerVariant();
                    a.id = AssessmentPayloadData.Instance.Answers[0].ID;
                    a.image = null;
                    newCard.Add(a);
                }
            }

            return newCard;
        }

        /// <summary>
        /// Needs doc set by Execute. It stores the card as the document's current card, flags the
        /// last card from IsCompleted and records the card ID as selected before playing the
        /// commands.
        /// </summary>
        public void CreateCard()
        {
            QuestionCard newCard = GetFromJsonData(dataString);

            doc.currentCardFromAPI = newCard;
            doc.isThisLastCard = AssessmentPayloadData.Instance.IsCompleted;

            List<OutputCommand> result = new List<OutputCommand>();

            doc.selectedCardId = newCard.id;
            if (newCard != null)
            {
                // Progress is ScreenIndex out of TotalScreens.
                result.Add(new ChangeProgressBarOC(AssessmentPayloadData.Instance.ScreenIndex, AssessmentPayloadData.Instance.TotalScreens));
                result.Add(new ShowQuestionCardOC(newCard));
            }

            // The commands are played through the Facade callback because Execute has already
            // returned its empty list by the time the bundle arrives.
            Facade.instance.PlayCallBackOutputCommand(result);

        }

        /// <summary>
        /// Returns no commands directly; the card is shown later by CreateCard once the bundle for
        /// CurrentSkiilID has been fetched.
        /// </summary>
        protected override List<OutputCommand> Execute(Model model)
        {
            questionCardModel = model as QuestionCardModel;
            doc = questionCardModel.GetQuestionCardDocument();

            DownloadBundle(AssessmentPayloadData.Instance.CurrentSkiilID.ToString(), ContinueLoadProcess);

            List<OutputCommand> result = new List<OutputCommand>();

            return result;
        }

        QuestionCardModel questionCardModel;

        /// <summary>
        /// Callback run when the bundle is ready, set by DownloadBundle.
        /// </summary>
        Action OnBundleDownloaded;
        /// <summary>
        /// Re-issues the whole bundle request, set by DownloadBundle.
        /// </summary>
        Action BundleRequestFailed;

        /// <summary>
        /// Stores the callback and puts the bundle request on the Gate as pending JSON params: key
        /// "assessment_skill_" plus id, Android platform, no variant. It then asks the API for
        /// bundle info with OnGetBundleInfo as the handler.
        /// </summary>
        public void DownloadBundle(string id, Action callback)
        {
            OnBundleDownloaded = callback;
            Gate.Find().pendingJsonParams = "[[{\"bundle_key\":\"assessment_skill_" + id +"\",\"variant\":\"NoVariant\",\"platform\":\"android\"}]]";
            Client.instance.ApiRequest(GET_BUNDLE, OnGetBundleInfo, 1);
            // An empty reply calls DownloadBundle again with the same id and callback, with no
            // attempt limit.
            BundleRequestFailed = () => { DownloadBundle(id, callback); };
        }
        private void OnGetBundleInfo(string data)
        {
            if (String.IsNullOrEmpty(data))
            {
                BundleRequestFailed.Invoke();
                return;
            }

            // A reply containing the text 100314 skips bundle loading and runs the completion
            // callback straight away.
            if (data.Contains("100314"))
            {
                OnExperienceBundleComplete();
                return;
            }

            // Kept so OnBundleLoadFail can reprocess the same reply.
            currentBundlePayload = data;

            var payload = LoadData<BundledSystemPayload>(data);

            string experienceBundlePath=string.Empty;
            // For each bundle, every package URL is rewritten to the CDN content root, a slash and
            // the bundle's path. A container is then initialized from the manifest and loaded;
            // success completes, partial success only logs, and failure re-runs this method.
            foreach (var kp in payload.m_bundlePaths)
            {
                for (int i = 0; i < payload.m_bundleInfo[kp.Key].m_manifest.m_packages.Count; i++)
                {
                    experienceBundlePath = Client.instance.cdnContentRootUrl + "/" + kp.Value;
                    payload.m_bundleInfo[kp.Key].m_manifest.m_packages[i].m_url = Client.instance.cdnContentRootUrl + "/" + kp.Value;
                }

                var systemContainer = new BundledSystemContainer();
                systemContainer.Initialize(payload.m_bundleInfo[kp.Key].m_manifest, payload.m_bundleInfo[kp.Key].m_manifest.m_metadata);

                // Each bundle in the reply starts its own load with the same completion callback,
                // so several bundles can run the callback more than once.
                BundleLoadTool.instance.LoadBundle(systemContainer,
                    experienceBundlePath,
                    OnExperienceBundleComplete, ()=> { Debug.Log("Partial success"); }, OnBundleLoadFail);
            }
        }

        private void OnExperienceBundleComplete()
        {
            OnBundleDownloaded?.Invoke();
        }

        /// <summary>
        /// Parses the stored reply again and reloads every bundle in it, without an attempt limit.
        /// </summary>
        private void OnBundleLoadFail()
        {
            OnGetBundleInfo(currentBundlePayload);
        }

        /// <summary>
        /// Overridable; this version requests textures first and then builds the card.
        /// </summary>
        protected virtual void ContinueLoadProcess()
        {
            LoadImagesFromBundle();
            CreateCard();
        }

        /// <summary>
        /// Loading asset bundle itself
        /// </summary>
        public void LoadImagesFromBundle()
        {
            // Both lists are refilled with null entries sized to the question and answer counts.
            // Slot i therefore always matches question or answer i, even when some have no image.
            questionsImages.Clear();
            answerImages.Clear();
            questionsImages.AddRange(new Texture2D[AssessmentPayloadData.Instance.QuestionsNumber]);
            answerImages.AddRange(new Texture2D[AssessmentPayloadData.Instance.AnswersNumber]);

            for (int i = 0; i < AssessmentPayloadData.Instance.QuestionsNumber; i++)
            {
                if (String.IsNullOrEmpty(AssessmentPayloadData.Instance.Questions[i].Image))
                {
                    continue;
                }

                // Questions without an image name are skipped and keep a null entry at their
                // position in questionsImages.
                int questionIndex = i;
                // The package is found by NEW_BUNDLE_KEY plus the skill ID and ".unity3d". Each
                // image name is requested from it, with SetImageAt storing the texture and
                // FailToLoadFromBundle handling errors.
                BundleLoadTool.instance.GetBundlePackage<TextureBundlePackage>(NEW_BUNDLE_KEY + AssessmentPayloadData.Instance.CurrentSkiilID.ToString() + ".unity3d").GetAsset<Texture2D>
                (AssessmentPayloadData.Instance.Questions[i].Image, tex => SetImageAt(questionsImages, questionIndex, tex), FailToLoadFromBundle, false);
            }

            for (int i = 0; i < AssessmentPayloadData.Instance.AnswersNumber; i++)
            {
                if (String.IsNullOrEmpty(AssessmentPayloadData.Instance.Answers[i].Image))
                {
                    continue;
                }

                // A per-iteration copy of i, as in the question loop, so each callback writes its
                // own slot rather than the loop's final index.
                int answerIndex = i;
                BundleLoadTool.instance.GetBundlePackage<TextureBundlePackage>(NEW_BUNDLE_KEY + AssessmentPayloadData.Instance.CurrentSkiilID.ToString() + ".unity3d").GetAsset<Texture2D>
                (AssessmentPayloadData.Instance.Answers[i].Image, tex => SetImageAt(answerImages, answerIndex, tex), FailToLoadFromBundle, false);
            }
        }

        /// <summary>
        /// Any texture load error ends the assessment through ExperienceControl.
        /// </summary>
        public void FailToLoadFromBundle(string message)
        {
            Debug.LogError("Error on loding texture from asset bundle: " + message);
            var ec = ExperienceControl.Find();
            ec.CancelAssessment();
        }

        private void SetImageAt(List<Texture2D> images, int index, Texture2D tex)
        {
            // A null texture cancels the assessment but is still stored at its position.
            if (tex == null)
            {
                var ec = ExperienceControl.Find();
                ec.CancelAssessment();
            }

            images[index] = tex;
        }

        /// <summary>
        /// Unescapes the URL-encoded reply, deserializes it with Json.NET into a GatePackage
        /// wrapper, and returns the payload inside its response.
        /// </summary>
        private T LoadData<T>(string data) where T : Payload
        {
            GatePackage<ApiResponse<T>, T> gatePackage = JsonConvert.DeserializeObject<GatePackage<ApiResponse<T>, T>>(WWW.UnEscapeURL(data));
            ApiResponse<T> response = gatePackage.m_response;
            return response.m_payload;
        }
    }
}
