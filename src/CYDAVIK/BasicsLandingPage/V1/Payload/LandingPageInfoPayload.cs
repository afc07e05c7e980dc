/*
 * Data shapes for the landing page info: analytics page views and sections, each section with a
 * name, a background and its own list of subpages.
 */
using System.Collections.Generic;

namespace CYDAVIK.BasicsLandingPage.V1.Payload
{
	public class BasicsLandingPageInfoPayload 
	{
		public IList<BasicsSubpageAnalyticsPageView> analyticsPageView;
		public IList<Section> sections;
	}

	public class Section {
		public string sectionName;
		public string sectionBackground;
		public IList<Subpage> subpages;

	}

	public class Subpage
	{
		public string id;
		public string name;
		public string pageType;
		public string soundHover;
		public string buttonImg;
		public string navigationId;
		public string linkType;
		public string groupActivityName;
		public string eventType;
		public string analyticsId;
	}
}
