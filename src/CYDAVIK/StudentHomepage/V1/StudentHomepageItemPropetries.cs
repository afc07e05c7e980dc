/*
 * ScriptableObject asset holding one homepage button's configuration, read through
 * StudentHomepageButtonBehaviour's virtual properties. It stores sprites, the tap-animation flag,
 * ticket text, the carousel dot count, audio, analytics and navigation IDs, and the link type that
 * chooses how a click navigates.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Classroom.V1;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
	public class StudentHomepageItemPropetries : ScriptableObject
	{
		public List<Sprite> m_backgroundSprites;

		public List<Sprite> m_characterSprites;

		public List<Sprite> m_additionalBackdrounds;
		public List<CharacterSpriteWithOffset> m_additionalCharacters;

		public bool m_animateTap;

		public string m_ticketText;

		public int m_carouselDotNumber;
		
		public string m_audioID;
		public string m_analyticsId;
		public string m_navigationId;
		public string m_groupActivityName;
		public string m_navPendingId;
		public string m_jsonParams;
		public string m_gateNavigationURL;

		public AnalyticsEventTypeEnum m_eventType;

		public LinkType m_linkType;
	}
}
