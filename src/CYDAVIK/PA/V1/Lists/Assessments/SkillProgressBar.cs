/*
 * Adds a state label to the assessment progress bar, which the list rows fill with a "Completed:"
 * or "PAUSED:" date or clear when no progress is shown.
 */
using System;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.PA.V1.Lists.Results;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Assessments
{
    [Serializable]
    public class SkillProgressBar : AssessmentProgressBar
    {
        #region Fields

        [SerializeField]
        private Text m_skillStateLabel;

        #endregion

        #region Properties

        public Text skillStateLabel { get { return m_skillStateLabel; } }

        #endregion
    }
}
