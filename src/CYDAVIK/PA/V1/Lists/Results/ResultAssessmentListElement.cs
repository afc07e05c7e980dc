/*
 * Concrete result-list row: a factory builds it from a Resources prefab, and Initialize wires the
 * buttons of its ResultComprehensiveAssessment to three events that carry the id. Take, resume and
 * retake clicks all raise StartAssessmentButtonPressed, the detailed-view button raises
 * ResultsAssessmentButtonPressed, and both lesson buttons raise LessonsButtonPressed. Each event
 * passes assessmentId as read at click time. Expanding or collapsing the results bar also resizes
 * the comprehensive block's LayoutElement.
 */
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.PA.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Results
{
    public class ResultAssessmentListElement : AssessmentListElement
    {

        public event ButtonPressedDelegate StartAssessmentButtonPressed;
        public event ButtonPressedDelegate ResultsAssessmentButtonPressed;
        public event ButtonPressedDelegate LessonsButtonPressed;

        /// <summary>
        /// The name of the prefab
        /// </summary>
        public const string PREFAB_NAME = "Assessments/Results/ResultAssessmentListElement";

        /// <summary>
        /// The name of the sub list element prefab
        /// </summary>
        public const string ASSESSMENT_LIST_SUB_ELEMENT_PREFAB = "Assessments/Results/ResultSubListElement";

        /// <summary>
        /// Inspector-assigned palette of result bar colors.
        /// </summary>
        [SerializeField]
        private Color[] m_resultBarColors;

        /// <summary>
        /// Gets the comprehensive assessment
        /// </summary>
        public ResultComprehensiveAssessment comprehensiveAssessment
        {
            // The as cast yields null when the serialized reference is a different
            // ComprehensiveAssessment subclass, and every access in Initialize then throws.
            get { return m_comprehensiveAssessment as ResultComprehensiveAssessment; }
        }

        /// <summary>
        /// Small factory for assessment list elements
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static ResultAssessmentListElement Create(Transform parent)
        {
            // Passing false to SetParent keeps the prefab's local position, scale and anchors
            // instead of preserving its world placement.
            GameObject obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<ResultAssessmentListElement>();
        }


        public override void Initialize(string label, string id)
        {
            // Listeners are added and never removed, so calling Initialize again on the same row
            // doubles every click event.
            base.Initialize(label, id);
            

            //connect UI
            comprehensiveAssessment.resumeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            comprehensiveAssessment.retakeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            comprehensiveAssessment.takeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            comprehensiveAssessment.resultsControl.ExpandButtonPressed += ExpandResults;
            comprehensiveAssessment.detailedViewButton.onClick.AddListener(OnDetailViewButtonPressed);
            comprehensiveAssessment.assignLessonsButton.onClick.AddListener(OnLessonsButtonPressed);
            comprehensiveAssessment.lessonProgressButton.onClick.AddListener(OnLessonsButtonPressed);
        }
        
        /// <summary>
        /// Being public, it can also be invoked from outside the row to raise
        /// StartAssessmentButtonPressed without a click.
        /// </summary>
        public void OnTakeAssessmentButtonClicked()
        {
            if (StartAssessmentButtonPressed != null)
            {
                StartAssessmentButtonPressed(assessmentId);
            }
        }

        private void ExpandResults(bool expand)
        {
            //change the height by the size of every bar beyond the first two
            if (expand == false)
            {
                // Collapsing grows minHeight and expanding shrinks it by deltaSize for each bar
                // beyond two. With deltaSize 20 and five bars that is 60 units; with fewer than
                // two bars the product is negative and the direction flips.
                comprehensiveAssessment.GetComponent<LayoutElement>().minHeight += comprehensiveAssessment.resultsControl.deltaSize * (comprehensiveAssessment.resultsControl.bars.Count - 2);
            }
            else
            {
                comprehensiveAssessment.GetComponent<LayoutElement>().minHeight -= comprehensiveAssessment.resultsControl.deltaSize * (comprehensiveAssessment.resultsControl.bars.Count - 2);
            }
        }

        private void OnDetailViewButtonPressed()
        {
            if (ResultsAssessmentButtonPressed != null)
            {
                ResultsAssessmentButtonPressed(assessmentId);
            }
        }

        private void OnLessonsButtonPressed()
        {
            if (LessonsButtonPressed != null)
            {
                LessonsButtonPressed(assessmentId);
            }
        }
    }
}
