/*
 * Builds and fills one individual-skill row in the take-assessment list and turns its button
 * clicks into events that carry the row's assessmentId. Create instantiates the sub-list prefab
 * from Resources and parents it. Initialize then runs the base setup, styles the progress bar and
 * reset container by status, picks which button to show, and attaches the click listeners. The
 * events are declared `new`, so they hide the base class events of the same name, and only
 * subscribers holding a TakeAssessmentIndividualSkill reference receive them.
 */
using CYDAVIK.Core.V1.Network;
using CYDAVIK.Core.V1.Requests;
using CYDAVIK.Core.V1.WebServices;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Assessments
{
    public class TakeAssessmentIndividualSkill : IndividualSkill
    {
        #region Class Methods

        public const string PREFAB_NAME = "Assessments/AssessmentSubListElement";

        public static TakeAssessmentIndividualSkill Create(Transform parent)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load(PREFAB_NAME));
            // Passing false keeps the prefab's local layout values under the new parent instead of
            // preserving its world position.
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<TakeAssessmentIndividualSkill>();
        }

        #endregion

        #region Delegates and events

        /// <summary>
        /// Raised with assessmentId when the retake, resume or take button is clicked.
        /// </summary>
        public new event ButtonPressedDelegate StartIndividualAssessmentButtonPressed;

        /// <summary>
        /// Raised with assessmentId when the reset button is clicked.
        /// </summary>
        public new event ButtonPressedDelegate ResetIndividualAssessmentButtonPressed;

        #endregion

        #region Inspector fields

        [SerializeField]
        private Button m_resetButton;

        [SerializeField]
        private Button m_infoButton;

        [SerializeField]
        protected SkillProgressBar m_progressBar;

        [SerializeField]
        private Color m_completedColor;

        #endregion

        #region Instance Methods

        /// <summary>
        /// Each call adds the listeners again, so calling this twice on the same row makes one
        /// click raise its event twice.
        /// </summary>
        public override void Initialize(AssessmentInfoData data)
        {
            base.Initialize(data);

            if (data.m_assessmentStatus == AssessmentStatus.COMPLETED)
            {
                skillProgressBar.skillStateLabel.text = string.Format("Completed: {0:MMMM dd, yyyy}", DateTime.Parse(data.m_lastUpdate));
                skillProgressBar.gameObject.GetComponent<Slider>().value = 1;
                skillProgressBar.skillProgressLabel.text = "100%";
                resetButton.transform.parent.gameObject.SetActive(false);
            }
            else if (data.m_assessmentStatus == AssessmentStatus.START)
            {
                skillProgressBar.skillStateLabel.text = String.Format("PAUSED: {0:MMMM dd, yyyy}", DateTime.Parse(data.m_lastUpdate));
                // Same floor as the comprehensive row: progress 3 fills 0.05, progress 60 fills
                // 0.6. A null progress counts as 0.
                skillProgressBar.gameObject.GetComponent<Slider>().value = Mathf.Max(data.m_progress.GetValueOrDefault() / 100f, 0.05f);
                skillProgressBar.skillProgressLabel.text = Mathf.Round(data.m_progress.GetValueOrDefault()) + "% |";
            }
            else if (data.m_assessmentStatus == null ||
                (data.m_assessmentStatus != null && data.m_assessmentStatus == AssessmentStatus.STOP))
            {
                // When there is no status or a STOP status, the bar area is hidden and the skill
                // name is anchored middle-left. The info button's y is set to 0 on its anchor
                // while its x is kept.
                skillProgressBar.transform.parent.gameObject.SetActive(false);
                skillNameLabel.alignment = TextAnchor.MiddleLeft;
                infoButton.GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(infoButton.GetComponent<RectTransform>().anchoredPosition.x, 0);
                skillProgressBar.skillStateLabel.text = string.Empty;
                resetButton.transform.parent.gameObject.SetActive(false);
            }

            // Unlike the comprehensive row, CANCEL is not grouped with COMPLETED here, so a
            // cancelled skill shows the take button.
            retakeAssessmentButton.gameObject.SetActive(data.m_assessmentStatus == AssessmentStatus.COMPLETED);
            resumeAssessmentButton.gameObject.SetActive(data.m_assessmentStatus == AssessmentStatus.START);
            takeAssessmentButton.gameObject.SetActive(!(data.m_assessmentStatus == AssessmentStatus.COMPLETED || data.m_assessmentStatus == AssessmentStatus.START));

            // All three status buttons share one handler, so subscribers cannot tell take, resume
            // and retake apart; they receive only assessmentId.
            retakeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            resumeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            takeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            resetButton.onClick.AddListener(OnResetButtonPressed);
        }

        public void SetBackgroundColor(Color color)
        {
            skillBackgroundPanel.color = color;
        }

        private void OnTakeAssessmentButtonClicked()
        {
            // With no subscribers, the click does nothing.
            if (StartIndividualAssessmentButtonPressed != null)
            {
                StartIndividualAssessmentButtonPressed(assessmentId);
            }
        }

        private void OnResetButtonPressed()
        {
            if(ResetIndividualAssessmentButtonPressed != null)
            {
                ResetIndividualAssessmentButtonPressed(assessmentId);
            }
        }

        #endregion

        #region Properties

        public Button infoButton { get { return m_infoButton; } }

        public Button resetButton { get { return m_resetButton; } }

        public SkillProgressBar skillProgressBar { get { return m_progressBar; } }

        public Color completedColor { get { return m_completedColor; } }

        #endregion
    }
}
