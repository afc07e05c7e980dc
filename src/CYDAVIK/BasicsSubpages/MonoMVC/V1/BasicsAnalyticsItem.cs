/*
 * Analytics item that reports itself: the constructor stores the event type and ID, then hands the
 * item straight to AnalyticsReporter.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Analytics;

namespace CYDAVIK.BasicsSubpages.MonoMVC.V1
{
	public class BasicsAnalyticsItem : IAnalyticsItem {

		AnalyticsEventTypeEnum m_eventType = AnalyticsEventTypeEnum.CLICK;
		/// <summary>
		/// Explicit interface members, readable only through IAnalyticsItem.
		/// </summary>
		AnalyticsEventTypeEnum IAnalyticsItem.eventType
        { get { return m_eventType; } }

		string m_analyticsId = "";
		string IAnalyticsItem.analyticsId
        { get { return m_analyticsId; } }
	
		public BasicsAnalyticsItem(AnalyticsEventTypeEnum p_eventType, string p_analyticsId)
        {
			m_eventType = p_eventType;
			m_analyticsId = p_analyticsId;

			TrackAnalyticsEvent();
		}

		public void TrackAnalyticsEvent() {
			AnalyticsReporter.TrackItem(this);
		}
	}
}
