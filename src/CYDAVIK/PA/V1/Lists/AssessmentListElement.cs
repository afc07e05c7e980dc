/*
 * Base for a collapsible list row that shows an assessment header and holds its assessment id,
 * with inspector-assigned header parts and a nested ComprehensiveAssessment. Initialize sets the
 * label and id and relays state changes from the row's own UICollapsibleAccordion through
 * OnStateChange. Expand drives that accordion directly, while ExpandIndividualList drives a
 * different accordion, the one on the skill group parent's parent.
 */
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.PA.V1.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists
{
    public abstract class AssessmentListElement : MonoBehaviour
    {

        public delegate void ButtonPressedDelegate(string id);

        [SerializeField]
        protected Button m_infoButton;


        [SerializeField]
        protected GameObject m_expandButton;

        [SerializeField]
        protected Text m_headerLabel;

        [SerializeField]
        protected GameObject m_skillGroupParent;

        [SerializeField]
        protected string m_assessment_id;

        [SerializeField]
        protected ComprehensiveAssessment m_comprehensiveAssessment;

        public Text headerLabel
        {
            get { return m_headerLabel; }
        }

        public Button infoButton
        {
            get { return m_infoButton; }
        }

        public GameObject expandButton
        {
            get { return m_expandButton; }
        }

        public GameObject skillGroupParent
        {
            get { return m_skillGroupParent; }
        }

        public string assessmentId
        {
            get { return m_assessment_id; }
            set{ m_assessment_id = value; }
        }

		/// <summary>
		/// Raised with each state the row's accordion reports, but only after Initialize has
		/// subscribed; before that it stays silent.
		/// </summary>
		public event UICollapsibleAccordion.StateChangeDelegate OnStateChange;

        public virtual void Initialize(string label, string id)
        {
            headerLabel.text = label;
            assessmentId = id;
            UICollapsibleAccordion uic = GetComponent<UICollapsibleAccordion>();
            // Each Initialize call adds another relay handler to the accordion, so a second call
            // makes every state change fire OnStateChange twice.
            uic.OnStateChange += (state) => {
                if (OnStateChange != null)
                {
                    OnStateChange.Invoke(state);
                }
            };
        }

        public virtual void Expand(bool expand)
        {
            UICollapsibleAccordion uic = GetComponent<UICollapsibleAccordion>();
            uic.OnValueChanged(expand);

        }

        public virtual void ExpandIndividualList(bool expand)
        {
            // The accordion is looked up on the transform parent of m_skillGroupParent, not on
            // this row's own GameObject.
            UICollapsibleAccordion uic = m_skillGroupParent.transform.parent.GetComponent<UICollapsibleAccordion>();
            uic.OnValueChanged(expand);
        }
    }
}
