/*
 * Homepage button whose target comes from the first featured activity in the payload. With at
 * least one featured activity, it shows that activity's icon as its background and the prize
 * points as a '+N' label. It then navigates through the shared button logic using the activity's
 * URL and ID. Without one, a press opens an activity-group popup under the parent StudentHomepage,
 * filled from the bundled TestPayload text resource.
 */
using System.Collections.Generic;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.WebServices;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.StudentHomepage.V1
{
    public class FeaturedActivitiesButtonBehaviour : StudentHomepageButtonBehaviour
    {
        /// <summary>
        /// Valid only with a payload holding at least one featured activity. Every override here
        /// falls back to its base value otherwise.
        /// </summary>
        public override bool isPayloadValid
        {
            get { return payload != null && payload.m_featuredInfo.m_featuredActivities != null && payload.m_featuredInfo.m_featuredActivities.Count > 0; }
        }

        public override string ticketText
        {
            // With 5 prize points this yields '+' + "5" = "+5". Zero or negative points, or an
            // invalid payload, give the base text.
            get {return isPayloadValid && payload.m_featuredInfo.m_prizePoints > 0 ? '+' + payload.m_featuredInfo.m_prizePoints.ToString() : base.ticketText; }
        }

        public override string navPendingId
        {
            get {
                if (isPayloadValid)
                {
                    // The Values are copied into a list so the first one can be taken by index.
                    // jsonParams, navigationId and Init all use this same first entry.
                    List<StudentHomepageFeaturedActivityInfo> list = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values);
                    StudentHomepageFeaturedActivityInfo info = list[0];
                    return info.m_id.ToString();
                }

                return base.navPendingId;

            }

        }

        public override string jsonParams
        {
            get
            {
                if (isPayloadValid)
                {
                    List<StudentHomepageFeaturedActivityInfo> list = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values);
                    StudentHomepageFeaturedActivityInfo info = list[0];
                    // Wraps the ID in a one-element JSON array, e.g. ID 42 gives "[42]".
                    return "[" + info.m_id + "]";
                }

                return base.jsonParams;

            }

        }

        public override string groupActivityName
        {
            get { return "Featured Activities"; }
        }

        public override string navigationId
        {
            get {
                if (isPayloadValid)
                {
                    List<StudentHomepageFeaturedActivityInfo> list = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values);
                    StudentHomepageFeaturedActivityInfo info = list[0];
                    return info.m_navigationUrl;
                }

                return base.navigationId;

            }

        }

        public override void Init(MarketLocation location)
        {
            base.Init(location);

            if (isPayloadValid)
            {
                List<StudentHomepageFeaturedActivityInfo> list = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values);
                StudentHomepageFeaturedActivityInfo info = list[0];
                // The first activity's icon is downloaded into the background image in a
                // coroutine, so it appears after Init has returned.
                StartCoroutine(DownloadBackgroundImage(info.m_iconUrl, m_backgroundImage));
            }

            // Set after base.Init, so this is the link type left in place once initialization
            // finishes.
            m_propetries.m_linkType = LinkType.ACTIVITY_GROUP;

        }

        protected override void ProcessNavigation()
        {
            Debug.Log("ProcessNavigation ==> ");

            if (isPayloadValid)
            {
                base.ProcessNavigation();
            }
            else
            {
                // The popup is created only once, so later presses while it exists do nothing
                // here.
                if (!m_activityGroupPopup)
                {
                    StudentHomepage homepage = GetComponentInParent<StudentHomepage>();
                    m_activityGroupPopup = CategoryPopUp.Create(homepage.transform);

                    // The text of the bundled TestPayload resource is handed straight to
                    // OnGroupInfoRequestComplete for parsing.
                    TextAsset payload = Resources.Load("TestPayload", typeof(TextAsset)) as TextAsset;
                    OnGroupInfoRequestComplete(payload.ToString());
                }
            }
            Debug.Log("<== ProcessNavigation");
        }



        /// <summary>
        /// Parses group info JSON and starts initializing the popup created in ProcessNavigation,
        /// so m_activityGroupPopup must already be set.
        /// </summary>
        private void OnGroupInfoRequestComplete(string jsonPayload)
        {
            Debug.Log("OnGroupInfoRequestComplete ==> " + jsonPayload);
            ClassroomApiResponse<ActivityGroupInfoPayload> m_pendingActivityGroupInfo;

            GatePackage<ClassroomApiResponse<ActivityGroupInfoPayload>, ActivityGroupInfoPayload> classroomApiResponseGatePackage
                = JsonConvert.DeserializeObject<GatePackage<ClassroomApiResponse<ActivityGroupInfoPayload>, ActivityGroupInfoPayload>>(WWW.UnEscapeURL(jsonPayload));

            if (classroomApiResponseGatePackage != null)
            {
                m_pendingActivityGroupInfo = classroomApiResponseGatePackage.m_response;
            }
            else
            {
                // On a null result the popup stays created but is never initialized.
                Debug.Log("OnGroupInfoRequestComplete ==> DeserializeObject failed");
                return;
            }

      
            // The fixed string "headerText" is passed as the popup's second Initialize argument.
            string looksLikeUseless_params = "headerText";
            StartCoroutine(m_activityGroupPopup.Initialize(m_pendingActivityGroupInfo.m_payload, looksLikeUseless_params));
        }
    }
}
