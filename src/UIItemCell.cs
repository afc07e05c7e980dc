/*
 * Plain holder for one item's subpage data. The views fill it, and click handlers read it back for
 * commands, analytics and hover audio.
 */
using UnityEngine;
using UnityEngine.UI;

	public class UIItemCell : MonoBehaviour {
		public string subId;
		public string subTitle;
		public string subHeaderTitle;
		public string subSoundHover;
		public string subButtonImage;
		public string subNavigationId;
		public int subActivityID;
		public string subURL;
		public string subLinkType;
		public string subGroupActivityName;
		public string subEventType;
		public string subAnalyticsId;
	}
