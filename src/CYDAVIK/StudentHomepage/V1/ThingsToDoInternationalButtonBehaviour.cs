/*
 * Carousel button for international markets whose pages come from the payload's things-to-do
 * entries, each with its own background path, character path and navigation URL.
 */
using CYDAVIK.Core.V1.Utils;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ThingsToDoInternationalButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        public override bool isPayloadValid
        {
            // An empty m_thingsToDo array still counts as valid and yields zero carousel pages.
            get { return payload != null && payload.m_thingsToDo != null; }
        }

        public override string navigationId
        {
            // Navigates to the entry for the view's current carousel page, so the view must be a
            // StudentHomepageScrollableButtonView.
            get { return isPayloadValid ? payload.m_thingsToDo[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].m_navigationUrl : base.navigationId; }
        }

        public override void Init(MarketLocation location)
        {
            base.Init(location);
        }

        public override int carouselDotNumber
        {
            get
            {
                return isPayloadValid ? payload.m_thingsToDo.Length : base.carouselDotNumber;
            }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                return payload.m_thingsToDo[index].m_background_path;
            }

            return null;
        }

        public override string GetCharacterImageUrl(int index)
        {
            if (isPayloadValid)
            {
                return payload.m_thingsToDo[index].m_character_path;
            }

            return base.GetCharacterImageUrl(index);
        }
    }
}
