/*
 * Lazily created singleton component that forwards analytics to a Gate object. The first read of
 * instance runs Create, which reuses a reporter already in the scene or builds a persistent
 * container with a new one. Awake then finds or creates the Gate. The static TrackItem is the
 * usual entry point: it picks one of the three Track methods from the item's event type, and each
 * of those passes straight through to the Gate.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Gate;
using UnityEngine;

namespace CYDAVIK.Core.V1.Analytics
{
    public class AnalyticsReporter : MonoBehaviour
    {
        /// <summary>
        /// Event-type names keyed by enum value; VIEW has no entry here.
        /// </summary>
        public readonly static Dictionary<AnalyticsEventTypeEnum, string> ANALYTICS_EVENT_STRINGS = new Dictionary<AnalyticsEventTypeEnum, string>()
        {
            {
                AnalyticsEventTypeEnum.CLICK,
                "@linkClick"
            },
            {
                AnalyticsEventTypeEnum.USER_NAME_AUDIO_READY,
                "@userNameAudioReady"
            },
            {
                AnalyticsEventTypeEnum.USER_NAME_AUDIO_START,
                "@userNameAudioStart"
            },
            {
                AnalyticsEventTypeEnum.USER_NAME_AUDIO_DID_NOT_START,
                "@userNameAudioDidNotStart"
            },
            {
                AnalyticsEventTypeEnum.KEYBOARD_INTERACTION,
                "@keyboardInteraction"
            }
        };

        private const string CONTAINER_NAME = "AnalyticsReporter";
        private static AnalyticsReporter m_instance;
        /// <summary>
        /// Reading this before any reporter exists calls Create, which also stores the result in
        /// m_instance, so later reads return the same object.
        /// </summary>
        public static AnalyticsReporter instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = Create();
                }
                return m_instance;
            }
        }

        private CYDAVIK.Core.V1.Gate.Gate m_gate;

        /// <summary>
        /// The Track methods dereference m_gate, so they depend on Awake having run; for a reporter
        /// added through Create, Awake runs during AddComponent, before Create returns.
        /// </summary>
        private void Awake()
        {
            m_gate = CYDAVIK.Core.V1.Gate.Gate.Find();
            if (m_gate == null)
            {
                m_gate = CYDAVIK.Core.V1.Gate.Gate.Create();
            }
        }

        /// <summary>
        /// An existing reporter found in the scene is returned as is; only a newly built
        /// "AnalyticsReporter" container is marked DontDestroyOnLoad.
        /// </summary>
        public static AnalyticsReporter Create()
        {
            m_instance = FindObjectOfType<AnalyticsReporter>();
            if (m_instance == null)
            {
                GameObject container = new GameObject(CONTAINER_NAME);
                m_instance = container.AddComponent<AnalyticsReporter>();
                DontDestroyOnLoad(container);
            }
            return m_instance;
        }

        public void TrackView(string pageName)
        {
            m_gate.TrackPageView(pageName);
        }

        public void TrackLinkClick(string actionName, string contextKey, string contextValue)
        {
            m_gate.TrackPageAction(actionName, contextKey, contextValue);
        }

        public void TrackEvent(string parameters)
        {
            m_gate.TrackEvent(parameters);
        }


        public static void TrackItem(IAnalyticsItem item)
        {
            Debug.Log(string.Format("Analytics::TrackItem: type={0}; id={1}\n{2}",
                                    item.eventType, item.analyticsId, item.GetType()));
            switch (item.eventType)
            {
                case AnalyticsEventTypeEnum.VIEW:
                    instance.TrackView(item.analyticsId);
                    break;
                case AnalyticsEventTypeEnum.CLICK:
                    instance.TrackLinkClick("@linkClick","linkName", item.analyticsId);
                    break;
                default:
                    instance.TrackEvent(item.analyticsId);
                    break;
            }
        }
    }
}
