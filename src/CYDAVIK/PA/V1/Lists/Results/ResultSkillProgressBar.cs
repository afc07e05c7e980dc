/*
 * Result-screen progress bar that adds an inspector-assigned Slider as its fill to the base label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Results
{
    [Serializable]
    public class ResultSkillProgressBar : AssessmentProgressBar
    {
        [SerializeField]
        private Slider m_fill;

        public Slider fill
        {
            get { return m_fill; }
        }
    }
}
