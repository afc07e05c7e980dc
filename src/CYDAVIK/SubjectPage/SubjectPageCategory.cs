/*
 * Drives one category tab on a subject page: it shows a language-specific label sprite and an
 * icon, tracks whether the tab is selected, and keeps lists of activity buttons and subcategories.
 * Configure stores the navigation node and data, picks the label sprite through ToggleTranslation
 * and resets the tab to deselected. Awake subscribes to the translation manager, so a later
 * language change re-runs ToggleTranslation; OnDestroy removes that subscription. Pointer events
 * start a delayed coroutine, so holding a press raises CategoryPlaySound, while a quick tap raises
 * CategoryClicked and selects the tab.
 */
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Classroom.SubjectPage;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using CYDAVIK.Core.V1.Audio;

namespace CYDAVIK.SubjectPage
{
	/// <summary>
	/// Category item in subject page.
	/// </summary>
	public class SubjectPageCategory : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		/// <summary>
		/// Raised by OnCategoryButtonClicked before SelectCategory runs, so handlers still see the
		/// old value of selected.
		/// </summary>
		public event Action<SubjectPageCategory> CategoryClicked;
		/// <summary>
		/// Raised only from PlayRollOverAudio, once a press has lasted MAX_TAP_DURATION.
		/// </summary>
		public event Action<SubjectPageCategory> CategoryPlaySound;

		/// <summary>
		/// Seconds a press must last before the rollover sound fires; a shorter press counts as a
		/// tap.
		/// </summary>
		const float MAX_TAP_DURATION = 0.5f;

		/// <summary>
		/// Both states use the same blue; the deselected alpha of 0x80 is 128 of 255, about half
		/// opacity.
		/// </summary>
		private static readonly Color SelectColor = new Color32(0x01, 0x7B, 0xFC, 0xFF);
		private static readonly Color DeselectedColor = new Color32(0x01, 0x7B, 0xFC, 0x80);
		/// <summary>
		/// The selected icon is drawn 17% larger in x and y, with z left at 1.
		/// </summary>
		private static readonly Vector3 SelectScale = new Vector3(1.17f, 1.17f, 1.0f);
		private static readonly Vector3 DeselectScale = new Vector3(1.0f, 1.0f, 1.0f);
		/// <summary>
		/// Shared by all instances and filled by the first Awake that finds it still NONE.
		/// </summary>
		private static HandheldType s_currentHandheldType = HandheldType.NONE;

		/// <summary>
		/// Set on each press and cleared by PlayRollOverAudio after the sound event fires.
		/// </summary>
		private Coroutine m_rolloverCoroutine = null;
		private AudioPlayerController m_audioPlayer;
		[SerializeField] private Image m_categoryTextImage;

		[SerializeField]
		[TranslationKeyIsValueInInspector]
		private Text m_categoryText;

		[SerializeField] private Image m_categoryImage;
		[SerializeField] private Button m_categoryButton;

        public String PageID 
        {
            get
            {
                return m_pageID;
			}
		}

		/// <summary>
		/// Filled through AddActivity; the list is created in Awake.
		/// </summary>
		public List<ActivityButton> Activities { get; private set; }

		public bool selected {
			get {
				return m_selected;
			}
		}

		private bool m_selected = false;

		public NavigationNode NavigationNode 
		{ 
			get 
			{ 
				return m_navigationNode; 
			} 
		}

		public bool HasSubcategories
		{ 
			get 
			{
				// Counts an empty list the same as a null one.
				return (m_subCategories != null && m_subCategories.Count > 0);
			}
		}

		public SubjectPageSubCategory FirstSubcategory
		{
			get
			{
				// Subcategories keep the order they were added in.
				if (HasSubcategories)
                {
					return m_subCategories[0];
                }
                else
                {
					return null;
                }
			}
		}

		public string CategoryName
		{
			get
			{
				// Returns String.Empty until Configure supplies data; AnalyticsID and APIKey
				// behave the same way.
				return m_categoryData != null ? m_categoryData.m_label : String.Empty;
			}
		}

		public string AnalyticsID
		{
			get
			{
                return m_categoryData != null ? m_categoryData.m_analyticsKeys : String.Empty;
            }
		}

		public string APIKey
		{
			get
			{
				return m_categoryData != null ? m_categoryData.m_apiKeys : String.Empty;
            }
		}

		public List<SubjectPageSubCategory> SubCategories
		{
			get
			{
				return m_subCategories;
			}
		}

		private NavigationNode m_navigationNode;
		private SubjectPageCategoryData m_categoryData;
		private String m_pageID;
		private List<SubjectPageSubCategory> m_subCategories;

		private void Awake()
		{
			if (s_currentHandheldType == HandheldType.NONE)
			{
				s_currentHandheldType = QualityManager.GetDeviceType();
			}

			if (m_categoryTextImage == null)
			{
                Debug.LogError("Category text field reference not set! GameObject: " + name);
            }

			if (m_categoryButton != null)
			{
				m_categoryButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnCategoryButtonClicked));
			}
			else
			{
                Debug.LogError("Category button reference not set! GameObject: " + this.name);
            }

			if (m_categoryImage == null)
			{
                Debug.LogError("Category Image reference not set! GameObject: " + name);
            }

			// AddActivity and AddSubcategory skip the add while these lists are null, so items are
			// only kept once Awake has run.
			Activities = new List<ActivityButton>();
			m_subCategories = new List<SubjectPageSubCategory>();

			// From here on, every language change calls ToggleTranslation.
			TranslationManager.instance.m_observerDelegates += ToggleTranslation;
		}

		private void OnDestroy()
		{
			if (m_categoryButton != null)
			{
				m_categoryButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(OnCategoryButtonClicked));
            }

			if (Activities != null) { Activities.Clear(); }
			if (m_subCategories != null) { m_subCategories.Clear(); }

			TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
		}

		/// <summary>
		/// Does nothing until m_categoryData is set, and needs m_labelImage to be at least 2
		/// characters long, or Remove throws. Called both from Configure and for every language
		/// change from TranslationManager.
		/// </summary>
		private void ToggleTranslation(Language language)
        {
			if (m_categoryData == null)
			{
				return;
			}

			//ToggleVisibility
			m_categoryText.gameObject.SetActive(false);
			// The label is shown as a sprite, so the Text object is hidden.
			m_categoryTextImage.gameObject.SetActive(true);

			//Images file name
			var imageid = m_categoryData.m_labelImage.Remove(m_categoryData.m_labelImage.Length - 2, 2);

			//Language Identifier attached to the backside of image name
			if (language == Language.zh_CN)
            {
				//append cn for images names
				imageid += "cn";

				m_categoryTextImage.sprite = SpriteStorage.Instance[m_categoryData.m_labelImage];
			}
            else
            {
				// The last two characters of m_labelImage are dropped and a suffix is added; for
				// example "math_cn" becomes "math_" and then "math_en", while "song_en_us" becomes
				// "song_en_", which contains "_en", so it ends as "song_en_us".
				if (imageid.Contains("_en"))
				{
					imageid += "us";
				}
				else
				{
					//append en for images names
					imageid += "en";
				}

            }

			// The sprite found here also sizes the rect: its width in pixels, with the height
			// rounded up, so a 120 by 31.2 texture rect gives 120 by 32.
			m_categoryTextImage.sprite = SpriteStorage.Instance[imageid];

			//textformat hotfix
			m_categoryTextImage.rectTransform.sizeDelta = new Vector2(m_categoryTextImage.sprite.textureRect.width, (float)Math.Ceiling(m_categoryTextImage.sprite.textureRect.height));
        }

        public void Configure(NavigationNode navigationNode, SubjectPageCategoryData categoryData, global::Core.Localization.LinguaFranca.Runtime.Language language)
		{
			// If either argument is null, the earlier node and data are kept, but the tab is still
			// deselected below.
			if (navigationNode != null && categoryData != null)
			{
				m_navigationNode = navigationNode;
				m_categoryData = categoryData;

				//Toggle Translation
				if (m_categoryTextImage != null)
				{
					ToggleTranslation(language);
				}


				if (m_categoryImage != null)
				{
					// Select the default icon.
					m_categoryImage.sprite = SpriteStorage.Instance[m_categoryData.m_deselectedIcon];
					// The icon starts at normal scale to match the deselected state.
					m_categoryImage.rectTransform.localScale = DeselectScale;
				}

				// PageID stays null until this point.
				m_pageID = m_navigationNode.m_pageId;
			}

			// This runs in every case, so each configured category starts deselected.
			this.SelectCategory(false);
		}

		/// <summary>
		/// Indicate that this category is selected.
		/// </summary>
		public void SelectCategory(bool select = true)
		{
			if (m_categoryTextImage != null)
			{
				m_categoryTextImage.color = select ? SelectColor : DeselectedColor;

				// On phones the label image is hidden unless the tab is selected; other devices
				// only dim it.
				if (QualityManager.GetDeviceType() == HandheldType.PHONE) 
				{
					m_categoryTextImage.enabled = select;
				}
			}

			// The icon scale changes only once data has been configured.
			if (m_categoryImage != null && m_categoryData != null)
			{
				m_categoryImage.rectTransform.localScale = select ? SelectScale : DeselectScale;
			}

			// The state is recorded even when the image references are missing.
			m_selected = select;
		}

		/// <summary>
		/// Add new activity to category.
		/// </summary>
		public void AddActivity(ActivityButton button)
		{
			if (Activities != null)
			{
				Activities.Add(button);
			}
		}

		public void AddSubcategory(SubjectPageSubCategory subcategory)
		{
			// Null subcategories are ignored.
			if (subcategory != null && m_subCategories != null)
			{
				m_subCategories.Add(subcategory);
			}
		}

		/// <summary>
		/// Activates each stored subcategory and skips null entries; HideSubcategories does the
		/// reverse.
		/// </summary>
		public void ShowSubcategories()
        {
			if (m_subCategories != null && m_subCategories.Count > 0)
            {
				for (int i = 0; i < m_subCategories.Count; i++)
                {
					var subcategory = m_subCategories[i];
					if (subcategory != null)
                    {
						subcategory.gameObject.SetActive(true);
                    }
                }
            }
        }

		public void HideSubcategories()
        {
			if (m_subCategories != null && m_subCategories.Count > 0)
			{
				for (int i = 0; i < m_subCategories.Count; i++)
				{
					var subcategory = m_subCategories[i];
					if (subcategory != null)
					{
						subcategory.gameObject.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Configure must have stored data first, or the null m_categoryData throws; the string ==
		/// compares values.
		/// </summary>
		public bool IsCategory(String apiKey)
		{
			return m_categoryData.m_apiKeys == apiKey;
		}

		public bool ContainsPageID(String pageID)
        {
			bool result = false;

			// Checks its own page first, then each non-null subcategory. Before Configure PageID
			// is null, so a null argument matches.
			if (PageID == pageID)
			{
				result = true;
			}
			else if (m_subCategories != null && m_subCategories.Count > 0)
			{
				for (int i = 0; i < m_subCategories.Count; i++)
				{
					var subcategory = m_subCategories[i];
					if (subcategory != null && subcategory.PageID == pageID)
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// A press held for 0.5 s lets PlayRollOverAudio fire CategoryPlaySound and clear
		/// m_rolloverCoroutine, so the click that follows returns early. A shorter press leaves the
		/// field set, so the click raises CategoryClicked and selects this category.
		/// </summary>
		private void OnCategoryButtonClicked()
        {
			// Ignore the click once the rollover audio has already played.
			if (m_rolloverCoroutine == null)
			{
				return;
            }

			if (CategoryClicked != null)
			{
				CategoryClicked(this);
			}

			this.SelectCategory();
		}

		#region Handling Audio Rollover

		/// <summary>
		/// Coroutine to run by CategoryRolloverCoroutine
		/// </summary>
		private IEnumerator PlayRollOverAudio()
		{
			// If StopRollOverAudioRoutine runs during this wait, nothing after it runs.
			yield return new WaitForSeconds(MAX_TAP_DURATION);
            if (CategoryPlaySound != null)
            {
                this.CategoryPlaySound(this);
            }
			// A null field tells OnCategoryButtonClicked that the sound has already played.
			m_rolloverCoroutine = null;
		}

		/// <summary>
		/// The field is left as it is, which lets the click after a short tap pass the check in
		/// OnCategoryButtonClicked.
		/// </summary>
		private void StopRollOverAudioRoutine()
		{
			if (m_rolloverCoroutine != null)
			{
				StopCoroutine(m_rolloverCoroutine);
			}
		}

		#endregion

		#region Touch Events

		public void OnPointerDown(PointerEventData eventData)
		{
			// Each press starts a new delayed coroutine and replaces the stored reference.
			m_rolloverCoroutine = StartCoroutine(PlayRollOverAudio());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// Releasing before the delay ends cancels the sound.
			StopRollOverAudioRoutine();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Sliding off the tab also cancels the pending sound.
			StopRollOverAudioRoutine();
		} 

		#endregion
	}

	/// <summary>
	/// Holds the strings SubjectPageCategory reads: the label, analytics and API keys through its
	/// properties, the deselected icon in Configure, and the label image in ToggleTranslation.
	/// </summary>
	[Serializable]
	public class SubjectPageCategoryData
	{
		/// <summary>
		/// Category label.
		/// </summary>
		public String m_label
		{
			get;
			set;
		}

		/// <summary>
		/// API ID key associated with subject page
		/// </summary>
		public String m_id
		{
			get;
			set;
		}

		/// <summary>
		/// API key to build AssetIDs.
		/// </summary>
		public String m_apiKeys
        {
			get;
			set;
        }

		/// <summary>
		/// Key value to save data to analytics
		/// </summary>
		public String m_analyticsKeys
        {
			get;
			set;
        }

		/// <summary>
		/// Icon to display when this category is selected.
		/// </summary>
		public String m_selectedIcon
        {
			get;
			set;
        }

		/// <summary>
		/// Icon to display when this category is not selected.
		/// </summary>
		public String m_deselectedIcon
        {
			get;
			set;
        }

		/// <summary>
		/// ToggleTranslation drops the last two characters and adds a language suffix, so this
		/// needs at least two characters.
		/// </summary>
		public String m_labelImage
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Holds the same label, id, key and label-image strings as the category data, without icon
	/// names.
	/// </summary>
	[Serializable]
	public class SubjectPageSubcategoryData
    {
		/// <summary>
		/// Subcategory label.
		/// </summary>
		public String m_label
        {
			get;
			set;
        }

		/// <summary>
		/// Page id for content visibility
		/// </summary>
		public String m_id
        {
			get;
			set;
        }

		/// <summary>
		/// API key to build AssetIDs.
		/// </summary>
		public String m_apiKeys
        {
			get;
			set;
        }

		/// <summary>
		/// Key value to save data to analytics
		/// </summary>
		public String m_analyticsKeys
        {
			get;
			set;
        }

		public String m_labelImage
		{
			get;
			set;
		}
	}
}
