/*
 * Makes a classroom UI element that tells a quick tap from a long press. Pointer down records the
 * time and shows the pressed visuals. If the press lasts past the tap limit, Update marks it as a
 * rollover and plays the item's audio once. A short press released on the item is a tap: it
 * reports analytics, raises OnItemClick and hands navigation to the Gate. Navigation either loads
 * a scene or requests activity group info and fills a category popup when the reply arrives.
 */
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Log;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1;
using Core.Localization.LinguaFranca.Runtime;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.Classroom.V1 {
    public class ClassroomItem : 
        MonoBehaviour, 
        IAnalyticsItem,
        IPointerDownHandler, 
        IPointerUpHandler,
        IPointerExitHandler {

        /// <summary>
        /// Subscribers receive the analytics id, not the item id in m_id.
        /// </summary>
        public delegate void ItemClickDelegate(string _id);
        public event ItemClickDelegate OnItemClick;

        // constants
        private const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";
        /// <summary>
        /// A press held this many seconds or longer becomes a rollover instead of a tap.
        /// </summary>
        private const float MAX_TAP_DURATION = 0.5f;

        [SerializeField]
        private string m_id;

        public string id {
            get {
                return m_id;
            }
            set {
                m_id = value;
            }
        }

        // comma delimited string useful in android -- send out in a single callback
        [SerializeField]
        private string m_jsonParams;

        [SerializeField]
        private string m_navigationId;

        // Association to Activity Group used by launching popup
        [SerializeField]
        private string m_groupActivityName;

        [Tooltip("If the destination we are navigating to is in Unity (as opposed to on the native side")]
        [SerializeField] private LinkType m_linkType;

        [Tooltip("Audio paths are delivered via the classroomInfo payload. This ID us used to extract it from that dictionary")]
        [SerializeField] private string m_audioId;

        [SerializeField] private bool m_forceEnglishAudio = true;

        private Image m_outline;
        [SerializeField] private Text m_text;
        [SerializeField] private Text m_pressedText;
        [SerializeField] private GameObject m_unpressedGroup;
        [SerializeField] private GameObject m_pressedGroup;
        /// <summary>
        /// When set, Awake deactivates the object unless QualityManager reports a tablet.
        /// </summary>
        [SerializeField] private bool m_tabletOnly;

        private float m_pressBegin;
        /// <summary>
        /// True from pointer down until the matching up or exit. m_pressBegin holds the start time,
        /// and m_rollOverState marks that this press passed the tap limit and already played its
        /// audio.
        /// </summary>
        private bool m_pressed;
        private bool m_rollOverState;

        /// <summary>
        /// Built on the first activity-group tap and reused after that; OnGroupInfoRequestComplete
        /// fills it from the reply.
        /// </summary>
        private CategoryPopUp m_activityGroupPopup;
        private ClassroomControl m_classroomControl;

        [SerializeField] private string m_analyticsId;
        [SerializeField] private AnalyticsEventTypeEnum m_eventType = AnalyticsEventTypeEnum.CLICK;

        private void RaiseEvent_OnItemClick() {
            if (OnItemClick != null) {
                OnItemClick(analyticsId);
            }
        }

        public AnalyticsEventTypeEnum eventType {
            get {
                return m_eventType;
            }
        }

        public string analyticsId {
            get {
                return m_analyticsId;
            }
            set {
                m_analyticsId = value;
            }
        }

        public void TrackAnalyticsEvent() {
            AnalyticsReporter.TrackItem(this);
        }

        #region Monobehaviour
        /// <summary>
        /// Tablet-only items on other devices are deactivated before any listener is attached, and
        /// the press flags start cleared.
        /// </summary>
        void Awake() {
            if (m_tabletOnly && QualityManager.GetDeviceType() != HandheldType.TABLET) {
                gameObject.SetActive(false);
                return;
            }

            Button button = GetComponent<Button>();
            if(button != null) {
                button.onClick.AddListener(OnClick);
            }

            if (m_outline != null) {
                m_outline.GetComponent<Renderer>().enabled = false;
            }

            m_pressed = false;
            m_rollOverState = false;
        }

        public void OnClick () {
            
        }
        /// <summary>
        /// Leaving the item cancels the press, so a release after leaving never counts as a tap.
        /// </summary>
        public void OnPointerExit (PointerEventData eventData) {
            SetPressedVisuals(false);

            m_pressed = false;
        }

        public void OnPointerDown (PointerEventData eventData) {
            SetPressedVisuals(true);
            m_pressBegin = Time.timeSinceLevelLoad;
            m_pressed = true;
            // Clears a rollover left from an earlier press so Update times this one from zero.
            m_rollOverState = false;
        }

        public void OnPointerUp (PointerEventData eventData) {
            SetPressedVisuals(false);

            // Only a press that started here and was not cancelled by an exit reaches the tap
            // path.
            if (m_pressed) {
                m_pressed = false;

                // If we aren't in a rollover state, that means this was a tap
                if (!m_rollOverState) {
                    // A 0.3 s press arrives here. A 0.6 s press was already flagged as a rollover
                    // in Update, so it skips analytics, the click event and navigation.
                    Debug.Log("On Process");
                    TrackAnalyticsEvent();
                    RaiseEvent_OnItemClick();
                    ProcessNavigation();
                }
            }
        }

        public void Update () {
            // check to see if this press qualifies as a rollover
            if (m_pressed && !m_rollOverState && Time.timeSinceLevelLoad - m_pressBegin >= MAX_TAP_DURATION) {
                // The flag is set once per press, so audio plays once: pressed at 10.0 s, the
                // first frame at or after 10.5 s plays it and later frames skip it.
                m_rollOverState = true;
                PlayAudio();
            }
        }
        #endregion

        /// <summary>
        /// Does nothing without a navigation id. Otherwise it finds or creates the Gate, and each
        /// handled link type stores this item's id and JSON params as pending values on it.
        /// </summary>
        private void ProcessNavigation () {
            if (!string.IsNullOrEmpty(m_navigationId)) {
                CYDAVIK.Core.V1.Gate.Gate gate = CYDAVIK.Core.V1.Gate.Gate.Find();

                // need to be sure that the Gate exists...
                if(gate == null) {
                    gate = CYDAVIK.Core.V1.Gate.Gate.Create();
                }

                // NATIVE and UNITY are handled alike: the navigation id goes to the Synapse
                // transmitter as a scene load. Subject-page ids also set the navigation pending
                // values, and basics landing ids pass the params as the basics subpage name.
                switch (m_linkType) {
                    case LinkType.NATIVE:
                    case LinkType.UNITY:
                        if(m_navigationId == "SubjectPageMain" || m_navigationId == "html5/abc/subject_pages" || m_navigationId == "/html5/abc/subject_pages") {
                            gate.navigationPendingId = id;
                            gate.navigationPendingJsonParams = m_jsonParams;
                        } else if(m_navigationId == "BasicsLandingMain" || m_navigationId == "/html5/abc/basics_homepage") {
                            gate.basicsSubpageName = m_jsonParams;
                        }

                        gate.pendingId = id;
                        gate.pendingJsonParams = m_jsonParams;

                        Core.Synapse.V1.Transmitter.instance.ReceiveCommand(new LoadSceneSC(m_navigationId));
					    break;
                    // Activity groups set a continueTo cookie, make sure a Client exists, create
                    // the popup under the classroom once and request group info. The reply arrives
                    // in OnGroupInfoRequestComplete.
                    case LinkType.ACTIVITY_GROUP:
                        string continueTo = "/html5/abc/classroom";
                        
                        if (gate != null) {
                            gate.SetCookie ("continueTo", continueTo);
                        }
                        
                        if (Client.instance == null) {
                            Client.Create();
                        }

                        if(!m_activityGroupPopup) {
                            m_activityGroupPopup = CategoryPopUp.Create(ClassroomControl.ClassroomInstance.transform);

                            // International classrooms get a translated header, applied only when
                            // the popup is first created.
                            if (ClassroomControl.Find().ClassroomLocation == MarketLocation.INTERNATIONAL) {
                                m_activityGroupPopup.TranslateHeader("classroom");
                            }
                        }

                        // Only the exact SubjectPageMain id sets navigation pending values here,
                        // unlike the longer id list used for NATIVE and UNITY.
                        if (m_navigationId == "SubjectPageMain") {
                            gate.navigationPendingId = id;
                            gate.navigationPendingJsonParams = m_jsonParams;
                        }

                        gate.pendingId = id;
                        gate.pendingJsonParams = m_jsonParams;
                             
                        Client.instance.ApiRequest(GET_ACTIVITYGROUP_INFO, OnGroupInfoRequestComplete);                    
                        break;

                    default:
                        Debug.LogError("Link type is wrong!");
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the pressed group and hides the unpressed one, or the reverse. Null groups are
        /// skipped, so either group may be left out.
        /// </summary>
        private void SetPressedVisuals (bool pressed) {
            if(m_outline != null) {
                m_outline.GetComponent<Renderer>().enabled = pressed; 
            }

            if(m_pressedGroup != null) {
                m_pressedGroup.SetActive(pressed);
            }

            if(m_unpressedGroup != null) {
                m_unpressedGroup.SetActive(!pressed);
            }
        }

        /// <summary>
        /// Finds ClassroomControl lazily. If none exists yet, it warns and skips this press, and
        /// the next rollover tries the lookup again.
        /// </summary>
        private void PlayAudio () {
            if (m_classroomControl == null) {
                m_classroomControl = ClassroomControl.Find();

                if (m_classroomControl == null) {
                    Debug.LogWarning(string.Format("Attempting to play audio key {0} before ClassroomControl is created. Play aborted.", m_audioId));

                    return;
                }
            }

            m_classroomControl.PlaySound(m_audioId, SoundType.ROLLOVER, m_forceEnglishAudio);
        }

        /// <summary>
        /// Unescapes the URL-encoded payload and deserializes it as a gate package. It then starts
        /// the popup's Initialize coroutine with the payload and this item's group name; a null
        /// result is logged and ignored.
        /// </summary>
        public void OnGroupInfoRequestComplete (string jsonPayload) {
            Debug.Log("OnGroupInfoRequestComplete ==> " + jsonPayload);
            var packageData = JsonConvert.DeserializeObject<GatePackage<ClassroomApiResponse<ActivityGroupInfoPayload>, ActivityGroupInfoPayload>>(WWW.UnEscapeURL (jsonPayload));
            ClassroomApiResponse<ActivityGroupInfoPayload> response = null;

            if (packageData != null) {
                response = packageData.m_response;
            }
            else {
                Debug.Log("OnGroupInfoRequestComplete ==> DeserializeObject failed");
                return;
            }

            StartCoroutine (m_activityGroupPopup.Initialize(response.m_payload, m_groupActivityName));
        }

        private void OnAudioReady (string id) {
            AudioPlayerController.Instance ().PlayAudio (id);
        }
    }
}
