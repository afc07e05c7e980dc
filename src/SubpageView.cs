/*
 * Fills pre-placed item objects in m_items from subpage content instead of instantiating them. It
 * sets each item's cell data, hover audio, label and translation, then picks a language-specific
 * title clip. Initialize must precede SetContent and SetTitleString, since both read m_payload. A
 * click pauses the title sound and, when the cell has an analytics template, records the analytics
 * id and event type that this IAnalyticsItem reports. It then sends a LandingPageIC.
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
using CYDAVIK.BasicsSubpages;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Gate;
using Newtonsoft.Json;

public class SubpageView : BindedObject, IMonoListener<LandingPageOC>, IAnalyticsItem, ISubpage
{
	private static SubpageView m_instance;
	private List<GameObject> m_horizontalContainers = new List<GameObject>();
	public List<GameObject> m_items = new List<GameObject>();

	public GameObject m_container;
    [SerializeField]
    [TranslationKeyIsValueInInspector("Basics Subpages")]
    private Text m_title;

    private BasicsSubpageInfoPayload m_payload;

    private AnalyticsEventTypeEnum m_eventType;
    private string m_analyticsId;
    public AnalyticsEventTypeEnum eventType { get { return m_eventType; } }
    public string analyticsId { get { return m_analyticsId; } }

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
        
    public float HandleOC(LandingPageOC command)
	{
		return 0f;
	}

    public void SetContent(IList<BasicsSubpageContent> p_list)
    {
		int num = 0;
        Language language = BasicSubpageManagerMVC.Instance.CurrentLanguage;

		foreach (BasicsSubpageContent current in p_list)
		{
			// The entries fill m_items by position, so m_items needs at least as many objects as
			// p_list or the indexer throws. Surplus objects keep their previous data.
			GameObject gameObject2 = this.m_items [num].gameObject;
			this.SetParams(gameObject2, current);
			gameObject2.name = "Item";
			RolloverAudio rolloverAudio = gameObject2.GetComponent<RolloverAudio>();
			if (rolloverAudio != null)
			{
				UIItemCell uICell = gameObject2.GetComponent<UIItemCell>();
				if (uICell != null)
				{
					rolloverAudio.SetAudio(uICell.subSoundHover);
				}
			}
			this.SubcribeButons(gameObject2.transform, null, true);
            
            if (gameObject2.GetComponentInChildren<Text>() != null) 
			{  
                // In the CN market the label keeps its existing text. Elsewhere the header title
                // is capitalised, so "shapes" becomes "Shapes".
                if (MainController.instance.m_currentMarketLocation != MarketLocation.CN)
                {
                    string headerTitle = current.headerTitle;
                    gameObject2.GetComponentInChildren<Text>().text = headerTitle.Substring(0, 1).ToString().ToUpper() + headerTitle.Substring(1, headerTitle.Length - 1);
                }
                // For any language other than en_US, the child SubpageLanguageText must exist or
                // this call throws.
                if (language != Language.en_US) {                        
                    gameObject2.GetComponentInChildren<SubpageLanguageText>().Translate();
                }
			}
			num++;
		}
		SubpageTitleSound subpageTitleSound = null;
        if ((subpageTitleSound = base.gameObject.GetComponent<SubpageTitleSound>()) == null)
		{
			subpageTitleSound = base.gameObject.AddComponent<SubpageTitleSound>();
		}

        // A subpageName of "colors" gives "colors_title_cn" for zh_CN and "colors_title" for every
        // other language.
        if (language == Language.zh_CN) {
            subpageTitleSound.SetAudio(this.m_payload.subpageName + "_title_cn");
        }else{
            subpageTitleSound.SetAudio(this.m_payload.subpageName + "_title");
        }                
		// This pass resets hover audio on every object in m_items, including any that p_list did
		// not fill.
		foreach (GameObject current2 in this.m_items)
		{
			RolloverAudio rolloverAudio2 = current2.GetComponent<RolloverAudio>();
			if (rolloverAudio2 != null)
			{
				UIItemCell uICell2 = current2.GetComponent<UIItemCell>();
				if (uICell2 != null)
				{
					rolloverAudio2.SetAudio(uICell2.subSoundHover);
				}
			}
		}
	}

	/// <summary>
	/// p_title is not used. The title comes from the payload, and the translation broadcast is sent
	/// even when m_title is missing.
	/// </summary>
	public void SetTitleString(string p_title)
	{
        // Casting to UnityEngine.Object uses Unity's equality, which also treats a destroyed Text
        // as null.
        if ((UnityEngine.Object)m_title != (UnityEngine.Object)null)
        {
            m_title.text = m_payload.headerTitle;
            (m_title as Component).GetComponent<SubpageLanguageText>().Translate();
        }
        TranslationManager.instance.SendTranslationMessage();
	}

	private void SetParams(GameObject p_instance, BasicsSubpageContent p_subpage)
	{
		UIItemCell uICell = p_instance.GetComponent<UIItemCell>();
		uICell.subId = p_subpage.id;
		uICell.subTitle = p_subpage.title;
		uICell.subHeaderTitle = p_subpage.headerTitle;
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

    public void TrackAnalyticsEvent()
    {
        AnalyticsReporter.TrackItem(this);
    }

	[BindedHandlerForButton("Item")]
	public void OnButtonClicked()
	{
		UIItemCell uICell = EventSystem.current.currentSelectedGameObject.GetComponent<UIItemCell> ();
		if (uICell != null) 
		{
			RolloverAudio ra = null;
			RolloverAudio ra2 = uICell.gameObject.GetComponent<RolloverAudio> ();
			ra = ra2;
			// The click goes ahead only when a RolloverAudio exists and its RollOverState is
			// false.
			bool flag = ra2 != null && !ra.RollOverState;
			if (flag) 
			{

				SubpageTitleSound subpageTitleSound = base.gameObject.GetComponent<SubpageTitleSound> ();
				subpageTitleSound.Pause ();
				string title = uICell.subTitle;
                
					
				// A template of exactly "{0}" skips analytics. Otherwise "sub_{0}" with title
				// "Red" gives "sub_red", and Enum.Parse throws when subEventType is not an enum
				// name.
				if (uICell.subAnalyticsId != "{0}")
				{
					m_analyticsId = string.Format(uICell.subAnalyticsId, uICell.subTitle.ToLower());
					m_eventType = (AnalyticsEventTypeEnum)Enum.Parse(typeof(AnalyticsEventTypeEnum), uICell.subEventType);
					TrackAnalyticsEvent();
				}

				Facade.instance.Run (new LandingPageIC (title.ToUpper (), uICell));
			}
			
		}

		
	}
}
