/*
 * Forwards only the first SelectLanguage call on this component to TranslationManager; later calls
 * are ignored, even with a different language.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.WebServices;
using Core.Localization.LinguaFranca.Runtime;
using ModestTree;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class StudentHomepageLocalization : MonoBehaviour
	{
		private bool m_isLanguageSelected;

        public void SelectLanguage(Language language)
		{
			if (!m_isLanguageSelected)
			{
				TranslationManager.instance.SelectLanguage(language);
				m_isLanguageSelected = true;
			}
		}
	}
}
