/*
 * A subject-page subcategory tab that shows its label as text, or for the international market as
 * a language-specific sprite, and marks selection by color. Configure stores the navigation node
 * and data and applies the label. TranslationManager calls ToggleTranslation again on each
 * language change. A short tap raises SubcategoryClicked and selects the tab, while holding past
 * MAX_TAP_DURATION raises SubcategoryPlaySound and the click that follows is ignored.
 * ActivityButtons passed to AddActivity are collected in Activities.
 */
using CYDAVIK.Core.V1.WebServices;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Classroom.SubjectPage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.SubjectPage
{
	public class SubjectPageSubCategory : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		[TranslationKeyIsValueInInspector]
		[SerializeField] private Text m_categoryText = null;
		[SerializeField] private Image m_categoryTextImage = null;
		[SerializeField] private Button m_categoryButton = null;

		private NavigationNode m_navigationNode           = null;
		private MarketLocation m_market;
		private SubjectPageSubcategoryData m_subcategoryData  = null;
		private bool m_selected                           = false;
		private Coroutine m_rolloverCoroutine             = null;

		public event Action<SubjectPageSubCategory> SubcategoryClicked;
        public event Action<SubjectPageSubCategory> SubcategoryPlaySound;

		public string PageID { get; private set; }
		public List<ActivityButton> Activities { get; private set; }
		public NavigationNode NavigationNode { get { return m_navigationNode; } }
		public string SubcategoryName { get { return (m_subcategoryData != null) ? m_subcategoryData.m_label : string.Empty; } }
		public string AnalyticsID { get { return (m_subcategoryData != null) ? m_subcategoryData.m_analyticsKeys : string.Empty; } }
		public bool Selected { get { return m_selected; } }
		public string APIKey { get { return (m_subcategoryData != null) ? m_subcategoryData.m_apiKeys : string.Empty; } }

		/// <summary>
		/// Both colors share the same RGB; the deselected one is drawn at alpha 180 instead of 255.
		/// </summary>
		private static readonly Color SelectColor       = new Color32(1, 123, 252, 255);
		private static readonly Color DeselectedColor   = new Color32(1, 123, 252, 180);
		private static readonly float MAX_TAP_DURATION  = 0.5f;

		private void Awake()
		{
			if(m_categoryText == null)
			{
				Debug.LogError("Category text field reference not set! GameObject: " + name);
			}
			
			if(m_categoryButton != null)
			{
				m_categoryButton.onClick.AddListener(OnSubcategoryButtonClicked);
			}
			else
			{
				Debug.LogError("Category button reference not set! GameObject: " + name);
			}

			Activities = new List<ActivityButton>();
			// Subscribed for this object's lifetime and removed in OnDestroy, so language changes
			// keep updating the label.
			TranslationManager.instance.m_observerDelegates += ToggleTranslation;
		}

		private void OnDestroy()
		{
			if(m_categoryButton != null)
			{
				m_categoryButton.onClick.RemoveListener(OnSubcategoryButtonClicked);
			}
			TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
		}

        private void ToggleTranslation(global::Core.Localization.LinguaFranca.Runtime.Language language)
        {
			if(m_market == MarketLocation.INTERNATIONAL)
			{
				// Replaces the last two characters of m_labelImage with a language suffix; e.g.
				// "math_en" becomes "math_cn" for zh_CN and stays "math_en" otherwise. Data must
				// already be set, and the name must be at least two characters long.
				var spriteName = m_subcategoryData.m_labelImage.Remove(m_subcategoryData.m_labelImage.Length - 2, 2);
				if (language == global::Core.Localization.LinguaFranca.Runtime.Language.zh_CN)
				{
					spriteName += "cn";
				}
				else
				{
					spriteName += "en";
				}

				m_categoryText.gameObject.SetActive(false);
				m_categoryTextImage.gameObject.SetActive(true);
				m_categoryTextImage.sprite = SpriteStorage.Instance[spriteName];
				// Points the button's color transition at whichever graphic is shown.
				m_categoryButton.targetGraphic = m_categoryTextImage;
			}
			else
			{
				m_categoryText.gameObject.SetActive(true);
				m_categoryTextImage.gameObject.SetActive(false);
				m_categoryButton.targetGraphic = m_categoryText;

				if(m_categoryText != null && m_subcategoryData != null)
				{
					m_categoryText.text = m_subcategoryData.m_label;
				}
				else
				{
					Debug.LogError("Unable to assign label! GameObject: " + name);
				}
			}
        }

		//Sets the subcategroy button text
		public void Configure(NavigationNode navigationNode, SubjectPageSubcategoryData subcatgoryData, global::Core.Localization.LinguaFranca.Runtime.Language language, MarketLocation market)
		{
			// Nothing is stored unless both arguments are non-null; the tab is deselected in
			// either case.
			if(navigationNode != null && subcatgoryData != null)
			{
				m_navigationNode    = navigationNode;
				m_subcategoryData   = subcatgoryData;
				m_market            = market;
				ToggleTranslation(language);
				PageID              = navigationNode.m_pageId;
			}	
			SelectSubcategory(false);
		}

		//Selected Subcatgeory 改变按钮颜色
		public void SelectSubcategory(bool select = true)
		{
			if(m_categoryText != null)
			{
				m_categoryText.color = (select)? SelectColor : DeselectedColor;
			}

			if(m_categoryTextImage != null)
			{
				m_categoryTextImage.color = (select)? SelectColor : DeselectedColor;
			}

			m_selected = select;
		}

		public bool IsSubcategory(string apiKey)
		{
			// Needs data stored by Configure; the apiKeys string is compared exactly.
			return (m_subcategoryData.m_apiKeys == apiKey);
		}

		public void AddActivity(ActivityButton button)
		{
			if(Activities != null)
			{
				Activities.Add(button);
			}
		}

		//按下 Subcategory  按钮
		private void OnSubcategoryButtonClicked()
		{
			// The coroutine had a problem on UNITY 5.5. pointerup got called before in the first frame.
			// Use this variable to indicate there was no pressing
			if(m_rolloverCoroutine == null)
			{
				// If the field is still set, the hold never completed, so this was a tap; after a
				// hold, PlayRollOverAudio has already nulled it.
				return;
			}

			if(SubcategoryClicked != null)
			{
				SubcategoryClicked(this);
			}
			SelectSubcategory(true);
		}

		private IEnumerator PlayRollOverAudio()
		{		
			yield return new WaitForSeconds(MAX_TAP_DURATION);
			if (SubcategoryPlaySound != null)
			{
				SubcategoryPlaySound(this);
			}
			// Clearing the field here is what makes the click that follows be ignored.
			m_rolloverCoroutine = null;
		}

		private void StopRollOverAudioRoutine()
		{
			if(m_rolloverCoroutine != null)
			{
				// Stops the coroutine without nulling the field, so a quick tap still counts as a
				// click.
				StopCoroutine(m_rolloverCoroutine);
			}
		}

        public void OnPointerDown(PointerEventData eventData)
        {
            m_rolloverCoroutine = StartCoroutine(PlayRollOverAudio());
        }

        public void OnPointerUp(PointerEventData eventData)
        {
			StopRollOverAudioRoutine();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
			StopRollOverAudioRoutine();
        }
    }
}
