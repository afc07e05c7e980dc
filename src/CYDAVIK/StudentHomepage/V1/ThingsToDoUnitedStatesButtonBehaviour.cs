/*
 * Carousel button for the United States whose pages come from the payload's things-to-do entries.
 * An entry with the "subject_pages" display method and a navigation URL of the form "id,params"
 * loads the subject pages scene with those values placed on the gate. Every other press uses the
 * shared navigation.
 */
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine.SceneManagement;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ThingsToDoUnitedStatesButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
		private const string SP_DISPLAY_METHOD = "subject_pages";
        private const string SP_NAVIGATE_SCENE = "html5/abc/subject_pages";

        public override bool isPayloadValid
        {
            get { return payload != null && payload.m_thingsToDo != null; }
        }

        public override string navigationId
        {
            get { return isPayloadValid ? payload.m_thingsToDo[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].m_navigationUrl : base.navigationId; }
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
                // Only a background path is read per entry, and characters use the base default of
                // no URL.
                return payload.m_thingsToDo[index].m_imagePath;
            }

            return null;
        }

		protected override void ProcessNavigation()
		{
            StudentHomepageScrollableButtonView view = this.view as StudentHomepageScrollableButtonView;
			// -1 marks a view that is not a scrollable carousel view, and it fails the range check
			// below.
			int index = view != null ? view.carouselCurrentPage : -1;

			string id;
			string jsonParams;
			// The range checks come before navigationId, whose getter indexes by the same page.
			if (isPayloadValid && index > -1 && index < payload.m_thingsToDo.Length && !string.IsNullOrEmpty(navigationId) && payload.m_thingsToDo[index].m_displayMethod == SP_DISPLAY_METHOD && SplitUrl(payload.m_thingsToDo[index].m_navigationUrl, out id, out jsonParams))
			{
				Gate gate = GetGate();
                // Both the pending fields and the navigation-pending fields get the same values
                // before the scene load command is sent.
                gate.pendingId = gate.navigationPendingId = id;
                gate.pendingJsonParams = gate.navigationPendingJsonParams = jsonParams;
				Transmitter.instance.ReceiveCommand(new LoadSceneSC(SP_NAVIGATE_SCENE));
			}
			else
			{
				base.ProcessNavigation();
			}
		}

		private bool SplitUrl(string url, out string id, out string jsonParams)
		{
			// Splits at the first comma only, e.g. "123,{'a':1,'b':2}" gives "123" and
			// "{'a':1,'b':2}". With no comma there is one part, so both outputs become empty and
			// false is returned.
			string[] navResults = url.Split(new char[] { ',' }, 2);
			if (navResults != null && navResults.Length == 2)
			{
				id = navResults[0];
				jsonParams = navResults[1];
				return true;
			}

			id = jsonParams = string.Empty;
			return false;
		}
    }
}
