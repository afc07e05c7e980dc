/*
 * Defines the input command sent when a landing page item is chosen, and the output command that
 * opens a subpage. LandingPageIC either maps the page type to a subpage enum and emits a
 * LandingPageOC, or hands navigation to the Gate for NATIVE links or page types that fail to
 * parse.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using System;
using CYDAVIK.Core.V1.Gate;

public class LandingPageIC : InputCommand
{
	public static Action OnActivityWasClicked = null;

	private string m_pageType;
	private UIItemCell m_item;
	
	private static Dictionary<string, int> aam;
	
	
	public LandingPageIC( string p_pageType, UIItemCell p_item){
		m_pageType = p_pageType;
		m_item = p_item;
	}
		
	public override bool IsCommandForHistory(){
		return false;
	}
	
	protected override List<OutputCommand> Execute (Model model)
	{
		if (model is LandingPageModel)
		{
			List<OutputCommand> outputCommand = new List<OutputCommand>();
			try
			{
				Debug.Log("m_item - " + m_item);
				if (m_item == null)
				{
					var type = (model as LandingPageModel).LoadSubpagePrefab(m_pageType);
					outputCommand.Add(new LandingPageOC(type));
				}
				else
				{
					Debug.Log(" m_item.subTitle = " + m_item.subTitle);
					// Link types other than UNITY and NATIVE add nothing, so the list comes back
					// empty.
					switch (m_item.subLinkType)
					{
						case "UNITY":
							var type = (model as LandingPageModel).LoadSubpagePrefab(m_pageType);
							outputCommand.Add(new LandingPageOC(type));
							break;
						case "NATIVE":
							if (OnActivityWasClicked != null)
							{
								OnActivityWasClicked.Invoke();
							}

							ProcessNavigation(m_item);
							break;
					}
				}
			}
			catch (Exception)
			{
				// Enum.Parse throws for a page type with no matching enum name; the item's URL is
				// then used instead, and a null item leads to nothing.
				Debug.Log("ERROR - " + m_pageType + " prefab doesn't exists, so the app will call gate.NavigateScene");
				ProcessNavigation(m_item);
			}
			
			return outputCommand;
		}

		return new List<OutputCommand>();
	}

	void ProcessNavigation(UIItemCell p_item)
	{
		Debug.Log("Navigating to = " + (p_item != null ? p_item.subURL : null));
		// Nothing happens without an item or with an empty subURL.
		if (p_item != null && !string.IsNullOrEmpty(p_item.subURL)) 
		{
			// Find gate existing in scene
			Gate gate = Gate.Find();
			if (gate == null)
			{
				gate = Gate.Create();
			}
			
			Debug.Log("ProcessNavigation, p_item.subNavigationId = " + p_item.subURL);
			gate.SetCookie("continueTo", "/html5/abc/basics_homepage");
			gate.navigationPendingId = id.ToString();
			gate.pendingId = id.ToString();
			
			// Navigate to next scene
			gate.Navigate(p_item.subURL, false);
		}
	}
}

public class LandingPageOC : OutputCommand
{
	string m_subpage;

	/// <summary>
	/// The subpage is shown here, while LandingPageIC.Execute builds its list, rather than in
	/// Execute below.
	/// </summary>
	public LandingPageOC(BasicSubpageManagerMVC.BasicsSubpageTypes p_pageType){
		Debug.Log("LandingPageOC, p_pageType = " + p_pageType);
		BasicSubpageManagerMVC.Instance.ShowSubpage(p_pageType, false);
	}
	
	protected override float Execute (View view)
	{
		return 0;
	}
}
