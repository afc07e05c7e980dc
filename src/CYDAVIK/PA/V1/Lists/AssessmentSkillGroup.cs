/*
 * Abstract skill group holding a label and a container object for its skill rows. Initialize only
 * writes the label text, so the serialized label must be assigned.
 */
using UnityEngine.UI;
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;

namespace CYDAVIK.PA.V1.Lists
{
    public abstract class AssessmentSkillGroup : MonoBehaviour
    {

        [SerializeField]
        private GameObject m_skillList;

        [SerializeField]
        private Text m_skillGroupLabel;

        public GameObject skillList
        {
            get { return m_skillList; }
        }

        public Text skillGroupLabel
        {
            get { return m_skillGroupLabel; }
        }

        public virtual void Initialize(string label)
        {
            skillGroupLabel.text = label;
        }
    }
}
