/*
 * Attaches an analytics event type and ID to a GameObject as an IAnalyticsItem.
 * TrackAnalyticsEvent passes the component itself to AnalyticsReporter.TrackItem, so the values
 * set at that moment are the ones exposed.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Analytics;

namespace CYDAVIK.Classroom.SubjectPage
{
	public class AnalyticsComponent : MonoBehaviour, IAnalyticsItem 
	{

		#region Data Members

		[SerializeField]
		private AnalyticsEventTypeEnum m_eventType;

		[SerializeField]
		private string m_analyticsId;

		#endregion

		#region Properties

		public AnalyticsEventTypeEnum eventType 
		{
			get { return m_eventType; } 
			set { m_eventType = value; }
		}

		public string analyticsId 
		{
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
