/*
 * Builds a subpage's item list at runtime from m_itemPrefab. SetContent clears the container and
 * sets the title sound. For each content entry it instantiates an item, fills its UIItemCell
 * through SetParams, binds its button, sets hover audio, sprite and capitalised label. It then
 * applies the current language to the header sprite and runs LFHandlerComponent for any language
 * other than en_US. Initialize must come before SetContent, because SetContent and
 * ToggleTranslation read m_payload. A click pauses the title sound and sends a LandingPageIC with
 * the selected item's title in upper case.
 */
using System;
using System.Collections.Generic;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Tween;
using DG.Tweening;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.Utils;
using System.IO;
using CYDAVIK.Sprites;

namespace CYDAVIK.BasicsSubpages.V1
{
	public class DynamicSubpageView : BindedObject, IMonoListener<LandingPageOC>, ISubpage
	{
		private static SubpageView m_instance;
		private List<GameObject> m_horizontalContainers = new List<GameObject>();
		public List<GameObject> m_items = new List<GameObject>();
		private bool m_isSightWords;

		public GameObject m_container;
		public GameObject m_itemPrefab;
		public Image m_header;

		private BasicsSubpageInfoPayload m_payload;

        [SerializeField]
        private SpritesManager m_spriteManager;

        public static SubpageView Instance
		{
			get
			{
				return m_instance;
			}
			set
			{
				m_instance = value;
			}
		}

		public void Initialize(BasicsSubpageInfoPayload p_payload)
		{
            this.m_payload = p_payload;
        }

        /// <summary>
        /// The header sprite key is the header file name without directory or extension, with its
        /// language suffix swapped. For zh_CN, "top_en.png" becomes "top_cn", and any other
        /// language turns "_cn" back into "_en". Replace changes every occurrence in the name.
        /// </summary>
        private void ToggleTranslation(Language language) {

            if (language == Language.zh_CN)
            {
                if (m_payload.headerTitle != null) {
                    m_header.sprite = m_spriteManager.GetSprite(Path.GetFileNameWithoutExtension(m_payload.headerTitle).Replace("_en", "_cn"));
                }
            }
            else
            {
                if (m_payload.headerTitle != null) {
                    m_header.sprite = m_spriteManager.GetSprite(Path.GetFileNameWithoutExtension(m_payload.headerTitle).Replace("_cn", "_en"));
                }
            }

            // Hover audio is reapplied from each UIItemCell for the objects held in m_items.
            foreach (var item in m_items)
            {
                var rollover = item.GetComponent<RolloverAudio>();
                if (rollover != null)
                {
                    var uiCell = item.GetComponent<UIItemCell>();
                    if (uiCell != null)
                    {
                        rollover.SetAudio(uiCell.subSoundHover);
                    }
                }
            }
        }

		public void SetTitleString(string p_title)
		{
		}

		public float HandleOC(LandingPageOC command)
		{
			return 0f;
		}

		public void SetContent(IList<BasicsSubpageContent> p_list)
		{
            // Destroy is deferred until the end of the frame, so the old children stay under the
            // container while the new items are added.
            DestroyAllChildren (this.m_container.transform);
			SubpageTitleSound subpageTitleSound = null;
			// An existing SubpageTitleSound is reused. The click handler depends on it being
			// present.
			if ((subpageTitleSound = base.gameObject.GetComponent<SubpageTitleSound>()) == null)
			{
				subpageTitleSound = base.gameObject.AddComponent<SubpageTitleSound>();
			}
			// A subpageName of "colors" gives the clip name "colors_title".
			subpageTitleSound.SetAudio(this.m_payload.subpageName + "_title");
			foreach (BasicsSubpageContent current in p_list)
			{
				GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(this.m_itemPrefab);
				gameObject2.transform.SetParent (this.m_container.transform, false);
				// SetParams has to run before the audio setup below, because it fills the
				// subSoundHover value that the audio reads.
				this.SetParams(gameObject2, current);
				gameObject2.name = "Item";
				this.SubcribeButons(gameObject2.transform, null, true);
				RolloverAudio rolloverAudio = gameObject2.GetComponent<RolloverAudio>();
				if (rolloverAudio != null)
				{
					UIItemCell uICell = gameObject2.GetComponent<UIItemCell>();
					if (uICell != null)
					{
						rolloverAudio.SetAudio(uICell.subSoundHover);
					}
				}
	            // The prefab needs a child named "Image"; without one, child is null and the next
	            // line throws.
	            Transform child = gameObject2.transform.FindChild("Image");
                Image childImage = child.GetComponent<Image>();

                // The sprite is looked up by bare file name, so "icons/red.png" becomes "red".
                childImage.sprite = m_spriteManager.GetSprite(Path.GetFileNameWithoutExtension(current.buttonImage));

                if (gameObject2.GetComponentInChildren<Text>() != null) 
				{
					string title = current.headerTitle;
					// The first letter is capitalised, so "apple" becomes "Apple". An empty
					// headerTitle makes Substring(0, 1) throw.
					gameObject2.GetComponentInChildren<Text>().text = title.Substring(0, 1).ToString().ToUpper()+title.Substring(1,title.Length-1);
				}
			}

            Language language = BasicSubpageManagerMVC.Instance.CurrentLanguage;

            // The header sprite is only swapped when the payload carries a headerTitle.
            if (m_payload.headerTitle != null) {
                print("Language set content " + language);
                ToggleTranslation(language);
            }

            // For en_US no runtime translation runs. For other languages, a missing
            // LFHandlerComponent only logs a warning.
            if (language != Language.en_US) {
				LFHandlerComponent lFHandlerComponent = this.GetComponent<LFHandlerComponent>();
				if (lFHandlerComponent != null){
					lFHandlerComponent.Translate ();
				}
				else{
					Debug.LogWarning("No lfhandlercomponent attached here and there really should be...");
				}
			}
        }

		private void DestroyAllChildren (Transform p_parent)
		{
			foreach (Transform child in p_parent)
			{
				GameObject.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// The prefab must carry a UIItemCell. The click handler later reads back the title stored
		/// here.
		/// </summary>
		private void SetParams(GameObject p_instance, BasicsSubpageContent p_subpage)
		{
			UIItemCell uICell = p_instance.GetComponent<UIItemCell>();
			uICell.subId = p_subpage.id;
			uICell.subTitle = p_subpage.title;
			uICell.subButtonImage = p_subpage.buttonImage;
			uICell.subNavigationId = p_subpage.navigationId;
			uICell.subActivityID = p_subpage.activityID;
			uICell.subURL = p_subpage.URL;
			uICell.subLinkType = p_subpage.linkType;
			uICell.subGroupActivityName = p_subpage.groupActivityName;
			uICell.subEventType = p_subpage.eventType;
			uICell.subAnalyticsId = p_subpage.analyticsId;
            uICell.subSoundHover = p_subpage.GetSoundHover();
        }

		[BindedHandlerForButton("Item")]
		public void OnButtonClicked()
		{
			// Both lookups assume an earlier SetContent has added the SubpageTitleSound, and that
			// EventSystem still has the clicked item selected.
			SubpageTitleSound subpageTitleSound = base.gameObject.GetComponent<SubpageTitleSound>();
			subpageTitleSound.Pause();
			UIItemCell component = EventSystem.current.currentSelectedGameObject.GetComponent<UIItemCell>();
			string title = component.subTitle;
			Facade.instance.Run (new LandingPageIC(title.ToUpper(),component));
		}
	}
}
