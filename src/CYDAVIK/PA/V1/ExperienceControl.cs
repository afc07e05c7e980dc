/*
 * Drives a card-based assessment screen: it is made from a Resources prefab under the UI layer and
 * found again by object name, loads the payload, then fades in and shows either an intro popup or
 * the resume path. Questions arrive as ShowQuestionCardOC commands; each one either brings the
 * front card of the question list into the active deck or fades out the current question, and the
 * matching completion event leads to LoadQuestion. When the shared AssessmentPayloadData reports
 * completion, the front card moves to the discarded deck and the complete popup ends the run.
 * Start, cancel, finish and next-question moments are raised as events for outside listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.PA.V1
{
    /// <summary>
    /// Implements IMonoListener so that each ShowQuestionCardOC command reaches HandleOC.
    /// </summary>
    public class ExperienceControl : SceneController, IMonoListener<ShowQuestionCardOC>
    {

        /// <summary>
        /// Object name used both when the prefab is instantiated and when Find and
        /// DestroyAssessment look it up, so it links an instance to the static helpers.
        /// </summary>
        private const string PREFAB_NAME = "ParentAssessmentMVC";
        private const string SKIP_BUTTON_NAME = "SkipButton";
        private const string CANVAS_NAME = "ParentAssessmentUI";
        /// <summary>
        /// Seconds for the whole-panel fade in AnimateIn and AnimateOut.
        /// </summary>
        private const float FADE_DURATION = 0.1f;

        [SerializeField]
        private Transform m_uiCanvas;
        [SerializeField]
        private ProgressBar m_progressBar;
        [SerializeField]
        private Button m_skipButton;
        [SerializeField]
        private Toggle m_isNoResponseToggle;
        /// <summary>
        /// Index 0 is the card that NextQuestion, LoadQuestion and CardAnimateOut act on.
        /// LoadInitialExperience replaces both serialized lists with new empty ones.
        /// </summary>
        [SerializeField]
        private List<Card> m_questionCardList;
        [SerializeField]
        private List<Card> m_discardedCardList;

        public Transform UICanvas
        {
            get
            {
                return m_uiCanvas;
            }
            set
            {
                m_uiCanvas = value;
            }
        }
        public ProgressBar Progress
        {
            get
            {
                return m_progressBar;
            }
            set
            {
                m_progressBar = value;
            }
        }
        public Button SkipButton
        {
            get
            {
                return m_skipButton;
            }
            set
            {
                m_skipButton = value;
            }
        }


        public List<Card> QuestionCardList
        {
            get
            {
                return m_questionCardList;
            }
        }
        public List<Card> DiscardedCardList
        {
            get
            {
                return m_discardedCardList;
            }
        }
        public AssessmentExperienceInfoPayload ExperiencePayload { get; set; }
        /// <summary>
        /// Must be set before LoadPayloadData finishes, because it is passed to SetAssessmentInfo,
        /// read for the intro popup text and serialized for the first question command.
        /// </summary>
        public AssessmentInfoData m_assessmentInfoData { get; set; }
        public string ApiDataString { get; set; }
        private Transform m_questionDeck;
        private Transform m_discardedDeck;
        private Transform m_activeDeck;

        /// <summary>
        /// Set by Initialize when the payload has no instance info; AnimationInDone then resumes
        /// instead of showing the intro popup.
        /// </summary>
        private bool m_isExperienceResumed = false;
        /// <summary>
        /// Set when the complete popup is shown; after that, LoadQuestion and
        /// CreateAssessmentCompletePopup return at once.
        /// </summary>
        private bool m_isFinished = false;

        public bool isInitialized = false;

        public delegate void ExperienceStartDelegate();
        public event ExperienceStartDelegate OnExperienceStart;

        public delegate void ExperienceCancelDelegate();
        public event ExperienceCancelDelegate OnExperienceCancel;

        public delegate void ExperienceFinishDelegate();
        public event ExperienceFinishDelegate OnExperienceFinish;

        public delegate void ExperienceNextQuestion();
        public event ExperienceNextQuestion OnLoadNextQuestion;

        /// <summary>
        /// Starts invisible (alpha 0), ignoring input and with Update off, until Initialize enables
        /// the component and AnimateIn fades it in.
        /// </summary>
        private void Start()
        {
            GetComponent<CanvasGroup>().alpha = 0f;
            DisablePanel();
            enabled = false;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Reads a payload from a StreamingAssets text file, parses it with LoadData, then
        /// initializes the shared data and this screen and opens the intro popup directly.
        /// </summary>
        IEnumerator loadFakeData()
        {
            WWW www = new WWW("file://" + Application.streamingAssetsPath + "/assessmentExpTemp2.txt");
            yield return www;

            string fullText = www.text;
            AssessmentExperienceInfoPayload experienceData = LoadData<AssessmentExperienceInfoPayload>(fullText);

            AssessmentPayloadData.Instance.Initialize(experienceData);
            Initialize(AssessmentPayloadData.Instance.ExperiencePayloadData);
            showIntroPopup();
        }


#region MVC Executions

        /// <summary>
        /// The text is URL-unescaped before JSON parsing, and the payload is taken from
        /// package.m_response.m_payload.
        /// </summary>
        T LoadData<T>(string data) where T : Payload
        {
            ApiResponse<T> jsonResponse;
            GatePackage<ApiResponse<T>, T> package = JsonConvert.DeserializeObject<GatePackage<ApiResponse<T>, T>>(WWW.UnEscapeURL(data));
            jsonResponse = package.m_response;
            return jsonResponse.m_payload;
        }

        /// <summary>
        /// Each command advances by one question through NextQuestion and returns 0f to the caller.
        /// </summary>
        public float HandleOC(ShowQuestionCardOC command)
        {
            NextQuestion();
            return 0f;
        }

#endregion


#region Creation methods

        /// <summary>
        /// Parents the new instance to the UI layer's transform while keeping its local layout
        /// (worldPositionStays false), and stores that transform as UICanvas.
        /// </summary>
        public static ExperienceControl Create()
        {
            Transform uiCanvas = UILayer.Find().transform;
            GameObject go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            go.name = PREFAB_NAME;
            go.transform.SetParent(uiCanvas, false);
            ExperienceControl assessment = go.GetComponent<ExperienceControl>();
            assessment.m_uiCanvas = uiCanvas;
            return assessment;
        }

        /// <summary>
        /// Returns the instance found by object name. If none exists, it returns null when create
        /// is false and builds a new one otherwise.
        /// </summary>
        public static ExperienceControl Find(bool create = true)
        {
            GameObject go = GameObject.Find(PREFAB_NAME);
            ExperienceControl aec = null;

            if (go != null)
            {
                aec = go.GetComponent<ExperienceControl>() as ExperienceControl;
            }
            else if (create)
            {
                aec = Create();
            }

            return aec;
        }

        public static void DestroyAssessment()
        {
            GameObject go = GameObject.Find(PREFAB_NAME);
            if (go != null)
            {
                Destroy(go);
            }
        }

        #endregion


        #region Flow Methods

        /// <summary>
        /// Appends one new card to the question deck and to the end of the question list; if the
        /// assessment is already complete, the card is snapped to its end state.
        /// </summary>
        void LoadCards()
        {
            Card card = Card.Create(m_questionDeck) as Card;
            m_questionCardList.Add(card);

            if (AssessmentPayloadData.Instance.IsCompleted)
            {
                card.SetEndState();
            }

        }

        /// <summary>
        /// Both branches hand off to LoadQuestion through an event, so the question appears only
        /// after the card slide-in or the old question's fade-out ends. The skip button stays off
        /// until ShowQuestion runs.
        /// </summary>
        void NextQuestion()
        {
            SkipButton.interactable = false;

            // An empty active deck means no card is showing yet, so the front card is brought in.
            // Otherwise only the content on the showing card changes.
            if (m_activeDeck.childCount <= 0)
            {
                Card tempCard = m_questionCardList[0];
                tempCard.transform.SetParent(m_activeDeck, false);
                tempCard.animateIn();
                tempCard.CardAnimInDone += LoadQuestion;
            }
            else
            {
                QuestionCardViewBuilder.instance.FadeOut();
                QuestionCardViewBuilder.instance.QuestionFadeOutDone += LoadQuestion;
                
            }

            // Counted here, before the animation that leads to LoadQuestion has finished.
            AssessmentPayloadData.Instance.ScreenIndex++;
        }

        void LoadQuestion()
        {
            // After the complete popup has appeared, late animation callbacks do nothing.
            if (m_isFinished)
                return;

            if (AssessmentPayloadData.Instance.IsCompleted)
            {
                CardAnimateOut();
            }
            else if (m_activeDeck.childCount > 0)
            {
                // Detaches from both event sources so the handler does not stay attached after
                // this question is shown.
                Card tempCard = m_questionCardList[0];
                tempCard.CardAnimInDone -= LoadQuestion;
                QuestionCardViewBuilder.instance.QuestionFadeOutDone -= LoadQuestion;
                ShowQuestion();
            }
        }

        void ShowQuestion()
        {
            // Listeners run before the question fade-in starts.
            LoadNextQuestionEvent();
            QuestionCardViewBuilder.instance.FadeIn();

            SkipButton.interactable = true;
         }

        void EndSkillCardAnimation()
        {
            
        }

#endregion

        
        #region Animations

        private void DisablePanel()
        {
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            GetComponent<CanvasGroup>().interactable = false;
        }

        private void EnablePanel()
        {
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            GetComponent<CanvasGroup>().interactable = true;
        }

        /// <summary>
        /// Runs after the 0.1 s panel fade-in; the panel accepts input only from this point.
        /// </summary>
        void AnimationInDone()
        {
            if(m_isExperienceResumed)
            {
                resumeAssessment();
            }
            else
            {
                showIntroPopup();
            }
            EnablePanel();
        }

        /// <summary>
        /// Destroys whatever object carries PREFAB_NAME, which is this instance when it was made by
        /// Create.
        /// </summary>
        void AnimationOutDone()
        {
            DisablePanel();
            DestroyAssessment();
        }

        public void Initialize()
        {
            m_isFinished = false;

            if (ExperiencePayload == null)
            {
                Debug.LogError("AssessmentExperienceInfoPayload property expected but was not provided");
            }
            else
            {
                Initialize(ExperiencePayload);
            }
        }

        /// <summary>
        /// Enables the component and loads the payload in a coroutine; a payload whose
        /// m_instanceInfo is null marks the run as resumed.
        /// </summary>
        public void Initialize(AssessmentExperienceInfoPayload experiencePayload, string id = null)
        {
            enabled = true;

            ExperiencePayload = experiencePayload;
            
            if(ExperiencePayload.m_instanceInfo == null)
            {
                m_isExperienceResumed = true;
            }

            // Started by name, so StopCoroutine("LoadPayloadData") can stop it.
            StartCoroutine("LoadPayloadData");
        }

        /// <summary>
        /// Waits one frame at a time until the shared payload store reports its data as loaded,
        /// then builds the screen.
        /// </summary>
        IEnumerator LoadPayloadData()
        {
            AssessmentPayloadData.Instance.Initialize(ExperiencePayload);

            while (!AssessmentPayloadData.isDataLoaded)
            {
                yield return 0;
            }

            AssessmentPayloadData.Instance.SetAssessmentInfo(m_assessmentInfoData);            
            LoadInitialExperience();
        }

        /// <summary>
        /// Finds the skip button and the three deck transforms by scene object name, so those
        /// objects must exist; if one is missing, reading .transform or calling GetComponent on the
        /// null result throws.
        /// </summary>
        bool LoadInitialExperience()
        {
            if (SkipButton == null)
            {
                GameObject skipbuttonGO = GameObject.Find(SKIP_BUTTON_NAME);
                SkipButton = skipbuttonGO.GetComponent<Button>();
            }
            SkipButton.onClick.AddListener(CreateSkipSkillPopup);

            m_questionDeck = GameObject.Find(Card.QUESTIONS_DECK_NAME).transform;
            m_discardedDeck = GameObject.Find(Card.DISCARDED_DECK_NAME).transform;
            m_activeDeck = GameObject.Find(Card.ACTIVE_DECK_NAME).transform;
            m_questionCardList = new List<Card>();
            m_discardedCardList = new List<Card>();


            Init();

            // Installs a fresh QuestionCardModel in the Facade before any question command runs.
            Facade.instance.SetNewModel(QuestionCardModel.Test_CreateInstanceWithOutSerialization());

            m_progressBar = ProgressBar.Find();
            m_progressBar.Initialize();

            m_isNoResponseToggle.onValueChanged.AddListener(SetNoResponse);

            // Creates the first card, then fades the panel in; AnimationInDone continues the flow.
            LoadCards();

            AnimateIn();

            isInitialized = true;
            return isInitialized;
        }

        public void showIntroPopup()
        {
            IntroPopup.Parameters parameters = new IntroPopup.Parameters();
            parameters.m_title = m_assessmentInfoData.m_name;
            parameters.m_message = m_assessmentInfoData.m_introduction;
            // Accepting the popup starts the assessment.
            parameters.m_acceptCallback = startAssessment;

            IntroPopup popup = IntroPopup.Create(UILayer.Find(), parameters);
            UILayer.Find().ShowModal(popup);
            popup.Show();
        }

        public void startAssessment()
        {
            AssessmentStartEvent();

            // The info data travels as JSON inside the command that shows the first question card.
            string apiDataString = JsonConvert.SerializeObject(m_assessmentInfoData);
            ShowQuestionCardFromJsonAndBundleIC showQuestionCardIC = new ShowQuestionCardFromJsonAndBundleIC(apiDataString);
            Facade.instance.Run(showQuestionCardIC);
        }

        public void resumeAssessment()
        {
            startAssessment();

            // On resume, one card is also placed in its complete state on the discarded deck, at
            // anchored position (200,0).
            Card tempCard2 = Card.Create(m_discardedDeck);
            m_discardedCardList.Add(tempCard2);
            tempCard2.SetCompleteState();
        }

        /// <summary>
        /// Accept callback of the skip popup: it blocks further skips and question input, then runs
        /// the skip command.
        /// </summary>
        public void SkipAssessment()
        {
            SkipButton.interactable = false;
            QuestionCardViewBuilder.instance.DisableQuestion();
            PressSkipSkillButtonIC psssbIC = new PressSkipSkillButtonIC();
            Facade.instance.Run(psssbIC);
        }

        public void FinishAssessment()
        {

            AssessmentFinishEvent();
      }

        public void CancelAssessment()
        {
 
                // Question audio stops before listeners hear of the cancel.
                QuestionCardViewBuilder.instance.questionCardController.m_AudioControl.StopAudio();
 
                AssessmentCancelEvent();
        }

        /// <summary>
        /// Reached after the last card slides out. Marking m_isFinished and hiding both decks stops
        /// later LoadQuestion calls; accepting the popup raises OnExperienceFinish.
        /// </summary>
        public void CreateAssessmentCompletePopup()
        {
            if (m_isFinished)
                return;
            
            PACompletePopup.Parameters parameters = new PACompletePopup.Parameters();
            parameters.m_acceptCallback = AssessmentFinishEvent;
            parameters.m_idAssessmentComplete = AssessmentPayloadData.Instance.CurrentSkill;

            PACompletePopup popup = PACompletePopup.Create(UILayer.Find(), parameters);
            
            popup.m_apCompleteText.text = "ASSESSMENT COMPLETE";

            UILayer.Find().ShowModal(popup);
            popup.Show();

            m_isFinished = true;

            m_discardedDeck.gameObject.SetActive(false);
            m_questionDeck.gameObject.SetActive(false);
        }

        public void CreateSkipSkillPopup()
        {
            SkipSkillPopup.Parameters parameters = new SkipSkillPopup.Parameters();
            parameters.m_title = "Are you sure you want to skip skill?";
            parameters.m_message = "The remaining questions for this skill will be scored as incorrect.";
            parameters.m_acceptCallback = SkipAssessment;

            SkipSkillPopup popup = SkipSkillPopup.Create(UILayer.Find(), parameters);
            UILayer.Find().ShowModal(popup);
            popup.Show();
        }

        /// <summary>
        /// Static, so it can be called without a reference; Find() creates the experience if none
        /// exists, and accepting the popup cancels that instance.
        /// </summary>
        public static void CreateCancelAssessmentPopup()
        {
            CancelSkillPopup.Parameters parameters = new CancelSkillPopup.Parameters();
            parameters.m_acceptCallback = Find().CancelAssessment;

            CancelSkillPopup popup = CancelSkillPopup.Create(UILayer.Find(), parameters);
            UILayer.Find().ShowModal(popup);
            popup.Show();
        }

        /// <summary>
        /// Bound to the no-response toggle in LoadInitialExperience; it stores the toggle state in
        /// the shared payload data.
        /// </summary>
        public void SetNoResponse(bool value)
        {
            AssessmentPayloadData.Instance.isNoResponse = value;
        }

        public virtual void AnimateIn()
        {
            GetComponent<CanvasGroup>().DOFade(1f, FADE_DURATION).OnComplete(AnimationInDone);
        }

        public virtual void AnimateOut()
        {
            GetComponent<CanvasGroup>().DOFade(0f, FADE_DURATION).OnComplete(AnimationOutDone);
        }

        /// <summary>
        /// Moves the front card from the question list and deck to the discarded list and deck,
        /// slides it out, and adds a replacement card to the question deck. On completion, the
        /// complete popup waits until the slide-out has ended.
        /// </summary>
        public void CardAnimateOut()
        {
            this.m_skipButton.interactable = false;
            Card tempCard = m_questionCardList[0];
            tempCard.CardObject.SetParent(m_discardedDeck, false);
            m_questionCardList.Remove(tempCard);
            m_discardedCardList.Add(tempCard);
            tempCard.animateOut();
            LoadCards();

            if (AssessmentPayloadData.Instance.IsCompleted)
            {
                tempCard.CardAnimOutDone += CreateAssessmentCompletePopup;
            }
        }

        #endregion



        #region msc events

        /// <summary>
        /// Each of these raisers invokes its event only when it has subscribers.
        /// </summary>
        protected void AssessmentStartEvent()
        {
            if (OnExperienceStart != null)
            {
                OnExperienceStart();
            }
        }

        protected void AssessmentCancelEvent()
        {
            if (OnExperienceCancel != null)
            {
                OnExperienceCancel();
            }
        }

        protected void AssessmentFinishEvent()
        {
            if (OnExperienceFinish != null)
            {
                OnExperienceFinish();
            }
        }

        protected void LoadNextQuestionEvent()
        {
            if (OnLoadNextQuestion != null)
            {
                OnLoadNextQuestion();
            }
        }

        #endregion


    }
}
