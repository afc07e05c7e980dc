/*
 * Abstract block for a whole assessment, exposing inspector-assigned take, resume and retake
 * buttons plus a name label. Initialize copies data.m_name into the label, while subclasses decide
 * which button to show and who listens.
 */
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists
{
    public abstract class ComprehensiveAssessment : MonoBehaviour
    {

        [SerializeField]
        private Button m_retakeAssessmentButton;

        [SerializeField]
        private Button m_resumeAssessmentButton;

        [SerializeField]
        private Button m_takeAssessmentButton;

        [SerializeField]
        private Text m_assessmentLabel;

        public Button takeAssessmentButton
        {
            get { return m_takeAssessmentButton; }
        }

        public Button resumeAssessmentButton
        {
            get { return m_resumeAssessmentButton; }
        }

        public Button retakeAssessmentButton
        {
            get { return m_retakeAssessmentButton; }
        }

        public Text assessmentLabel
        {
            get { return m_assessmentLabel; }
        }

        /// <summary>
        /// Touches only the label and leaves button visibility as the prefab set it.
        /// </summary>
        public virtual void Initialize(AssessmentInfoData data)
        {
            m_assessmentLabel.text = data.m_name;
        }
    }
}
