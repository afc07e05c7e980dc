/*
 * Holds an analytics event type and ID as Inspector-serialized data and reports itself to
 * AnalyticsReporter.TrackItem on demand; the scrollable button view keeps two of these, for arrow
 * and swipe events, and hands them to its ScrollSnapRect.
 */
using System;
using CYDAVIK.Core.V1.Analytics;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
	[Serializable]
	public class AnalyticsObject : IAnalyticsItem
	{
		#region Variables
		[SerializeField]
		private AnalyticsEventTypeEnum m_eventType;
		[SerializeField]
		private string m_analyticsId;
		#endregion

		#region Properties
		public AnalyticsEventTypeEnum eventType { 
			get { return m_eventType; }
			set { m_eventType = value; }
		}

		public string analyticsId { 
			get { return m_analyticsId; }
			set { m_analyticsId = value; }
		}
		#endregion

		#region Methods
		public void TrackAnalyticsEvent()
		{
			AnalyticsReporter.TrackItem(this);
		}
		#endregion
	}
}
