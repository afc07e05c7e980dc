/*
 * Displays lesson progress given in percent. The progress setter maps 0 to 100 onto the slider's 0
 * to 1 range and restyles the label.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1;

namespace CYDAVIK.PA.V1.UI
{
	[Serializable]
	public class LessonProgressBar : MonoBehaviour
	{
		[SerializeField]	private Text m_lessonProgressLabel;
		public string lessonProgressLabel
		{
			get { return m_lessonProgressLabel.text; }
			set
			{
				m_lessonProgressLabel.text = value;
			}
		}

		[SerializeField]	private Slider m_slider;
		public float progress
		{
			get { return m_slider.value; }
			set
			{
				// Only exactly 100 counts as complete and gets bold text in m_colorComplete. Below
				// that, 3 fills to 0.05 through the minimum, 50 fills to 0.5, and a negative value
				// leaves the slider unchanged. The getter returns the 0 to 1 slider value, not the
				// percent.
				if(value/100 == 1)
				{
					m_lessonProgressLabel.fontStyle = FontStyle.Bold;
					m_lessonProgressLabel.color = m_colorComplete;
				}
				else
				{
					m_lessonProgressLabel.fontStyle = FontStyle.Normal;
					m_lessonProgressLabel.color = m_colorInProgress;
				}
				if (value >= 0 && value < m_minFillInPercent)
					m_slider.value = m_minFillInPercent / 100;
				else if (value >= m_minFillInPercent)
					m_slider.value = value / 100;
				
			}
		}

		[SerializeField]	private float m_minFillInPercent = 5.0f;
		[SerializeField]	private Color m_colorComplete = new Color(0.2f, 0.2f, 0.2f, 1);
		[SerializeField]	private Color m_colorInProgress = new Color(0, 1, 0, 1);
	}
}
