/*
 * Fills the comprehensive-assessment part of a take-assessment list row from an AssessmentInfoData
 * record, after the base class has run its own setup. The record's status decides how the progress
 * bar, its state label and the reset button's container look, and which one of the retake, resume
 * and take buttons is shown. Click listeners for these buttons are attached by
 * TakeAssessmentListElement, not here.
 */
using CYDAVIK.Core.V1.Network;
using CYDAVIK.Core.V1.Requests;
using CYDAVIK.Core.V1.WebServices;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Assessments
{
    public class TakeAssessmentComprehensiveAssessment : ComprehensiveAssessment
    {
        #region Fields

        [SerializeField]
        private SkillProgressBar m_progressBar;

        [SerializeField]
        private Button m_skillResetButton;

        [SerializeField]
        private Color m_completedColor;

        #endregion

        #region Instance Methods

        public override void Initialize(AssessmentInfoData data)
        {
            base.Initialize(data);

            // A completed record shows its last-update date, a full bar and "100%", and hides the
            // reset button's container. DateTime.Parse throws if m_lastUpdate cannot be parsed as
            // a date.
            if (data.m_assessmentStatus == AssessmentStatus.COMPLETED)
            {
                skillProgressBar.skillStateLabel.text = String.Format("Completed: {0:MMMM dd, yyyy}", DateTime.Parse(data.m_lastUpdate));
                skillProgressBar.gameObject.GetComponent<Slider>().value = 1;
                skillProgressBar.skillProgressLabel.text = "100%";
                skillResetButton.transform.parent.gameObject.SetActive(false);
            }
            else if (data.m_assessmentStatus == AssessmentStatus.START)
            {
                skillProgressBar.skillStateLabel.text = String.Format("PAUSED: {0:MMMM dd, yyyy}", DateTime.Parse(data.m_lastUpdate));
                // The fill has a floor of 0.05 so a started assessment always shows a sliver:
                // progress 2 gives 0.02, which is raised to 0.05, while 40 gives 0.4. A null
                // progress counts as 0.
                skillProgressBar.gameObject.GetComponent<Slider>().value = Mathf.Max(data.m_progress.GetValueOrDefault() / 100f, 0.05f);
                // The label rounds to a whole number, so 37.6 shows as "38% |".
                skillProgressBar.skillProgressLabel.text = Mathf.Round(data.m_progress.GetValueOrDefault()) + "% |";
            }
            else if(data.m_assessmentStatus == null || 
                (data.m_assessmentStatus != null && data.m_assessmentStatus == AssessmentStatus.STOP))
            {
                // With no status or a STOP status, the progress bar's parent is hidden, the
                // assessment label is anchored middle-left, and the reset container is hidden. A
                // CANCEL status matches none of the branches above and leaves the bar as the base
                // setup left it.
                skillProgressBar.transform.parent.gameObject.SetActive(false);
                assessmentLabel.alignment = TextAnchor.MiddleLeft;
                skillProgressBar.skillStateLabel.text = string.Empty;
                skillResetButton.transform.parent.gameObject.SetActive(false);
            }

            // CANCEL counts like COMPLETED here, so a cancelled assessment offers a retake. The
            // take button shows exactly when neither retake nor resume does.
            retakeAssessmentButton.gameObject.SetActive(data.m_assessmentStatus == AssessmentStatus.COMPLETED || data.m_assessmentStatus == AssessmentStatus.CANCEL);
            resumeAssessmentButton.gameObject.SetActive(data.m_assessmentStatus == AssessmentStatus.START);
            takeAssessmentButton.gameObject.SetActive(!(data.m_assessmentStatus == AssessmentStatus.COMPLETED || data.m_assessmentStatus == AssessmentStatus.CANCEL || data.m_assessmentStatus == AssessmentStatus.START));
        }

        #endregion

        #region Properties

        public Button skillResetButton { get { return m_skillResetButton; } }

        public SkillProgressBar skillProgressBar { get { return m_progressBar; } }

        public Color completedColor { get { return m_completedColor; } }

        #endregion
    }
}
