/*
 * Carousel button for news items. The payload lists news IDs in page order plus a records
 * dictionary keyed by each ID's string form. The current carousel page selects an ID, and its
 * record supplies the link, activity ID, title and background image. A missing record or an
 * invalid payload falls back to the base values. Activity-group links, detected by the inherited
 * link-type check, also get the record's activity ID as JSON parameters and its title as the group
 * name.
 */
using UnityEngine;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.WebServices;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Gate;
using UnityEngine.UI;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.WebServices.ClassroomGroup;
using CYDAVIK.Core.V1.Audio;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.StudentHomepage.V1
{
    public class WhatsNewButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        public override string navigationId
        {
            get
            {
                if (isPayloadValid)
                {
                    // The page's news ID is turned into a string to look up its record, e.g. ID
                    // 305 becomes key "305".
                    string newsIndex = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();
                    StudentHomepageNewsInfo newsInfo = new StudentHomepageNewsInfo();
                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(newsIndex, out newsInfo))
                    {
                        return newsInfo.m_link;
                    }
                }

                return base.navigationId;
            }
        }

        public override string jsonParams
        {
            get 
            {
                // linkType is derived from navigationId, so this applies only when the resolved
                // link is an activity-group link.
                if (linkType == LinkType.ACTIVITY_GROUP)
                {
                    string newsIndex = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();
                    StudentHomepageNewsInfo newsInfo = new StudentHomepageNewsInfo();
                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(newsIndex, out newsInfo))
                    {
                        // Wraps the activity ID in a one-element JSON array, e.g. 17 gives "[17]".
                        return string.Format("[{0}]", newsInfo.m_activityId);
                    }
                }

                return base.jsonParams;
            }

        }

        public override string groupActivityName
        {
            get
            {
                if (linkType == LinkType.ACTIVITY_GROUP)
                {
                    string newsIndex = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();
                    StudentHomepageNewsInfo newsInfo = new StudentHomepageNewsInfo();
                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(newsIndex, out newsInfo))
                    {
                        return newsInfo.m_title;
                    }
                }

                return base.groupActivityName;
            }

        }

        public override bool isPayloadValid
        {
            // m_whatsNewInfo, m_newsIds and the records dictionary are all checked before use.
            get { return payload != null && payload.m_whatsNewInfo != null && payload.m_whatsNewInfo.m_newsIds != null && payload.m_whatsNewInfo.m_newsIds.Length > 0 && payload.m_whatsNewInfo.m_newsInfoRecords != null; }
        }

        public override int carouselDotNumber
        {
            get
            {
                // The carousel has one page per news ID.
                return isPayloadValid ? payload.m_whatsNewInfo.m_newsIds.Length : base.carouselDotNumber;
            }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                // Indexed by the page number passed in rather than the current page, so Init2 can
                // fetch every page's image.
                string newsIndex = payload.m_whatsNewInfo.m_newsIds[index].ToString();
                StudentHomepageNewsInfo newsInfo = new StudentHomepageNewsInfo();
                if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(newsIndex, out newsInfo))
                {
                    return newsInfo.m_htmlImage;
                }
            }

            return null;
        }
    }
}
