/*
 * On Start this binds the button, caches the UIItemCell already on the object, and adds a
 * RolloverAudio with the cell's hover sound. A click sends a LandingPageIC with the cell's title.
 * Start must have run first, since the click reads m_itemCell.
 */
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.BasicsSubpages.Utils;

public class SubpageActivityButton : BindedObject, IMonoListener<LandingPageOC>
{
	private UIItemCell m_itemCell;

	private void Start()
	{
		SubcribeButons(base.transform, null, true);
		m_itemCell = base.gameObject.GetComponent<UIItemCell>();
		base.gameObject.AddComponent<RolloverAudio>().SetAudio(m_itemCell.subSoundHover);
	}

	public float HandleOC(LandingPageOC command)
	{
		return 0f;
	}

	[BindedHandlerForButton("Activity")]
	public void OnButtonClicked()
	{
		Facade.instance.Run (new LandingPageIC(this.m_itemCell.subTitle, this.m_itemCell));
	}
}
