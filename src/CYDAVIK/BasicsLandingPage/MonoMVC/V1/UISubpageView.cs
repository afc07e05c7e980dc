/*
 * Sets up one landing-page button from a Subpage: its label, a UIItemCell holding the subpage's
 * fields, and a RolloverAudio whose clip depends on the language. Start binds the button and
 * registers ToggleTranslation with TranslationManager, and OnDestroy removes it, so each language
 * change picks the hover clip again. Initialize has to run before any click or language change,
 * because both read m_subpage. A click sends a LandingPageIC only when a RolloverAudio exists and
 * its RollOverState is false.
 */
using CYDAVIK.BasicsLandingPage.V1.Payload;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.BasicsSubpages.Utils;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
    /// <summary>
    /// view for a subpage button on the main landing page for basics (before activity picker)
    /// </summary>
    public class UISubpageView : BindedObject, IMonoListener<LandingPageOC>, IAnalyticsItem
    {
        [SerializeField]
        [TranslationKeyIsValueInInspector("Basics Main Landing")]
        private Text m_text;
        private Subpage m_subpage;
        public AnalyticsEventTypeEnum m_eventType;

        public AnalyticsEventTypeEnum eventType { get { return m_eventType; } }
        public string analyticsId { get { return m_subpage.analyticsId; } }

        /// <summary>
        /// init
        /// </summary>
        /// <param name="p_subpage"></param>
        public void Initialize(Subpage p_subpage)
        {
            m_subpage = p_subpage;
            m_text.text = p_subpage.name;
			UpdateRolloverAudio(p_subpage, MainController.instance.Language);
            // AddComponent attaches a new UIItemCell on every call, and OnButtonClicked reads it
            // back with GetComponent.
            UIItemCell currentUI = gameObject.AddComponent<UIItemCell>();
            currentUI.subId = p_subpage.id;
            currentUI.subAnalyticsId = p_subpage.analyticsId;
			currentUI.subSoundHover = p_subpage.soundHover;
			currentUI.subButtonImage = p_subpage.buttonImg;
			currentUI.subNavigationId = p_subpage.navigationId;
            currentUI.subURL = p_subpage.navigationId;
            currentUI.subLinkType = p_subpage.linkType;
        }

		private void UpdateRolloverAudio (Subpage subpage, Language language)
		{
			if (subpage == null) {
				Debug.LogError ("Cannot update rollover audio without a subpage.");
				return;
			}

			RolloverAudio rolloverAudio = null;
			// An existing RolloverAudio is reused, so repeated language changes do not stack
			// components.
			if ((rolloverAudio = gameObject.GetComponent<RolloverAudio>()) == null) {
				rolloverAudio = gameObject.AddComponent<RolloverAudio>();
			}

			string audioName = null;
			// GetFileNameWithoutExtension also drops any directory, so the zh_CN name has no
			// folder: "menu/read.mp3" becomes "read_cn.mp3".
			string nameComponent = System.IO.Path.GetFileNameWithoutExtension (subpage.soundHover);
			string extension = System.IO.Path.GetExtension (subpage.soundHover);

			switch (language) {
			case Language.en_US:
				audioName = subpage.soundHover;
				break;
			case Language.zh_CN:
				audioName = nameComponent + "_cn" + extension;
				break;
			default:
				audioName = subpage.soundHover;
				break;
			}

			rolloverAudio.SetAudio (audioName);
		}

        void Start()
        {
			SubcribeButons(null, null, true);
			// This handler stays registered until OnDestroy removes it, and TranslationManager
			// calls it with the new Language.
			TranslationManager.instance.m_observerDelegates += this.ToggleTranslation;
		}

		void OnDestroy(){
			TranslationManager.instance.m_observerDelegates -= this.ToggleTranslation;
		}

        public float HandleOC(LandingPageOC command)
        {
            return 0f;
        }

		private void ToggleTranslation(Language language){
			UpdateRolloverAudio (m_subpage, language);
		}

        public void TrackAnalyticsEvent()
        {
            AnalyticsReporter.TrackItem(this);
        }

        /// <summary>
        /// clicked on a subpage - fire event to controller
        /// </summary>
        [BindedHandlerForButton("Activity")]
        public void OnButtonClicked()
        {
			RolloverAudio rolloverAudio = GetComponent<RolloverAudio>();
			// The click is ignored when there is no RolloverAudio or while its RollOverState is
			// true.
			if (rolloverAudio != null && rolloverAudio.RollOverState == false)
			{
				Debug.Log("Tracking the analytics ID: " + m_subpage.analyticsId + " with event type: " + m_subpage.eventType);
				Debug.Log(m_subpage.pageType + " Subpage Selected");
				LandingPageIC ic = new LandingPageIC(m_subpage.pageType, GetComponent<UIItemCell>());
				Facade.instance.Run(ic);
			}
        }
    }
}
