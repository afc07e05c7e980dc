/*
 * Wraps an assessment list row whose comprehensive part is a
 * TakeAssessmentComprehensiveAssessment. It reports clicks on that part's resume, retake and take
 * buttons as StartAssessmentButtonPressed, and clicks on its reset button as
 * ResetAssessmentButtonPressed, each with the row's assessmentId. Create loads the row prefab from
 * Resources and parents it; Initialize must follow so the listeners get attached.
 */
using CYDAVIK.Core.V1.Network;
using CYDAVIK.Core.V1.Requests;
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Assessments
{
    public class TakeAssessmentListElement : AssessmentListElement
    {
        #region Delegates and events

        /// <summary>
        /// Declared `new`, so this hides the base event; it is raised only for subscribers that
        /// hold this subtype.
        /// </summary>
        public new event ButtonPressedDelegate StartAssessmentButtonPressed;

        public new event ButtonPressedDelegate ResetAssessmentButtonPressed;

        #endregion

        #region Class methods

        public const string PREFAB_NAME = "Assessments/TakeAssessmentListElement";

        /// <summary>
        /// Same Resources path that TakeAssessmentIndividualSkill.Create loads.
        /// </summary>
        public const string ASSESSMENT_LIST_SUB_ELEMENT_PREFAB = "Assessments/AssessmentSubListElement";

        public static TakeAssessmentListElement Create(Transform parent)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load(PREFAB_NAME));
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<TakeAssessmentListElement>();
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// The base Initialize runs first. If m_comprehensiveAssessment is not the take-assessment
        /// subtype, the property below yields null and these lines throw NullReferenceException.
        /// Repeated calls stack the listeners.
        /// </summary>
        public override void Initialize(string label, string id)
        {
            base.Initialize(label, id);

            comprehensiveAssessment.resumeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            comprehensiveAssessment.retakeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            comprehensiveAssessment.takeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            comprehensiveAssessment.skillResetButton.onClick.AddListener(OnResetButtonPressed);
        }

        private void OnTakeAssessmentButtonClicked()
        {
            if (StartAssessmentButtonPressed != null)
            {
                StartAssessmentButtonPressed(assessmentId);
            }
        }

        private void OnResetButtonPressed()
        {
            if (ResetAssessmentButtonPressed != null)
            {
                ResetAssessmentButtonPressed(assessmentId);
            }
        }

        #endregion

        #region Properties

        public TakeAssessmentComprehensiveAssessment comprehensiveAssessment
        {
            // The `as` cast returns null instead of throwing when the serialized component has
            // another type.
            get { return m_comprehensiveAssessment as TakeAssessmentComprehensiveAssessment; }
        }

        #endregion
    }
}
