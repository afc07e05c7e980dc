/*
 * Abstract progress bar base exposing the inspector-assigned label that shows a skill's progress.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1;

namespace CYDAVIK.PA.V1.Lists
{
    public abstract class AssessmentProgressBar : MonoBehaviour
    {

        [SerializeField]
        private Text m_skillProgressLabel;

        public Text skillProgressLabel{
            get { return m_skillProgressLabel; }
        }

    }
}
