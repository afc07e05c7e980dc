/*
 * Abstract row for one skill assessment, holding a name label, a background panel,
 * take/resume/retake buttons and the assessment id those buttons report. Initialize fills the name
 * and id from an AssessmentInfoData, and derived rows then choose which button to show.
 */
using UnityEngine.UI;
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;

namespace CYDAVIK.PA.V1.Lists
{
    public abstract class IndividualSkill : MonoBehaviour
    {

        public delegate void ButtonPressedDelegate(string id);

        [SerializeField]
        private Text m_skillNameLabel;

        [SerializeField]
        private Image m_skillBackgroundPanel;

        /// <summary>
        /// Serialized, so a value set in the inspector stands until Initialize overwrites it.
        /// </summary>
        [SerializeField]
        protected string m_assessment_id;

        [SerializeField]
        private Button m_retakeAssessmentButton;

        [SerializeField]
        private Button m_resumeAssessmentButton;

        [SerializeField]
        private Button m_takeAssessmentButton;

        public Text skillNameLabel
        {
            get { return m_skillNameLabel; }
        }

        public Image skillBackgroundPanel
        {
            get { return m_skillBackgroundPanel; }
        }

        public string assessmentId
        {
            get { return m_assessment_id; }
            set { m_assessment_id = value; }
        }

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

        public virtual void Initialize(AssessmentInfoData data)
        {
            skillNameLabel.text = data.m_name;
            // The numeric id is kept in its string form, the same form ButtonPressedDelegate
            // passes and the lesson payload dictionaries are keyed by.
            assessmentId = data.m_id.ToString();
        }
    }
}
