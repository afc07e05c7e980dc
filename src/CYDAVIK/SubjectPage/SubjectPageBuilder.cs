/*
 * Builds and runs a subject page screen. When the controller reports a loaded payload, it spawns
 * pooled category, subcategory and activity buttons from the navigation node that matches the page
 * key, and adds extra free draw and keyboard entries for certain keys. Clicks on those buttons
 * come back here. The builder then swaps the activity grid, opens keyboards or popups, starts
 * scene loads through the transmitter, and reports analytics events built from the current key,
 * label and grade. Selections and scroll position are saved through the session manager on pause
 * and before leaving a page, and are restored when the controller raises its update-activities
 * event. Separately, Start requests keyboard bundle paths, and an Update pass hides activity
 * buttons that lie outside an enlarged copy of the scroll view's bounds.
 */
using UnityEngine;
using CYDAVIK.Classroom.V1;
using UnityEngine.UI;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.ObjectPooling;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.WebServices;
using System;
using CYDAVIK.Core.V1.Gate;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Core.V1.WebServices.Types;
using CYDAVIK.SubjectPage.ActivityGroup;
using Core.Transition.V1;
using System.Linq;
using CYDAVIK.Core.V1.Settings;
using Newtonsoft.Json;

namespace CYDAVIK.SubjectPage {

    /// <summary>
    /// Implements the analytics item by exposing eventType and analyticsId. Each call site sets
    /// both through a GenerateAnalyticID overload just before TrackAnalyticsEvent hands this object
    /// to the reporter.
    /// </summary>
    public class SubjectPageBuilder : MonoBehaviour, IAnalyticsItem {

        #region Classes

        /// <summary>
        /// Dash-separated page key split into named parts. Only TransformHeaderIconKey uses it, to
        /// rewrite header icon keys before a sprite lookup.
        /// </summary>
        private class ApiKey {

            public string Language;
            public string Grade;
            public string SubjectPage;
            public string Category;
            public string Subcategory;

            /// <summary>
            /// Returns a structured ApiKey from a raw api key string
            /// </summary>
            /// <param name="key">raw api key string</param>
            public static ApiKey FromString(string key) {

                // Stays null for a null key, so the caller receives null rather than an empty key
                // object.
                ApiKey api_key = null;

                if (key != null) {

                    api_key = new ApiKey();
                    string[] split_keys = key.Split('-');

                    // A key with three or more parts fills the first three fields. For example,
                    // 'en-tk-ar-kind' gives Language 'en', Grade 'tk' and SubjectPage 'ar'. With
                    // two or fewer parts, every field of the returned object is null, and ToString
                    // then yields an empty string.
                    if (split_keys.Length > 2) {

                        api_key.Language = split_keys[0];
                        api_key.Grade = split_keys[1];
                        api_key.SubjectPage = split_keys[2];

                    }
                    else if (split_keys.Length > 3) {

                        api_key.Category = split_keys[3];

                    }
                    else if (split_keys.Length > 4) {

                        api_key.Category = split_keys[4];

                    }

                }

                return api_key;

            }

            /// <summary>
            /// Converts this structured api key back into a raw api key
            /// </summary>
            public override string ToString() {

                // Null or empty fields are dropped rather than kept as empty segments. A key whose
                // Category and Subcategory were never filled rebuilds with only three parts, e.g.
                // Language 'en', Grade 'tk', SubjectPage 'ac' becomes 'en-tk-ac'.
                List<string> keys = new List<string>();

                if (string.IsNullOrEmpty(Language) == false) {
                    keys.Add(Language);
                }

                if (string.IsNullOrEmpty(Grade) == false) {
                    keys.Add(Grade);
                }

                if (string.IsNullOrEmpty(SubjectPage) == false) {
                    keys.Add(SubjectPage);
                }

                if (string.IsNullOrEmpty(Category) == false) {
                    keys.Add(Category);
                }

                if (string.IsNullOrEmpty(Subcategory) == false) {
                    keys.Add(Subcategory);
                }

                return string.Join("-", keys.ToArray());
            }

        }
        #endregion

        #region Static
        /// <summary>
        /// Initial pool sizes passed to CreatePool in Awake: four category buttons, four
        /// subcategory buttons and twelve activity buttons. Spawn, GetSpawned and RecycleAll later
        /// work against these same pools.
        /// </summary>
        private const int InitialSubjectCategoryPoolSize = 4;
        private const int InitialSubjectSubcategoryPoolSize = 4;
        private const int InitialSubjectActivityPoolSize = 12;

        /// <summary>
        /// Matches one whitespace character. Regex.Replace with this pattern turns each tab,
        /// newline or space into a single space but does not collapse runs, so two spaces in a row
        /// stay two spaces.
        /// </summary>
        private const string RemoveWhiteSpaceRegex = "[\\s]";
		/// <summary>
		/// Endpoint used by OnActivityPressed to fetch the contents of an aggregate activity popup.
		/// The activity id travels through the gate's pending parameters.
		/// </summary>
		private const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";
		/// <summary>
		/// Threshold on the position of the last dash in ToggleTranslation. A key whose last dash
		/// sits past index 6 loses its final segment before the header text sprite lookup.
		/// </summary>
		private const int LAST_INDEX = 6;

        /// <summary>
        /// Endpoint that Start calls to resolve download paths for the keyboard bundles. The
        /// response goes to OnBundlePathRequestComplete.
        /// </summary>
        private readonly string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";

		#endregion

		#region Member variables
		/// <summary>
		/// Keyboard object created by CreateKeyboard. While it is non-null, OnKeyboardClicked
		/// ignores further clicks. OnCategoryClicked deletes it and sets it back to null.
		/// </summary>
		private GameObject m_keyboard;
        /// <summary>
        /// Set by OnKeyboardClicked and cleared by OnCategoryClicked. If the keyboard object only
        /// becomes available after the user has picked another category, CreateKeyboard sees the
        /// cleared flag and builds nothing.
        /// </summary>
        private bool m_waitingKeyboardToLoad;
        /// <summary>
        /// Category currently shown. HideAllNonCurrentCategory compares every selected category
        /// against it and deselects the others.
        /// </summary>
        private SubjectPageCategory m_currentCategory;
        /// <summary>
        /// Current api key plus a fixed suffix, e.g. 'zhs-tk-mu_scroll_rect_pos_'.
        /// </summary>
        private string m_scrollRectPosKey { get { return m_CurrentApiKey + "_scroll_rect_pos_"; } }
        private float m_scrollRectHeight;
        /// <summary>
        /// World-space rectangle built from the scroll view's corners and then enlarged. Update
        /// tests each activity button's position against it to decide visibility.
        /// </summary>
        private Rect m_dectectionRect;
        private Client m_client;
        private Gate m_gate;
        /// <summary>
        /// Key of the page being shown, set in OnSubjectPageLoaded. It picks the header text
        /// sprite, the international analytics mapping and the base of the pending id used for
        /// grade navigation.
        /// </summary>
        private string m_CurrentApiKey;
        /// <summary>
        /// Navigation node label with whitespace normalized. The US analytics ids and the grade
        /// overload use it as the page area.
        /// </summary>
        private string m_subjectPageLabel;
        private SessionManager m_sessionManager;
        /// <summary>
        /// Session state loaded when the page builds. ShowActivities restores the saved scroll
        /// position from it. Any category or subcategory click sets it to null, so later grid
        /// rebuilds start at the top.
        /// </summary>
        private SessionData m_sessionData;

        [SerializeField] private SubjectPageController m_subjectPageController;
        [SerializeField] private SubjectPageCategory m_subjectCategoryPrefab;
        [SerializeField] private SubjectPageSubCategory m_subjectSubCategoryPrefab;
        [SerializeField] private ActivityButton m_activityButtonPrefab;
        [SerializeField] private Button m_gradeSelectButtonPrefab;
        [SerializeField] private CategoryPopUp m_categoryPopupPrefab;
        [SerializeField] private Transform m_subjectCategoryParent;
        [SerializeField] private Transform m_subjectSubcategoryParent;
        [SerializeField] private Transform m_subjectSubcategoryContainer;
        [SerializeField] private Transform m_activityParent;
        /// <summary>
        /// Canvas group on the activity parent. ShowActivities drops its alpha to zero while
        /// replacing buttons and tweens it back to one over 0.66 seconds.
        /// </summary>
        private CanvasGroup m_activityParantCanvasGroup;
        /// <summary>
        /// Grid layout on the activity parent. Awake sets its column count by device type, and the
        /// speak english page forces it to three.
        /// </summary>
        private GridLayoutGroup m_grid;
		private ClassroomControl m_classroomControl;


        [SerializeField] private Image m_subjectTextImage;
        [SerializeField][TranslationKeyIsValueInInspector]
        private Text m_subjectText;
        [SerializeField] private Image m_subjectImage;
        [SerializeField] private Image m_TopMenuImage;
        [SerializeField] private Image m_TextSpeakEnglishImage;
        [SerializeField] private ScrollRect m_activitiesScrollRect;
        [SerializeField] private GridElementsFitter m_gridFitter;
        [SerializeField] private Button m_gradeSelectButton;
        [SerializeField] private GradeSelectorMenu m_gradeSelector;
        /// <summary>
        /// Grade icons indexed by OnSubjectPageLoaded: 0 Preschool, 1 Pre-k, 2 Kindergarten, 3 1st
        /// Grade. At least four sprites must be assigned.
        /// </summary>
        [SerializeField] private Sprite[] m_gradeIconSprites;
        [SerializeField] private Image m_caret;
        [SerializeField] private Sprite m_whiteArrow;
        [SerializeField] private Sprite m_blackArrow;
        [SerializeField] private ActivityButton.ActivityIconTransformInfo[] m_activityIconInfos;

        // if we are anywhere in a pram-l-fi hierarchy we will preload the 
        // keyboard at the end of the page build. 
        private bool m_shouldPreloadKeyboard = false;

        // market based variable to differentiate between international users 
        // and US users
        private MarketLocation m_SubjectPagesLocation;

        // language to handle which assets to present depending on the language
        private Language m_language;

        /// <summary>
        /// Gets the analytics item event type
        /// </summary>
        public AnalyticsEventTypeEnum eventType { get; private set; }

        /// <summary>
        /// Gets the analytics item id
        /// </summary>
        public string analyticsId { get; private set; }

		/// <summary>
		/// Last usable bundle path response. It is reset to null at the start of each response and
		/// stays null when the package fails to parse or reports failure.
		/// </summary>
		private ApiResponse<MultiBundlePathPayload> m_multipleBundle;

        /// <summary>
        /// Gets the multibundle path payload retrieved from the server request
        /// </summary>
        public ApiResponse<MultiBundlePathPayload> MultipleBundle {
            get { return m_multipleBundle; }
        }
		#endregion

		#region Public variables
		/// <summary>
		/// Set in Awake and set to null in OnDestroy. It therefore points at the most recently
		/// awakened builder until a builder is destroyed.
		/// </summary>
		public static SubjectPageBuilder Instance { get; private set; }

        /// <summary>
        /// Action for when a bundle request completes
        /// </summary>
        public Action<ApiResponse<MultiBundlePathPayload>> OnBundlePathRequestLoaded;
        #endregion

        #region Unity methods

        /// <summary>
        /// Lifecycle hook
        /// </summary>
        void Awake() {

            // Instance is assigned before any early return, so it is set even when the builder
            // destroys its parent further down.
            Instance = this;

            // ensure we have a client instance to use
            if(Client.instance == null) {
                // Reuses the shared client when one exists and creates it otherwise, so m_client
                // is available for the bundle request in Start.
                m_client = Client.Create();
            }
            else {
                m_client = Client.instance;
            }

            // ensure the gate exists and is referenced
            m_gate = Gate.Find();
            // Gate.Find may return nothing. Creating a gate guarantees m_gate for the later
            // pending parameters, cookies and scene navigation.
            if (m_gate == null) {
                m_gate = Gate.Create();
            }

            // ensure a controller exists and can be used
            if (m_subjectPageController == null) {

                // Falls back to a scene search when no controller is serialized. If none exists
                // anywhere, the parent object is destroyed and the rest of Awake is skipped,
                // including pool creation and event hookups.
                m_subjectPageController = GameObject.FindObjectOfType<SubjectPageController>();

                if (m_subjectPageController == null) {

                    Destroy(transform.parent.gameObject);
                    return;
                }
            }

            // check the provided category prefab
            if (m_subjectCategoryPrefab != null) {
                // Warms the category pool. Missing prefabs are only logged, so later Spawn calls
                // on them are guarded by null checks elsewhere.
                m_subjectCategoryPrefab.CreatePool(InitialSubjectCategoryPoolSize);
            }
            else {
                Debug.LogError("Subject Category Prefab reference not set! GameObject: " + name);
            }

            // check the provided subcategory prefab
            if (m_subjectSubCategoryPrefab != null) {
                m_subjectSubCategoryPrefab.CreatePool(InitialSubjectSubcategoryPoolSize);
            }
            else {
                Debug.LogError("Subject Subcategory prefab reference not set! GameObject: " + name);
            }

            // The activity prefab is always loaded from Resources by name, replacing any
            // serialized reference, before its pool is created.
            m_activityButtonPrefab = Resources.Load<ActivityButton>("SubjectPageActivityButton");

            // check the provided activity prefab
            if (m_activityButtonPrefab != null) {
                m_activityButtonPrefab.CreatePool(InitialSubjectActivityPoolSize);
            }
            else {
                Debug.LogError("Activity Button reference not set! GameObject: " + name);
            }

            if (m_subjectCategoryParent == null) {
                Debug.LogError("Subject category reference not set! GameObject: " + name);
            }

            if (m_subjectSubcategoryParent == null) {
                Debug.LogError("Subject sub category reference not set! GameObject: " + name);
            }

            // connect page events
            m_subjectPageController.UpdateActivities += OnUpdateActivities;
            // The controller drives the build. PageLoaded triggers construction of the page, and
            // UpdateActivities restores the selection afterwards. OnSubjectPageLoaded unsubscribes
            // itself on its first call, so the page is built only once per builder.
            m_subjectPageController.PageLoaded += OnSubjectPageLoaded;

            // check required references and connections
            if (m_activityParent != null) {
                // get reference to parent canvas group
                m_activityParantCanvasGroup = m_activityParent.GetComponent<CanvasGroup>();

                // set horizontal activity param for grid layout group
                m_grid = m_activityParent.gameObject.GetComponent<GridLayoutGroup>();
                if (m_grid != null) {

                    // check for quality manager
                    if (QualityManager.GetDeviceType() == HandheldType.PHONE) {
                        // Phones get three grid columns, tablets four, and any other device type
                        // five.
                        m_grid.constraintCount = 3;

                    }
                    else if (QualityManager.GetDeviceType() == HandheldType.TABLET) {
                        m_grid.constraintCount = 4;
                    }
                    else {
                        m_grid.constraintCount = 5;
                    }

                }
                else {
                    Debug.LogError("no grid was found");
                }
            }
            else {
                Debug.LogError("Activity parent reference not set! GameObject: " + name);
            }

            // header image
            if (m_subjectImage == null) {
                Debug.LogError("Header image reference not set! GameObject: " + name);
            }

            if (m_subjectTextImage == null) {
                Debug.LogError("Header text reference not set! GameObject: " + name);
            }

            if (m_caret != null) {
                // The caret starts fully transparent and only turns white once OnUpdateActivities
                // selects a category.
                m_caret.color = Color.clear;
            }
            else {
                Debug.LogError("Caret image reference not set! GameObject: " + name);
            }

            // Setting the ScrollRect Bounds using the width of the image
            if (m_activitiesScrollRect != null) {

                // need to set the bounds based on the top y, second y, and the x, and factder it with the edge of the scrollrect 

                RectTransform rt = m_activitiesScrollRect.transform as RectTransform;
                Vector3[] scrollRectPoints = new Vector3[4];
                rt.GetWorldCorners(scrollRectPoints);

                m_dectectionRect = new Rect();
                // Takes the minimum and maximum over all four corners, so the rectangle is correct
                // whatever order the corners come back in.
                m_dectectionRect.x = Mathf.Min(scrollRectPoints[0].x, scrollRectPoints[1].x, scrollRectPoints[2].x, scrollRectPoints[3].x);
                m_dectectionRect.y = Mathf.Min(scrollRectPoints[0].y, scrollRectPoints[1].y, scrollRectPoints[2].y, scrollRectPoints[3].y);
                m_dectectionRect.width = Mathf.Max(scrollRectPoints[0].x, scrollRectPoints[1].x, scrollRectPoints[2].x, scrollRectPoints[3].x) - Mathf.Min(scrollRectPoints[0].x, scrollRectPoints[1].x, scrollRectPoints[2].x, scrollRectPoints[3].x);
                m_dectectionRect.height = Mathf.Max(scrollRectPoints[0].y, scrollRectPoints[1].y, scrollRectPoints[2].y, scrollRectPoints[3].y) - Mathf.Min(scrollRectPoints[0].y, scrollRectPoints[1].y, scrollRectPoints[2].y, scrollRectPoints[3].y);

                // extend the bounds because we know that there's an extra spacer
                m_dectectionRect.height += m_dectectionRect.height * .33f;
                // Example: corners spanning 400 by 800 world units give a width of 400 plus a
                // quarter, 500, and a height of 800 plus 33 percent, 1064.
                m_dectectionRect.width += m_dectectionRect.width * (6.00f / 24);

                // the center should remain at the center
                m_dectectionRect.x -= m_dectectionRect.width * (6.00f / 24) / 2;
                // The left shift uses the already enlarged width: 500 times 0.25 over 2 moves x by
                // 62.5. Then y moves down by 1064 times 0.33 over 2, about 175.6, and up one unit.
                m_dectectionRect.y -= m_dectectionRect.height * .33f / 2;
                m_dectectionRect.y += 1;

            }
            else {
                Debug.LogError("Activities scroll rect reference not set! GameObject: " + name);
            }

            if (m_gradeSelectButton != null) {
                // Opening the grade selector also reports a click event, unless the current grade
                // is 1st Grade.
                m_gradeSelectButton.onClick.AddListener(OnGradeSelectOpen);
            }

            // Market and language are read once here, and the language is also handed to the
            // controller. ToggleTranslation later replaces m_language when the translation manager
            // reports a change.
            MarketAndLanguage.Initialize(out m_SubjectPagesLocation, out m_language);
            m_subjectPageController.m_language = m_language;

            if (m_gradeSelector == null) {

                Debug.LogError("Grade selector not assigned");

            } else {

                // Only en_US keeps the grade selector visible; every other language hides it.
                if ( m_language != Language.en_US)
                {
                    m_gradeSelector.gameObject.SetActive(false);
                }
            }

            m_sessionManager = FindObjectOfType<SessionManager>();
            if (m_sessionManager == null) {
                Debug.LogError("Session manager reference not found! GameObject: " + name);
            }

            // Subscribed here and removed in OnDestroy. The handler reads m_CurrentApiKey, which
            // is only set once a page has loaded.
            TranslationManager.instance.m_observerDelegates += ToggleTranslation;
        }

        /// <summary>
        /// Lifecycle method
        /// </summary>
        void Start() {

            // Get the clone of the bundle keys if any
            string[] keys = Keyboard.GetBundleKeys();
            // The keys are copied into a new array so the request is built from a snapshot. When
            // there are no keys, nothing is requested and m_multipleBundle stays null.
            string[] keyboard_bundle_keys = null;
            if (keys != null) {
                keyboard_bundle_keys = new string[keys.Length];
                keys.CopyTo(keyboard_bundle_keys, 0);
            }

            if(keyboard_bundle_keys != null) {

                // setup the bundle params for a request
                string pending_json_params = string.Empty;
                string string_platform = string.Empty;
                // The platform is fixed to android for every bundle entry.
                string_platform = "android";
                string[] bundle_path_ids = new string[keyboard_bundle_keys.Length];
                for (int i = 0; i < keyboard_bundle_keys.Length; ++i) {
                    string bundle_key = keyboard_bundle_keys[i];
                    // Each key K becomes one JSON object holding bundle_key K, the controller's
                    // bundle variant and the platform. The doubled braces in the format string
                    // emit literal braces.
                    bundle_path_ids[i] = string.Format("{{\"bundle_key\":\"{0}\",\"variant\":\"{1}\",\"platform\":\"{2}\"}}", bundle_key, SubjectPageController.BUNDLE_VARIANT_KEY, string_platform);
                }

                // The objects are comma-joined and wrapped in two levels of brackets, giving
                // [[{...},{...}]].
                pending_json_params = string.Format("[[{0}]]", string.Join(",", bundle_path_ids));
                
                
                // fire the request to the resolver to serve bundle paths for our bundles
                m_gate.pendingJsonParams = pending_json_params;
                // The parameters travel through the gate's pending field, set just above, not
                // through this call. The response arrives in OnBundlePathRequestComplete.
                m_client.ApiRequest(BUNDLE_PATH_ENDPOINT, OnBundlePathRequestComplete,	1);

            }

        }

        /// <summary>
        /// Lifecycle hook
        /// </summary>
        void OnDestroy() {

            Instance = null;
            // Removes the translation observer added in Awake, so the translation manager no
            // longer calls into this destroyed builder.
            TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
        }

        /// <summary>
        /// Called when a bundle path request completes. 
        /// Stores the result. If the request is for the keyboard and supports the preloading case. 
        /// </summary>
        /// <param name="jsonPayload">encoded json payload</param>
        private void OnBundlePathRequestComplete(string jsonPayload) {

            // Cleared first, so any early return leaves no stale bundle from an earlier response.
            m_multipleBundle = null;

            // The payload arrives URL-escaped. It is unescaped and then deserialized into the gate
            // package wrapper, whose m_response holds the bundle paths.
            GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload> package =
                        JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(WWW.UnEscapeURL(jsonPayload));

            if (package != null) {
                m_multipleBundle = package.m_response;
            }
            else {
                // error handling
                Debug.Log("Could not load subject pages bundle");
                return;
            }

            // A response flagged as unsuccessful, or one without a payload, is discarded and
            // listeners are not told.
            if(m_multipleBundle.m_success == false || m_multipleBundle.m_payload == null) {
                
                m_multipleBundle = null;
                Debug.LogError("OnBundlePathRequestComplete ==> DeserializeObject failed" + jsonPayload );
                return;
            }

            // Listeners fire only for a usable response.
            if (OnBundlePathRequestLoaded != null) {
                OnBundlePathRequestLoaded(m_multipleBundle);
            }

            // The flag is set while keyboard categories are built, so this preload runs only when
            // the page build has already finished. If the response came first, the end of
            // OnSubjectPageLoaded loads the stored bundle instead.
            if(m_shouldPreloadKeyboard)
                Keyboard.LoadBundle(m_multipleBundle);


		}
		/// <summary>
		/// a method that is called on language toggle.
		/// </summary>
		private void ToggleTranslation(Language language)
		{
			// Stores the new language and forwards it to the controller's audio before updating
			// the header text sprites.
			m_language = language;
            m_subjectPageController.LanguageToggleAudio(m_language);
            if (m_subjectTextImage != null) {
                    
                    // While the speak english header is showing, the plain text image is hidden
                    // and the speak english text sprite is swapped for Chinese or English.
                    if (m_TextSpeakEnglishImage!=null && m_TextSpeakEnglishImage.IsActive()) {
                        m_subjectTextImage.enabled = false;
                        if (m_language == Language.zh_CN) {
                            m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_cn"];
                        }
                    
                        else {
                            m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_en"];
                        }
                    
                    } else {
                        // Otherwise the header text comes from a sprite named after the page key,
                        // and the Text component is hidden.
                        m_subjectText.enabled = false;
                        m_subjectTextImage.enabled = true;
                        string lookupString = string.Empty;
                        //figure out if the language is appended in the key
                        int index = m_CurrentApiKey.LastIndexOf("-");
                        // Example: 'zhs-tk-ga' has its last dash at index 6, which is not past the
                        // threshold, so the whole key is used. 'en-tk-ar-kind' has it at index 8,
                        // so the lookup uses 'en-tk-ar'.
                        if (index > LAST_INDEX)
                            lookupString = m_CurrentApiKey.Remove(index);
                        else
                            lookupString = m_CurrentApiKey;
                            
                        // Example: 'en-tk-ar' in English becomes 'en-tk-ar_text_en', and then
                        // every 'tk' is replaced by 'fi', giving 'en-fi-ar_text_en'. In Chinese,
                        // 'zhs-tk-ga' gives 'zhs-fi-ga_text_cn'.
                        m_subjectTextImage.sprite = SpriteStorage.Instance[(lookupString + "_text_" + GetLocationString(lookupString)).Replace("tk", "fi")];
                        m_subjectTextImage.SetNativeSize();
                        
                    }
                }
                
	    }
        

        /// <summary>
        /// Method to set bounds for the enabling the activity buttons
        /// </summary>
        private void SetScrollRectBounds() {
                // need to set the bounds based on the top y, second y, and the x, and factder it with the edge of the scrollrect 

                RectTransform rt = m_activitiesScrollRect.transform as RectTransform;
                // Recomputes the detection rectangle from the scroll view's current world corners.
                // OnUpdateActivities calls it once the page is laid out; the corner and width math
                // matches Awake.
                Vector3[] scrollRectPoints = new Vector3[4];
                rt.GetWorldCorners(scrollRectPoints);

                m_dectectionRect = new Rect();
                m_dectectionRect.x = Mathf.Min(scrollRectPoints[0].x, scrollRectPoints[1].x, scrollRectPoints[2].x, scrollRectPoints[3].x);
                m_dectectionRect.y = Mathf.Min(scrollRectPoints[0].y, scrollRectPoints[1].y, scrollRectPoints[2].y, scrollRectPoints[3].y);
                m_dectectionRect.width = Mathf.Max(scrollRectPoints[0].x, scrollRectPoints[1].x, scrollRectPoints[2].x, scrollRectPoints[3].x) - Mathf.Min(scrollRectPoints[0].x, scrollRectPoints[1].x, scrollRectPoints[2].x, scrollRectPoints[3].x);
                m_dectectionRect.height = Mathf.Max(scrollRectPoints[0].y, scrollRectPoints[1].y, scrollRectPoints[2].y, scrollRectPoints[3].y) - Mathf.Min(scrollRectPoints[0].y, scrollRectPoints[1].y, scrollRectPoints[2].y, scrollRectPoints[3].y);

                // extend the bounds because we know that there's an extra spacer
                m_dectectionRect.height += m_dectectionRect.height * .33f;
                m_dectectionRect.width += m_dectectionRect.width * (6.00f / 24);

                // the center should remain at the center
                m_dectectionRect.x -= m_dectectionRect.width * (6.00f / 24) / 2;
                // Here the vertical shift uses a tenth of the enlarged height. For a height of
                // 1064, y moves down 53.2 and then up one unit.
                m_dectectionRect.y -= m_dectectionRect.height * (1.0f / 10) / 2;
                m_dectectionRect.y += 1;
        }

        /// <summary>
        /// Lifecycle hook
        /// </summary>
        void Update() {

            if (m_activityButtonPrefab != null) {

                // Every frame, each spawned activity button is shown only while its world position
                // lies inside the detection rectangle. Rect.Contains with a Vector3 compares x and
                // y only.
                List<ActivityButton> buttons = m_activityButtonPrefab.GetSpawned<ActivityButton>();

                if (buttons != null && buttons.Count > 0) {
                    for (int i = 0; i < buttons.Count; ++i) {

                        ActivityButton button = buttons[i];

                        if (button != null) {

                            // check each button against the bounds of the parent
                            Vector3 buttonPosition = button.transform.position;
                            button.SetVisible(m_dectectionRect.Contains(buttonPosition), true);
                        }
                    }
                }

            }

        }

		void OnApplicationPause(bool pause)
		{	
            // save session data

            if (pause) {
                // Saves only when the app pauses, not when it resumes.
                UpdateSession();
            }
		}

        /// <summary>
        /// Helper method to update session information
        /// </summary>
        private void UpdateSession() {

            // Needs the session manager, the scroll rect and both pools. If any of them is
            // missing, nothing is saved.
            if (m_sessionManager != null && m_activitiesScrollRect != null && m_subjectCategoryPrefab != null && m_subjectSubCategoryPrefab != null) {

                SubjectPageCategory currentCategory = null;
                SubjectPageSubCategory selectedSubcategory = null;

                // The first selected category and the first selected subcategory found in the
                // pools are the ones recorded.
                List<SubjectPageCategory> categories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
                List<SubjectPageSubCategory> subcats = m_subjectSubCategoryPrefab.GetSpawned<SubjectPageSubCategory>();

                if (categories != null && categories.Count > 0) {
                    for (int i = 0; i < categories.Count; ++i) {
                        if (categories[i] != null && categories[i].selected) {
                            currentCategory = categories[i];
                            break;
                        }
                    }
                }

                if (subcats != null && subcats.Count > 0) {
                    for (int i = 0; i < subcats.Count; ++i) {
                        if (subcats[i] != null && subcats[i].Selected) {
                            selectedSubcategory = subcats[i];
                            break;
                        }
                    }
                }

                // Nothing is written unless some category is selected. A missing subcategory is
                // saved as an empty key.
                if (currentCategory != null) {

                    string subcategoryKey = (selectedSubcategory != null) ? selectedSubcategory.APIKey : string.Empty;

                    SessionData sessionData = new SessionData();
                    sessionData.ActivityVerticalNormalizedPosition = m_activitiesScrollRect.verticalNormalizedPosition;
                    sessionData.SelectedCategory = currentCategory.APIKey;
                    sessionData.SelectedSubcategory = subcategoryKey;
                    // Records the scroll position (0 to 1), the selection keys and the current UTC
                    // ticks under the controller's gate key. LoadSessionData with the same key
                    // reads them back during the next page build.
                    sessionData.CurrentTime = DateTime.UtcNow.Ticks;

                    m_sessionManager.UpdateSessionData(sessionData, m_subjectPageController.gateKey);
                }

            }

        }

        /// <summary>
        /// Helper coroutine to show activities for a category
        /// </summary>
        /// <param name="category">selected category button</param>
        /// <param name="forceReload">forcefully re-load a category</param>
        private IEnumerator ShowActivities(SubjectPageCategory category, bool forceReload = false) {

            // Coroutine that finds the activity group payload whose page id matches the category,
            // rebuilds the grid from it and fades it in. A missing payload is logged. A payload
            // with no ids or no info leaves the current grid untouched.
            if (category != null && m_activityButtonPrefab != null) {

                // index in activity group containing all activity group ids
                int requestedCategoryIndex = ActivityManager.Instance.ActivityGroupPayloads.FindIndex((e) => { return e.m_pageId == category.PageID; });
                if (requestedCategoryIndex != -1) {

                    ActivityGroupInfoPayload activityGroupInfoPayload = ActivityManager.Instance.ActivityGroupPayloads[requestedCategoryIndex];

                    if (activityGroupInfoPayload.m_acitvityIds != null && activityGroupInfoPayload.m_acitvityIds.Length > 0 && activityGroupInfoPayload.m_activityInfo != null && activityGroupInfoPayload.m_activityInfo.Count > 0) {

                        // Recycle activity buttons 
                        RecycleActivities();
                        // The grid is hidden at alpha zero while buttons are replaced and laid
                        // out, and the tween below restores it.
                        m_activityParantCanvasGroup.alpha = 0;

                        // Loop through and create the buttons for activities..
                        for (int j = 0; j < activityGroupInfoPayload.m_acitvityIds.Length; j++) {
                            
                            int activityID = activityGroupInfoPayload.m_acitvityIds[j];
                            // The info map is keyed by the id as text, so id 42 is looked up as
                            // '42'. Ids missing from the map are logged and skipped, and a
                            // repeated id yields a repeated button.
                            if (activityGroupInfoPayload.m_activityInfo.ContainsKey(activityID.ToString())) {

                                ActivityGroupInfo groupInfo = activityGroupInfoPayload.m_activityInfo[activityID.ToString()];
                                if (groupInfo != null) {

                                    //Instantiate activity buttons...
                                    ActivityButton button = m_activityButtonPrefab.Spawn<ActivityButton>();
                                    if (button != null) {

                                        // Each spawned button gets the shared icon root, its info
                                        // and the icon transform settings, plus press and sound
                                        // handlers that route back to this builder.
                                        button.iconRootUrl = ActivityManager.Instance.IconURLPath;

                                        Transform buttonTransform = button.transform;
                                        button.Initialize(groupInfo, m_activityIconInfos);
                                        button.activityPressed += OnActivityPressed;
                                        button.activitySoundPlayed += OnActivitySoundPlayed;


                                        // Reparented under the grid with local position, scale and
                                        // rotation reset, so a pooled button's earlier placement
                                        // does not affect the layout.
                                        buttonTransform.SetParent(m_activityParent);
										buttonTransform.localPosition = Vector3.zero;
										buttonTransform.localScale = Vector3.one;
                                        buttonTransform.localRotation = Quaternion.identity;

										// The category also records the button it now shows.
										category.AddActivity(button);
									}

                                }
                                else {
                                    Debug.LogError("ActivityGroupInfo reference is invalid! ActivityID: " + activityID);

                                }

                            }
                            else {
                                Debug.LogError("ActivityGroupInfoPayload doesn't contain key: ActivityID: " + activityID);

                            }

                        }

                        // Waits one frame so the grid layout can place the new buttons before the
                        // scroll position is applied.
                        yield return null;

                        // Preload scroll rect normal position
                        if (m_activitiesScrollRect != null) { 
                            // Restores the saved position only while session data exists and is
                            // flagged for update. Otherwise it uses 1.0, the top of the list.
                            m_activitiesScrollRect.verticalNormalizedPosition = (m_sessionData != null && m_sessionData.UpdateSession) ? m_sessionData.ActivityVerticalNormalizedPosition : 1.0f;
                        }


                        // animate the scroll rect
                        DOTween.To(() => m_activityParantCanvasGroup.alpha, x => m_activityParantCanvasGroup.alpha = x, 1.0f, 0.66f);

                    }

                }
                else {
                    Debug.LogError("Requested category index is -1");

                }

            }
            else {
                Debug.LogError("Category was null");

            }
        }

        /// <summary>
        /// Helper method to recycle activity buttons
        /// </summary>
        private void RecycleActivities() {

            // Calls ClearActivity on every spawned button and then returns all of them to the
            // pool. Both ShowActivities versions and CreateKeyboard call this before replacing the
            // grid content.
            List<ActivityButton> currentButtons = m_activityButtonPrefab.GetSpawned<ActivityButton>();

            for (int i = 0; i < currentButtons.Count; ++i) {
                currentButtons[i].ClearActivity();
            }

            m_activityButtonPrefab.RecycleAll<ActivityButton>();
        }

        /// <summary>
        /// Helper coroutine to show activities for a sub category
        /// </summary>
        /// <param name="subCategory">selected subcategory</param>
        /// <param name="forceReload">forcefully re-load a category</param>
        private IEnumerator ShowActivities(SubjectPageSubCategory subCategory, bool forceReload = false) {
            
			// index in activity group containing all activity group ids
			int index = ActivityManager.Instance.ActivityGroupPayloads.FindIndex((e) => { return e.m_pageId == subCategory.PageID; });
			// Same flow as the category version, keyed by the subcategory's page id. Here a
			// missing payload or a missing id is skipped without logging.
			if(index >=0)
			{
				ActivityGroupInfoPayload activityGroupInfoPayload = ActivityManager.Instance.ActivityGroupPayloads[index];

                if (activityGroupInfoPayload != null && activityGroupInfoPayload.m_pageId == subCategory.PageID && activityGroupInfoPayload.m_acitvityIds != null && activityGroupInfoPayload.m_acitvityIds.Length > 0 && activityGroupInfoPayload.m_activityInfo != null && activityGroupInfoPayload.m_activityInfo.Count > 0) {
					RecycleActivities();
			        m_activityParantCanvasGroup.alpha = 0;

                    // Loop through and create the buttons for activities.
                    for (int j = 0; j < activityGroupInfoPayload.m_acitvityIds.Length; j++) {
						int activityID = activityGroupInfoPayload.m_acitvityIds[j];
	                        
						if(activityGroupInfoPayload.m_activityInfo.ContainsKey(activityID.ToString()))
						{
							ActivityGroupInfo groupInfo = activityGroupInfoPayload.m_activityInfo[activityID.ToString()];
							if(groupInfo!= null)
							{
								//Instantiate activity buttons...
								ActivityButton button = m_activityButtonPrefab.Spawn<ActivityButton>();
								if(button != null)
								{
									 button.iconRootUrl = ActivityManager.Instance.IconURLPath;

                                    Transform buttonTransform = button.transform;
                                    button.Initialize(groupInfo, m_activityIconInfos);
                                    button.activityPressed += OnActivityPressed;
                                    button.activitySoundPlayed += OnActivitySoundPlayed;

                                    buttonTransform.SetParent(m_activityParent);
                                    buttonTransform.localPosition = Vector3.zero;
									buttonTransform.localScale = Vector3.one;
                                    buttonTransform.localRotation = Quaternion.identity;

                                    subCategory.AddActivity(button);
								}
							}
						}

					}

                    yield return null;

                    // Preload scroll rect normal position
                    if (m_activitiesScrollRect != null) { 
                        m_activitiesScrollRect.verticalNormalizedPosition = (m_sessionData != null && m_sessionData.UpdateSession) ? m_sessionData.ActivityVerticalNormalizedPosition : 1.0f;
                    }

                    // animate the scroll rect
					DOTween.To(() => m_activityParantCanvasGroup.alpha, x => m_activityParantCanvasGroup.alpha = x, 1.0f, 0.66f);

                }
            }
        }

        /// <summary>
        /// Method for when the free draw button is clicked
        /// </summary>
        /// <param name="category">reference free drawing button</param>
        private void FreeDrawClicked(SubjectPageCategory category) {

            // Reports a click for the free draw category, then a second click built by the grade
            // overload with an empty grade, and then requests the painter scene through the
            // transmitter.
            GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
            TrackAnalyticsEvent();

            if (m_gate != null) {

				// With an empty grade, this id reads 'native subject hub:native <label>:difficulty
				// change-<grade>'. It is empty when the current grade is 1st Grade.
				GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK,string.Empty);
				TrackAnalyticsEvent();
                Transmitter.instance.ReceiveCommand( new LoadSceneSC("/html5/color/painter", null));

            }
            else {
                Debug.LogError("Gate was null");
            }

        }

        /// <summary>
        /// Helper method to show an arrow on a category
        /// </summary>
        /// <param name="category">the category to </param>
        /// <param name="blackArrow">set as black arrow</param>
        private void SetCaret(SubjectPageCategory category, bool blackArrow = false) {

            // The search category neither moves the caret nor changes its sprite.
            if (m_caret != null && category != null && category.APIKey != "zhs-tk-sp-al-uniq"/*al search uniq*/) {

                // update the x position of the arrow to match the category
                Transform caretTransform = m_caret.transform;
                Transform categoryTransform = category.transform;
                Vector3 position = caretTransform.position;
                // Only x follows the category; the caret keeps its own y and z.
                position.x = categoryTransform.position.x;
                caretTransform.position = position;

                // CreateKeyboard passes true for the black arrow while a keyboard opens. Every
                // other caller gets the white arrow.
                if (blackArrow)
                {
                    m_caret.GetComponent<Image>().sprite = m_blackArrow;
                }
                else
                {
                    m_caret.GetComponent<Image>().sprite = m_whiteArrow;
                }
                
            }

        }

        /// <summary>
        /// Track the built event
        /// </summary>
        public void TrackAnalyticsEvent() {
            // The reporter receives this object as it stands, so the eventType and analyticsId
            // from the most recent GenerateAnalyticID call are what get tracked.
            AnalyticsReporter.TrackItem(this);
        }

        /// <summary>
        /// Generate event id for analytics
        /// </summary>
        /// <param name="type">event type</param>
        /// <param name="category">represents the current category</param>
        /// <param name="subcategory">represents the current subcategory</param>
        private void GenerateAnalyticID(AnalyticsEventTypeEnum type, SubjectPageCategory category, SubjectPageSubCategory subcategory = null) {

            // update current event type
            eventType = type;
            // The event type is updated even when the id is not rebuilt. On the early returns
            // below, the previous analyticsId is left in place and is what a following track call
            // reports.
            if (m_subjectPageController != null) {

                if (eventType == AnalyticsEventTypeEnum.CLICK) {

                    if (category != null) {
                        // For clicks, the subcategory's id overrides the category's. With both
                        // null, the earlier id stays.
                        analyticsId = category.AnalyticsID;
                    }

                    if (subcategory != null) {
                        analyticsId = subcategory.AnalyticsID;
                    }

                }
                else if (eventType == AnalyticsEventTypeEnum.VIEW) {

                    // International market: the id is a JSON object chosen from fixed tables by
                    // the page key and the lowercased category name. A missing category logs an
                    // error and keeps the old id.
                    if (m_SubjectPagesLocation == MarketLocation.INTERNATIONAL)
                    {
                        if (category == null) {
                            Debug.LogError("Cannot log page view without a selected category");
                            return;

                        } 

                        Dictionary<string, string> eventDict = new Dictionary<string, string>();


                        string pga = string.Empty;
						string pse = string.Empty;
						string pda = string.Empty;
						string pd = string.Empty;
						string pageDetail = string.Empty;
						string grade_level = string.Empty;
						string subject = string.Empty;
                        // Category names are lowercased and matched by substring in the listed
                        // order, so the first keyword found decides. For example, 'Math' on
                        // 'zhs-tk-ga' skips art, all and reading and matches math.
                        string analyticCategory = category.CategoryName.ToLower();

                        if (category == null) {
                            Debug.LogError("Cannot log page view without a selected category");
                            return;

                        }
                        
                        

                        // Keys outside these cases leave every field empty, so the serialized id
                        // is an empty JSON object.
                        switch (m_CurrentApiKey)
                        {
                            case "zhs-tk-ga" : //Game & Art
                                pga = "native member::native games";
                                pse = "native member";
                                pda = "native member::native classroom";
                                pd = "native member::native classroom::native games";
                                grade_level = "preschool kindergarten";

                               if(analyticCategory.Contains("art")){
                                    subject = "art";
                                    pageDetail = "native member::native classroom::native games::native art and colors";
                                }else if(analyticCategory.Contains("all")){
                                    subject = "all";
                                    pageDetail = "native member::native classroom::native games::native all";
                                }else if(analyticCategory.Contains("reading")){
                                    subject = "reading";
                                    pageDetail = "native member::native classroom::native games::native reading";
                                }else if(analyticCategory.Contains("math")){
                                    subject = "math";
                                    pageDetail = "native member::native classroom::native games::native math";
                                }else if(analyticCategory.Contains("world")){
                                    subject = "world around us";
                                    pageDetail = "native member::native classroom::native games::native world around us";
                                }
                                break;

                            case "zhs-tk-mu" : //Music Subject Page
                                pga = "native member::native music";
                                pse = "native member";
                                pda = "native member::native classroom";
                                pd = "native member::native classroom::native music";
                                grade_level = "preschool kindergarten";

                               if(analyticCategory.Contains("videos")){
                                    subject = "music";
                                    pageDetail = "native member::native classroom::native music::native music videos";
                                }else if(analyticCategory.Contains("all")){
                                    subject = "all";
                                    pageDetail = "native member::native classroom::native music::native all";
                                }else if(analyticCategory.Contains("songs")){
                                    subject = "music";
                                    pageDetail = "native member::native classroom::native music::native songs";
                                }else if(analyticCategory.Contains("chants")){
                                    subject = "music";
                                    pageDetail = "native member::native classroom::native music::native chants";
                                }else if(analyticCategory.Contains("activities")){
                                    subject = "music";
                                    pageDetail = "native member::native classroom::native music::native music activities";
                                }
                                break;

                            case "zhs-tk-pu" : //Puzzle Subject Page
                                pga = "native member::native puzzles";
                                pse = "native member";
                                pda = "native member::native classroom";
                                pd = "native member::native classroom::native puzzles";
                                grade_level = "preschool kindergarten";

                                if(analyticCategory.Contains("all")){
                                    subject = "all";
                                    pageDetail = "native member::native classroom::native puzzles::native all";
                                }else if(analyticCategory.Contains("reading")){
                                    subject = "reading";
                                    pageDetail = "native member::native classroom::native puzzles::native reading";
                                }else if(analyticCategory.Contains("numbers")){
                                    subject = "math";
                                    pageDetail = "native member::native classroom::native puzzles::native math";
                                }else if(analyticCategory.Contains("shapes")){
                                    subject = "math";
                                    pageDetail = "native member::native classroom::native puzzles::native shapes";
                                }else if(analyticCategory.Contains("colors")){
                                    subject = "art";
                                    pageDetail = "native member::native classroom::native puzzles::native colors";
                                }else if(analyticCategory.Contains("world")){
                                    subject = "world around us";
                                    pageDetail = "native member::native classroom::native puzzles::native world around us";
                                }else if(analyticCategory.Contains("animals")){
                                    subject = "world around us";
                                    pageDetail = "native member::native classroom::native puzzles::native animals";
                                }
                                break;

                            case "zhs-tk-li" : //Library Subject Page
                                pga = "native member::native library";
                                pse = "native member";
                                pda = "native member::native classroom";
                                pd = "native member::native classroom::native library";
                                grade_level = "preschool kindergarten";

                                // Library: a subcategory decides the page detail from its
                                // lowercased name. The break inside this branch leaves the switch,
                                // so the category name is not consulted. A subcategory with no
                                // name returns early.
                                if(subcategory != null) {
                                    // library has some compound categories
                                    string subcategoryName = subcategory.SubcategoryName;
                                    if (string.IsNullOrEmpty(subcategoryName)) {
                                        Debug.LogError("Subcategory is present but no name was found. Cannot create analytics");
                                        return;

                                    }
                                    subcategoryName = subcategoryName.ToLower();

                                    if (subcategoryName.Contains("letters")) {
                                        pageDetail = "native member::native classroom::native library::native reading-letters and words";
                                        subject = "reading";
                                    }
                                    else if (subcategoryName.Contains("fables")) {
                                        pageDetail = "native member::native classroom::native library::native reading-fables and fairy tales";
                                        subject = "reading";
                                    }
                                    else if (subcategoryName.Contains("sounds")) {
                                        subject = "reading";
                                        pageDetail = "native member::native classroom::native library::native reading-sound";
                                    }
                                    else if (subcategoryName.Contains("fiction")) {
                                        pageDetail = "native member::native classroom::native library::native reading-fun fiction";
                                        subject = "reading";
                                    } else if (subcategoryName.Contains("beginning")) {
                                        pageDetail = "native member::native classroom::native library::native reading-beginning readers";
                                        subject = "reading";
                                    }

                                    break;

                                }else if(analyticCategory.Contains("all")){
                                    subject = "all";
                                    pageDetail = "native member::native classroom::native library::native all";
                                }else if(analyticCategory.Contains("numbers")){
                                    subject = "math";
                                    pageDetail = "native member::native classroom::native library::native math";
                                }else if(analyticCategory.Contains("art")){
                                    subject = "art";
                                    pageDetail = "native member::native classroom::native library::native art and colors";
                                }else if(analyticCategory.Contains("read")){
                                    subject = "all";
                                    pageDetail = "native member::native classroom::native library::native read to me";
                                }else if(analyticCategory.Contains("world")){
                                    subject = "world around us";
                                    pageDetail = "native member::native classroom::native library::native world around us";
                                }
                                break;

                            case "zhs-tk-ar-uniq" : //Art Subject Page
                                pga = "native member::native coloring";
                                pse = "native member";
                                pda = "native member::native classroom";
                                pd = "native member::native classroom::native art and colors";
                                grade_level="preschool kindergarten";
                                if(analyticCategory.Contains("coloring")){
                                    subject = "art";
                                    pageDetail = "native member::native classroom::native art and colors::native coloring pages";
                                }else if(analyticCategory.Contains("all")){
                                    subject = "art";
                                    pageDetail = "native member::native classroom::native art and colors::native all";
                                }else if(analyticCategory.Contains("dot")){
                                    subject = "art";
                                    pageDetail = "native member::native classroom::native art and colors::native dot to dots";
                                }else if(analyticCategory.Contains("paint")){
                                    subject = "art";
                                    pageDetail = "native member::native classroom::native art and colors::native paint bys";
                                }
                                break;

                            // Speak english sets no grade level or subject, so only pageArea and
                            // pageDetail are written.
                            case "zhs-tk-sp" : //Speak English Subject Page
                                pga = "native member::native speak english";
                                pse = "native member";
                                pda = "native member::native classroom";
                                pd = "native member::native classroom::native speak english";
                                pageDetail = "native member::native classroom::native speak english::native speak english";
                                break;
                        }

                        // Only non-empty values are added, so absent fields are left out of the
                        // JSON rather than written as empty strings.
                        if(string.IsNullOrEmpty(pga) == false)
                            eventDict.Add("pageArea", pga);

                        if(string.IsNullOrEmpty(pageDetail) == false)
                            eventDict.Add("pageDetail", pageDetail);

                        if(string.IsNullOrEmpty(grade_level) == false)
                            eventDict.Add("content_grade_level", grade_level);

                        if(string.IsNullOrEmpty(subject) == false)
                            eventDict.Add("subject", subject);

                        // Example: category 'Math' on 'zhs-tk-ga' gives pageArea 'native
                        // member::native games', a pageDetail ending in 'native math',
                        // content_grade_level 'preschool kindergarten' and subject 'math'.
                        analyticsId = JsonConvert.SerializeObject(eventDict);
                        print(analyticsId);
                       
                    } else {
						// US market: builds a page detail path in the StringBuilder, starting from
						// the classroom prefix, and then assembles the JSON by string
						// concatenation.
						StringBuilder sb3 = new StringBuilder("native member::native classroom::native ");
						string pageareakey = string.Empty;
						string gradekey = m_subjectPageController.gradeKey;
						// An empty grade on a gate key containing '-fi-' counts as first grade.
						// '1st Grade' is normalized to the same text just below.
						if (gradekey == string.Empty && m_subjectPageController.gateKey.Contains("-fi-")) {
							gradekey = "first grade";
						}
						if (string.IsNullOrEmpty(m_subjectPageLabel) == false) {
							pageareakey = m_subjectPageLabel.Replace("&", "and");
						}
						if(gradekey == "1st Grade")
						{
							gradekey = "first grade";
						}

						// First grade inserts the grade before the page area, e.g. 'native
						// member::native classroom::native first grade library'.
						if (gradekey == "first grade") {
							sb3.Append(gradekey.ToLower() + " ");
						}
						string hstats = string.Empty;
						sb3.Append(pageareakey.ToLower());
						hstats = sb3.ToString();

						string categorykey = string.Empty;
						if (category != null) {
							// Category names get whitespace normalized, '&' turned into 'and' and
							// lowercasing. 'music and art activities' is shortened to 'music and
							// art' in the path.
							categorykey = Regex.Replace(category.CategoryName, RemoveWhiteSpaceRegex, " ").ToLower();
							categorykey = categorykey.Replace("&", "and").ToLower();
							if (categorykey == "music and art activities") {
								sb3.Append("::native music and art");
							} else {
								sb3.Append("::native " + categorykey);
							}
						}
						string subcategorykey = string.Empty;
						if (subcategory != null) {
							// Subcategory names also lose apostrophes and have hyphens turned into
							// spaces before being appended after a dash.
							subcategorykey = Regex.Replace(subcategory.SubcategoryName, RemoveWhiteSpaceRegex, " ").ToLower();

							subcategorykey = subcategorykey.Replace("&", "and").Replace("-", " ").Replace("'", string.Empty);
							sb3.Append("-" + subcategorykey);
						}

						string hdata = string.Empty;
						// For grades other than first grade, a non-empty grade is appended as a
						// suffix without hyphens, so 'Pre-k' adds '-prek'. An empty grade adds
						// nothing and reports 'preschool kindergarten' as the level.
						if (gradekey == "first grade") {
							hdata = "native " + gradekey + " " + pageareakey;
						} else {
							hdata = "native " + pageareakey;
							if (gradekey != string.Empty) {
								sb3.Append("-" + gradekey.ToLower().Replace("-", string.Empty));
							} 
							else {
								gradekey = "preschool kindergarten";
							}
						}

						// First grade always reports level 'first second' and takes the subject
						// from the category, from the subcategory or from a fixed value, depending
						// on the page area.
						if (gradekey == "first grade") {
							string subject = pageareakey.ToLower();
							if (subject == "library") {
								subject = categorykey;
							} else if (subject == "videos") {
								subject = categorykey;
								if (categorykey == "music videos") {
									subject = "art and music";
								}
							} else if (subject == "games and puzzles") {
								subject = subcategorykey;
							}


							string json = "{\"content_grade_level\" : \"first second\",\"pageArea\" : \"" + hdata.ToLower() + "\",\"pageDetail\" : \"" + sb3.ToString().ToLower() + "\",\"subject\" : \"" + subject + "\"}";
							analyticsId =  json;

						} else {

							// Example: grade 'Kindergarten', label 'Art & Colors' and category
							// 'Coloring Pages' give level 'kindergarten', pageArea 'native art and
							// colors', pageDetail 'native member::native classroom::native art and
							// colors::native coloring pages-kindergarten' and subject 'art'.
							string subject = pageareakey.ToLower();
							if (subject == "art and colors") {
								subject = "art";
							} else if (subject == "music and songs") {
								subject = "music";
							} else if (subject == "library") {
								subject = categorykey;
								if (categorykey == "art and colors") {
									subject = "art";
								} else if (categorykey == "all") {
									// In the library, 'all' and 'read to me' give an empty
									// subject.
									subject = string.Empty;
								} else if (categorykey == "read to me") {
									subject = string.Empty;
								}
							}


							string json = "{\"content_grade_level\" : \"" + gradekey.ToLower().Replace("-", string.Empty) + "\",\"pageArea\" : \"" + hdata.ToLower() + "\",\"pageDetail\" : \"" + sb3.ToString().ToLower() + "\",\"subject\" : \"" + subject + "\"}";
							analyticsId =  json;
						}
					}
                }

            }

        }

        /// <summary>
        /// Helper method to generate analytic id
        /// </summary>
        /// <param name="type">the analytic event type</param>
        /// <param name="gradeKey">the api key for grade</param>
        public void GenerateAnalyticID(AnalyticsEventTypeEnum type, string gradeKey) {

            // update current event
            eventType = type;

            #region Grade id
			string pageareakey = string.Empty;

            // The grade currently shown by the controller. 1st Grade produces an empty id and
            // stops here.
            string currentGrade = m_subjectPageController.gradeKey;
            // reject generating analytic id for preselected grades
            if(currentGrade == "1st Grade") {
                analyticsId = string.Empty;
                return;
            }

            // Convert base analytic id to string from subjectpagelabel
            if (string.IsNullOrEmpty(m_subjectPageLabel) == false)
            {
				pageareakey = m_subjectPageLabel.Replace("&", "and");
            }
            // Hyphens are stripped from the passed grade, so 'Pre-k' becomes 'Prek' before
            // lowercasing.
            gradeKey = gradeKey.Replace("-", string.Empty);
			// An empty grade means the selector was only opened. Example: label 'Art & Colors' at
			// grade 'Pre-k' gives 'native subject hub:native art and colors:difficulty
			// change-prek'. A chosen grade gives 'native subject hub:native art and colors:prek'.
			if (gradeKey == string.Empty)
			{
				analyticsId = "native subject hub:native " + pageareakey + ":difficulty change-" + currentGrade.Replace("-", string.Empty);
			}
			else
			{
				analyticsId = "native subject hub:native " + pageareakey + ":" + gradeKey;
			}
			analyticsId = analyticsId.ToLower();
            #endregion
        }
      #endregion

        #region Event handlers
        /// <summary>
        /// Adjust the popup position
        /// </summary>
        /// <param name="popUp">the popup</param>
        private static void AdjustPopUpPosition(CategoryPopUp popUp) {
            // Recentres the popup on its parent once its data has been applied.
            popUp.transform.localPosition = Vector3.zero;
        }

		/// <summary>
		/// Event handler for ActvivityGroupInfo api
		/// </summary>
		/// <param name="data">Json data</param>
		private void OnActivityPopupDataReady(string data)
		{

			// Only one popup waits at a time. The response goes to it and the slot is cleared; a
			// response that arrives with no waiting popup is dropped.
			if (m_pendingPopup != null)
			{

				m_pendingPopup.OnDataReady(data);
				AdjustPopUpPosition(m_pendingPopup);

				m_pendingPopup = null;
			}
			
		}

		/// <summary>
		/// Popup created by the most recent aggregate activity press, waiting for its activity
		/// group info response.
		/// </summary>
		private CategoryPopUp m_pendingPopup;

        /// <summary>
        /// Handler for activity button press
        /// </summary>
        /// <param name="payload">pressed status</param>
        private void OnActivityPressed(ActivityGroupInfo payload) {
			

			bool isPopupType = false;

			// Activity types starting with 'aggregate' open a popup of further activities instead
			// of loading a scene.
			if(payload.m_type.StartsWith("aggregate"))
			{
				isPopupType = true;
			}

            if(isPopupType)
            {
				//It needs a popup.
				CategoryPopUp popUp = CategoryPopUp.Create(transform.parent);
				// The popup is created under this object's parent and titled with the activity's
				// icon label before the request goes out.
				popUp.header = payload.m_iconLabel;
				m_pendingPopup = popUp;

				// The id is sent as a one-element JSON array through the gate's pending
				// parameters, so id 57 sends '[57]'.
				m_gate.pendingJsonParams = "[" + payload.m_id + "]";
				Client.instance.ApiRequest (GET_ACTIVITYGROUP_INFO, OnActivityPopupDataReady, 1);

				// Session state and the continue cookie are written on both paths.
				UpdateSession();
				SetCookie();
            }
			else
			{
	            // Session state and the continue cookie are written before the scene load is
	            // requested.
	            UpdateSession();
	            SetCookie();
	
	            if (m_gate != null) {
	
	                // The scene load is requested with the activity's url. When the gate is null,
	                // this is only logged.
	                Transmitter.instance.ReceiveCommand(new LoadSceneSC(payload.m_url, null));
	
	            }else {
	                Debug.LogError("Gate was null");
	            }
			}
        }

        /// <summary>
        /// Handler for activity sound played
        /// </summary>
        /// <param name="url">url path to play sound</param>
        private void OnActivitySoundPlayed(string url) {
            // Sound playback for activity buttons, categories and subcategories is delegated to
            // the controller.
            m_subjectPageController.PlayAudio(url);
        }

        /// <summary>
        /// Handler for subcategory sound played
        /// </summary>
        /// <param name="subCategory">the subcategory referncing the sound</param>
        private void OnSubCategoryPlaySound(SubjectPageSubCategory subCategory) {
            m_subjectPageController.PlaySubCategorySound(subCategory);
        }

        /// <summary>
        /// Handler for category sound played
        /// </summary>
        /// <param name="category">the category referencing the sound</param>
        private void OnCategorySoundPlayed(SubjectPageCategory category) {
            m_subjectPageController.PlayAudio(category);
        }

        /// <summary>
        /// Helper method to setup analytic cookie
        /// </summary>
        private void SetCookie() {

			string subjectPagesAnalytics = string.Empty;

			if (m_gate != null) {

				if (m_gate.cookieMaps.ContainsKey(m_gate.pendingId)) {
					subjectPagesAnalytics = m_gate.cookieMaps[m_gate.pendingId];
				}

				// Sets the 'continueTo' cookie on the gate to the subject pages path. Nothing is
				// written when the gate is null.
				m_gate.SetCookie("continueTo", "/html5/abc/subject_pages");

			}

        }

        /// <summary>
        /// Handler for grade selector
        /// </summary>
        private void OnGradeSelectOpen() {

            if (m_gradeSelector != null) {

                m_gradeSelector.Show();

                // 1st Grade pages report no click here, which matches the grade overload returning
                // an empty id for that grade.
                if (m_subjectPageController != null && m_subjectPageController.gradeKey != "1st Grade") {
                    GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, string.Empty);
                    TrackAnalyticsEvent();
                }

            }

        }

        /// <summary>
        /// Lifecycle method for when a grade is selected
        /// </summary>
        /// <param name="gradeKey">api key for grade select</param>
        /// <param name="gradePrefix">grade prefix for other directory</param>
        private void OnGradeSelected(string gradeKey, string gradePrefix) {

            // Hides the selector and then reloads the current scene with navigation parameters for
            // the chosen grade.
            m_gradeSelector.Hide();

            // construct the pending json for the navigation
            string[] jsonComponents = new string[] {m_subjectPageController.classroomKey, string.Empty, "en", gradeKey};
            // Example: classroom 'T-K Classroom' and grade 'Pre-k' serialize to ["T-K
            // Classroom","","en","Pre-k"].
            string json = JsonConvert.SerializeObject(jsonComponents);

            // start navigation

			print(json);
			m_gate.pendingJsonParams = json;

			m_gate.pendingId = m_CurrentApiKey;
			// The pending id swaps the key's last segment for the grade prefix, so 'en-tk-ar-kind'
			// with prefix 'prek' becomes 'en-tk-ar-prek'.
			m_gate.pendingId = m_gate.pendingId.Remove(m_gate.pendingId.LastIndexOf("-"));
			m_gate.pendingId = m_gate.pendingId + "-" + gradePrefix;

			// The navigation copies are set before NavigateScene, which is given the currently
			// loaded scene's name.
			m_gate.navigationPendingId = m_gate.pendingId;
			m_gate.navigationPendingJsonParams = m_gate.pendingJsonParams;

			Debug.Log(m_gate.pendingJsonParams);
			m_gate.NavigateScene(Application.loadedLevelName);

            // The click is reported after navigation has been started, using the grade overload
            // with the chosen grade.
            GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, gradeKey);
            TrackAnalyticsEvent();
        }

            /// <summary>
            /// Helper method to transform a header icon key. 
            /// Some requests require a language to build
            /// </summary>
            /// <param name="key">parse key that comes from the api</param>
            private string TransformHeaderIconKey(string key) {

            // Example: 'en-tk-ar-kind' parses to en, tk and ar. Grade tk maps ar to ac, and the
            // rebuilt key is 'en-tk-ac' because the fourth part is not stored. Grade fi maps ar to
            // am, so 'en-fi-ar-firs' gives 'en-fi-am'.
            ApiKey api_key = ApiKey.FromString(key);

            // handle group of api keys. Native speak english icons load the same way as art subject pages.
            if (api_key.SubjectPage == "ar") {

                // nativeSpeakEnglish
                if (api_key.Grade == "fi") {
                    api_key.SubjectPage = "am";
                }
                else if (api_key.Grade == "tk") {
                    api_key.SubjectPage = "ac";
                }
            }

            // rebuild the api key in case of any manipulations to it
            string assembled_key = api_key.ToString();
            // Video pages get a random suffix from 1 to 12, because the integer Random.Range
            // excludes its maximum, e.g. 'en-tk-vi_7'.
            if(api_key.SubjectPage == "vi") {
                assembled_key = string.Format("{0}_{1}", assembled_key, UnityEngine.Random.Range(1, 13));
            }

            return assembled_key;
        }

        /// <summary>
        /// Helper method to return a location string
        /// </summary>
        /// <param name="key">parse key that comes from the api</param>
        private string GetLocationString(string key) {

            // The key is not used. The suffix depends only on the current language: 'cn' for zh_CN
            // and 'en' otherwise.
            if(m_language == Language.zh_CN) {
                return "cn";
            }
            return "en";
        }

        /// <summary>
        /// Handler for when a subject page is loaded
        /// </summary>
        /// <param name="payload">payload from the request</param>
        /// <param name="apiKey">api key for build</param>
        private void OnSubjectPageLoaded(SubjectPagesPayload payload, string apiKey) {

            // remove payload listener
            m_subjectPageController.PageLoaded -= OnSubjectPageLoaded;

            // reference current api key
            m_CurrentApiKey = apiKey;

            // local reference variables
            SubjectPageSubCategory firstBuiltSubcategory = null;
            // Categories that count for the page view event. Free draw and keyboard categories are
            // not added.
            List<SubjectPageCategory> builtCategoryReferences = new List<SubjectPageCategory>();

            // Builds the page from the controller's payload: the grade button and selector, the
            // header art, and category and subcategory buttons for the node whose key matches
            // apiKey. A page view is reported afterwards.
            if (payload != null && m_subjectPageController != null && m_subjectCategoryPrefab != null && m_subjectSubCategoryPrefab != null) {

                // check grade level to display preset values
                switch (m_subjectPageController.gradeKey) {

                    // No grade, or an unknown one, hides the grade button. The three T-K grades
                    // show it with their icon. 1st Grade sets the icon without changing whether
                    // the button is active.
                    case "":
                        m_gradeSelectButton.image.sprite = null;
                        m_gradeSelectButton.gameObject.SetActive(false);
                        break;

                    case "Preschool":
                        m_gradeSelectButton.gameObject.SetActive(true);
                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[0];
                        break;

                    case "Pre-k":
                        m_gradeSelectButton.gameObject.SetActive(true);
                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[1];
                        break;

                    case "Kindergarten":
                        m_gradeSelectButton.gameObject.SetActive(true);
                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[2];
                        break;

                    case "1st Grade":
                        m_gradeSelectButton.image.sprite = m_gradeIconSprites[3];
                        break;

                    default:
                        m_gradeSelectButton.image.sprite = null;
                        m_gradeSelectButton.gameObject.SetActive(false);
                        break;

                }

                if (m_subjectPageController.gradeKey != string.Empty) {

                    // T-K classrooms get three selector entries. Each passes its grade name and
                    // prefix (pres, prek or kind) to OnGradeSelected.
                    if (m_subjectPageController.classroomKey == "T-K Classroom") {

                        Button selectButtonPreschool = Instantiate(m_gradeSelectButtonPrefab) as Button;
                        GradeSelectButton preschoolGradeSelectButton = selectButtonPreschool.gameObject.AddComponent<GradeSelectButton>();
                        preschoolGradeSelectButton.Initialize("Preschool", "pres");
                        preschoolGradeSelectButton.gradeSelected += OnGradeSelected;
                        selectButtonPreschool.image.sprite = m_gradeIconSprites[0];
                        m_gradeSelector.AddItem(selectButtonPreschool.gameObject);

                        Button selectButtonPrek = Instantiate(m_gradeSelectButtonPrefab) as Button;
                        GradeSelectButton prekGradeSelectButton = selectButtonPrek.gameObject.AddComponent<GradeSelectButton>();
                        prekGradeSelectButton.Initialize("Pre-k", "prek");
                        prekGradeSelectButton.gradeSelected += OnGradeSelected;
                        selectButtonPrek.image.sprite = m_gradeIconSprites[1];
                        m_gradeSelector.AddItem(selectButtonPrek.gameObject);

                        Button selectButtonKindergarten = Instantiate(m_gradeSelectButtonPrefab) as Button;
                        GradeSelectButton kindergartenGradeSelectButton = selectButtonKindergarten.gameObject.AddComponent<GradeSelectButton>();
                        kindergartenGradeSelectButton.Initialize("Kindergarten", "kind");
                        kindergartenGradeSelectButton.gradeSelected += OnGradeSelected;
                        selectButtonKindergarten.image.sprite = m_gradeIconSprites[2];
                        m_gradeSelector.AddItem(selectButtonKindergarten.gameObject);

                    }
                    else if ( m_subjectPageController.classroomKey =="1st & 2nd Grade Clasroom"){

                        // In the first and second grade classroom, the grade button loses every
                        // listener, so clicking it opens nothing.
                        m_gradeSelectButton.onClick.RemoveAllListeners();
                    }
                }

                // Setting the highlighted header icon using the header image
                if (payload.m_navigationNodes != null && payload.m_navigationNodes.Length > 0) {

                    // Session data is loaded before categories are built, so ShowActivities and
                    // OnUpdateActivities can restore the saved state.
                    if (m_sessionManager != null) {

                        // Load session state for UI elements
                        m_sessionData = m_sessionManager.LoadSessionData(m_subjectPageController.gateKey);
                    }

                    // loop through all apiKeys
                    for (int j = 0; j < payload.m_navigationNodes.Length; j++) {

                        NavigationNode node = payload.m_navigationNodes[j];

                        // find node that matches request
                        if (node != null && node.m_key == apiKey) {

                            Debug.Log("Loading apikey: " + apiKey);

                            // Header art is set only when the controller has no category data for
                            // the page key itself.
                            SubjectPageCategoryData subjectPageCategoryData = m_subjectPageController.GetCategoryData(node.m_key);
                            if (subjectPageCategoryData == null && node != null) {

                                // update text reference for analytics
                                m_subjectPageLabel = Regex.Replace(node.m_label, RemoveWhiteSpaceRegex, " ");
                                // The speak english text image starts hidden, so ToggleTranslation
                                // takes its plain header text path.
                                m_TextSpeakEnglishImage.gameObject.SetActive(false);
                                // subject image caret text
                                if (m_subjectTextImage != null) {
                                    ToggleTranslation(m_language);
                                }
                                    

                                if (m_subjectImage != null) {
                                    
                                    // The header icon comes from the transformed key. When no
                                    // sprite exists, the key without its last segment is tried, so
                                    // 'en-tk-vi-kind' falls back to 'en-tk-vi'.
                                    Sprite headerIcon = SpriteStorage.Instance[TransformHeaderIconKey(apiKey)];

                                    // Easy hack handling the vicon icon specifically
                                    if (headerIcon == null) {
                                        string key = apiKey.Remove(apiKey.LastIndexOf('-'));
                                        headerIcon = SpriteStorage.Instance[key];
                                    }

                                    m_subjectImage.sprite = headerIcon;

                                }// end setting highlighted header icon using the header image

                            }

                            //speak english case

                            if (node.m_key == "zhs-tk-sp") {
                                // The speak english page uses three columns and replaces the
                                // subject header with the speak english top image and text.
                                m_grid.constraintCount = 3;
                                //Hide subject text and images and show the speak english image.
                                m_subjectTextImage.enabled = false; 
                                m_subjectText.enabled = false;
                                m_subjectImage.enabled = false; 
                                m_TopMenuImage.enabled = true;
                                m_TopMenuImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage"];
                                if (m_language == Language.zh_CN) {
                                    m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_cn"];
                                }
                            
                                else {
                                    m_TextSpeakEnglishImage.sprite = SpriteStorage.Instance["speakenglish_header_subjectpage_text_en"];
                                }
                                m_TextSpeakEnglishImage.gameObject.SetActive(true);
                            }

                            // Hack setting for free draw and keyboards
							Debug.Log(node.m_key);
                            // Certain art and music pages get an extra Free Draw or Keyboard child
                            // appended to the payload node before buttons are built. The first
                            // grade art page gets both.
                            if (node.m_key == "en-tk-ar-kind") {
                                NavigationNode freeDrawMenu = new NavigationNode();
                                freeDrawMenu.m_key = "en-tk-free-draw-kind";
                                freeDrawMenu.m_label = "Free Draw";
                                node.m_childNodes.Add(freeDrawMenu);

                            } else if (node.m_key == "zhs-tk-ar-uniq") {
                                NavigationNode freeDrawMenu = new NavigationNode();
                                freeDrawMenu.m_key = "zhs-tk-free-draw-uniq";
                                freeDrawMenu.m_label = "Free Draw";
                                node.m_childNodes.Add(freeDrawMenu);
                            } else if (node.m_key == "en-tk-ar-pres") {
                                NavigationNode freeDrawMenu = new NavigationNode();
                                freeDrawMenu.m_key = "en-tk-free-draw-pres";
                                freeDrawMenu.m_label = "Free Draw";
                                node.m_childNodes.Add(freeDrawMenu);
                            } else if (node.m_key == "en-tk-ar-prek") {
                                NavigationNode freeDrawMenu = new NavigationNode();
                                freeDrawMenu.m_key = "en-tk-free-draw-prek";
                                freeDrawMenu.m_label = "Free Draw";
                                node.m_childNodes.Add(freeDrawMenu);
                            }else if (node.m_key == "en-fi-ar-firs") {
								NavigationNode freeDrawMenu = new NavigationNode();
								freeDrawMenu.m_key = "en-fi-free-draw";
								freeDrawMenu.m_label = "Free Draw";
								node.m_childNodes.Add(freeDrawMenu);
								NavigationNode keyboardMenu = new NavigationNode();
								keyboardMenu.m_key = "en-fi-mu-kb-firs";
								node.m_childNodes.Add(keyboardMenu);
							} else if (node.m_key == "en-tk-mu-kind") {
                                NavigationNode keyboardMenu = new NavigationNode();
                                keyboardMenu.m_key = "en-tk-mu-kb-kind";
                                keyboardMenu.m_label = "Keyboard";
                                node.m_childNodes.Add(keyboardMenu);
                            } else if (node.m_key == "en-tk-mu-pres") {
                                NavigationNode keyboardMenu = new NavigationNode();
                                keyboardMenu.m_key = "en-tk-mu-kb-pres";
                                keyboardMenu.m_label = "Keyboard";
                                node.m_childNodes.Add(keyboardMenu);
                            }else if (node.m_key == "zhs-tk-mu") {
                                NavigationNode keyboardMenu = new NavigationNode();
                                keyboardMenu.m_key = "zhs-tk-mu-kb-uniq";
                                keyboardMenu.m_label = "Keyboard";
                                node.m_childNodes.Add(keyboardMenu);
                            } else if (node.m_key == "en-tk-mu-prek") {
                                NavigationNode keyboardMenu = new NavigationNode();
                                keyboardMenu.m_key = "en-tk-mu-kb-prek";
                                keyboardMenu.m_label = "Keyboard";
                                node.m_childNodes.Add(keyboardMenu);
                            }



                            // ensure nodes were populated
                            if (node.m_childNodes != null && node.m_childNodes.Count > 0) {

                                // Each child node becomes one category button, and its key decides
                                // which click handler it gets.
                                for (int i = 0; i < node.m_childNodes.Count; ++i) {

                                    NavigationNode childNode = node.m_childNodes[i];

                                    if (childNode != null) {

                                        // check the navigation type
                                        if (childNode.m_key == "en-fi-free-draw" || 
                                        	childNode.m_key == "zhs-tk-free-draw-uniq" ||
											childNode.m_key == "en-tk-free-draw-kind" || 
											childNode.m_key == "en-tk-free-draw-prek" || 
											childNode.m_key == "en-tk-free-draw-pres") {

                                            // Check for the free drawing api key, indicates that this category is a free draw sub page
                                            SubjectPageCategory category = m_subjectCategoryPrefab.Spawn<SubjectPageCategory>();

                                            // Free draw categories route clicks to FreeDrawClicked
                                            // and are parented while keeping their local transform
                                            // values. They are not added to
                                            // builtCategoryReferences.
                                            subjectPageCategoryData = m_subjectPageController.GetCategoryData(childNode.m_key);
                                            if (category != null) {
                                                category.Configure(childNode, subjectPageCategoryData, m_language);
                                                category.CategoryClicked += FreeDrawClicked;
                                                category.CategoryPlaySound += OnCategorySoundPlayed;

                                                Transform categoryTransform = category.transform;
                                                categoryTransform.SetParent(m_subjectCategoryParent, false);
                                            }else {
                                                Debug.LogError("Could not find free draw node");
                                            }

                                        }else if (childNode.m_key == "zhs-tk-sp-al-uniq")
                                        {
                                            // The search category is configured and counted for
                                            // the page view, but it gets no sound handler and is
                                            // not parented here.
                                            SubjectPageCategory category = m_subjectCategoryPrefab.Spawn<SubjectPageCategory> ();
                                            subjectPageCategoryData = m_subjectPageController.GetCategoryData (childNode.m_key);
                                            if (category != null)
                                            {
                                                category.Configure (childNode, subjectPageCategoryData, m_language);
                                                category.CategoryClicked += OnCategoryClicked;

                                                builtCategoryReferences.Add (category);
                                            }
                                           
                                        }
                                        else if (childNode.m_key == "en-tk-mu-kb-pres" ||
                                            childNode.m_key == "en-tk-mu-kb-kind" ||
                                            childNode.m_key == "en-tk-mu-kb-prek" ||
											childNode.m_key == "en-fi-mu-kb-firs" ||
                                            childNode.m_key == "zhs-tk-mu-kb-uniq") {

                                            // Keyboard categories set m_shouldPreloadKeyboard and
                                            // route clicks to OnKeyboardClicked.
                                            SubjectPageCategory category = m_subjectCategoryPrefab.Spawn<SubjectPageCategory>();

                                            subjectPageCategoryData = m_subjectPageController.GetCategoryData(childNode.m_key);
                                            if (category != null) {

                                                category.Configure(childNode, subjectPageCategoryData, m_language);

                                                // force a preload on the keyboard for categories in the hierarchy
                                                m_shouldPreloadKeyboard = true;

                                                category.CategoryClicked += OnKeyboardClicked;
                                                category.CategoryPlaySound += OnCategorySoundPlayed;

                                                Transform categoryTransform = category.transform;
                                                categoryTransform.SetParent(m_subjectCategoryParent, false);
                                                
                                            }
                                            
                                        }
                                        else {

                                            // default category
                                            SubjectPageCategory category = m_subjectCategoryPrefab.Spawn<SubjectPageCategory>();

                                            // Default categories are parented with their local
                                            // transform reset and recorded for the page view
                                            // event.
                                            subjectPageCategoryData = m_subjectPageController.GetCategoryData(childNode.m_key);
                                            if (category != null) {

                                                category.Configure(childNode, subjectPageCategoryData, m_language);
                                                category.CategoryClicked += OnCategoryClicked;
                                                category.CategoryPlaySound += OnCategorySoundPlayed;

                                                Transform categoryTransform = category.transform;
                                                categoryTransform.SetParent(m_subjectCategoryParent);
                                                categoryTransform.localPosition = Vector3.zero;
                                                categoryTransform.localRotation = Quaternion.identity;
                                                categoryTransform.localScale = Vector3.one;

                                                // add the category to our created references
                                                builtCategoryReferences.Add(category);
                                            }

                                            // Check if node has subcategories
                                            if (childNode != null && childNode.m_childNodes != null && childNode.m_childNodes.Count > 0) {

                                                // Each grandchild node becomes a subcategory button
                                                // attached to this category. Only subcategories
                                                // already marked as selected start active.
                                                for (int k = 0; k < childNode.m_childNodes.Count; ++k) {

                                                    NavigationNode subcategory = childNode.m_childNodes[k];

                                                    if (subcategory != null) {

                                                        // Get the subject page subcategory
                                                        SubjectPageSubCategory pageSubCategory = m_subjectSubCategoryPrefab.Spawn<SubjectPageSubCategory>();
                                                        // Only a subcategory of the first child node is
                                                        // remembered as the first built one for the page
                                                        // view.
                                                        if (i == 0 && firstBuiltSubcategory == null) {
                                                            firstBuiltSubcategory = pageSubCategory;
                                                        }

                                                        if (pageSubCategory != null) {

                                                            SubjectPageSubcategoryData pageSubCategoryData = m_subjectPageController.GetSubCategoryData(subcategory.m_key);
                                                            pageSubCategory.Configure(subcategory, pageSubCategoryData, m_language, m_SubjectPagesLocation);
                                                            pageSubCategory.SubcategoryClicked += OnSubCategoryClicked;
                                                            pageSubCategory.SubcategoryPlaySound += OnSubCategoryPlaySound;

                                                            Transform subcategoryTransform = pageSubCategory.transform;
                                                            subcategoryTransform.SetParent(m_subjectSubcategoryParent);
                                                            subcategoryTransform.localPosition = Vector3.zero;
                                                            subcategoryTransform.localRotation = Quaternion.identity;
                                                            subcategoryTransform.localScale = Vector3.one;

                                                            pageSubCategory.gameObject.SetActive((pageSubCategory.Selected) ? true : false);

                                                            // Assigning subcategory to category
                                                            category.AddSubcategory(pageSubCategory);
                                                        }
                                                    }
                                                    else {
                                                        Debug.LogError("No SubjectPageSubCategory at child node! GameObject: " + name);
                                                    }

                                                }
                                            }
                                        }//end node.m_childNodes != null && node.m_childNodes.Count > 0 checking for childnode validation

                                    }
                                }
                            }
                            else {
                                Debug.LogError("No child in navigation node! GameObject: " + name);
                            }

                            // Only the first node whose key matches apiKey is built.
                            break;//break out of the current loop as we found the match and loaded the content
                        }
                    }
                }
                else {
                    Debug.LogError("No payload content! GameObject: " + name);
                }
            }
            else {
                Debug.LogError("Unable to perform page build due to NullReferenceException. Payload: " + (payload == null ? "null" : "not null") + " SubjectPageController: " + (m_subjectPageController == null ? "null" : "not null") + " SubjectPageCategoryPrefab: " + (m_subjectCategoryPrefab == null ? "null" : "not null") + " SubjectPageSubCategoryPrefab: " + (m_subjectSubCategoryPrefab == null ? "null" : "not null"));
            }

            // set an analytics ID looking for the most recent category
            if (m_subjectCategoryPrefab != null) {

                // Reports the page view with the first built category and, when there is one, the
                // first built subcategory.
                if (builtCategoryReferences != null && builtCategoryReferences.Count > 0) {

                    if (firstBuiltSubcategory != null) {

                        GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, builtCategoryReferences[0], firstBuiltSubcategory);
                    }
                    else {
                        GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, builtCategoryReferences[0]);
                    }

                }else {
                    // The cast picks the category overload, because a bare null would match both
                    // the category and the string overloads.
                    GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, (SubjectPageCategory)null);
                }
            }
            // Tracked even when the build failed, using whatever id the last generate call left.
            // The keyboard preload then runs here when keyboard categories were built, which
            // covers a bundle response that arrived before this build.
            TrackAnalyticsEvent();

            // Finish off the preload case by forcefully calling the load function just for IAP keyboards
            if(m_shouldPreloadKeyboard)
                Keyboard.LoadBundle(m_multipleBundle);

        }

        /// <summary>
        /// Handler for update activities event. This will show the activities for keyboard caret case
        /// </summary>
        private void OnUpdateActivities() {

            // Restores the selection after the page build. It picks the category saved in the
            // session, or else the first spawned one, selects it, shows its activities and
            // subcategories, and recomputes the scroll bounds.
            List<SubjectPageCategory> categories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
            if (categories != null && categories.Count > 0) {

                // Select the category requested by session
                SubjectPageCategory selectedCategory = categories[0];

                if (m_sessionManager != null) {

                    // Reads the session again by the gate key. The category is matched by exact
                    // APIKey.
                    SessionData sessionData = m_sessionManager.LoadSessionData(m_subjectPageController.gateKey);
                    if (sessionData != null && string.IsNullOrEmpty(sessionData.SelectedCategory) == false) {

                        for (int i = 0; i < categories.Count; ++i) {

                            SubjectPageCategory category = categories[i];
                            if (category != null && category.APIKey.Equals(sessionData.SelectedCategory)) {

                                selectedCategory = category;
                                break;
                            }
                        }
                    }
                }

                if (selectedCategory != null) {

                    m_currentCategory = selectedCategory;
                    selectedCategory.SelectCategory(true);
                    SetCaret(selectedCategory);
                    StartCoroutine(ShowActivities(selectedCategory, true));
                    Debug.Log("Selecting category: " + selectedCategory.CategoryName);
                    // A keyboard category opens its keyboard right away.
                    if(selectedCategory.APIKey.Contains("kb"))
                        OnKeyboardClicked (selectedCategory);
                    if (m_caret != null) {
                        m_caret.color = Color.white;
                    }


                    //if searh subject page, hide arrow button
                    if (selectedCategory.APIKey == "zhs-tk-sp-al-uniq")
                    {
                        // The search page hides the caret object entirely.
                        m_caret.gameObject.SetActive(false);
                            
                    }
                    // Showing the SubCategories

                    List<SubjectPageSubCategory> subCategories = selectedCategory.SubCategories;
                    SubjectPageSubCategory selectedSubCategory = null;

                    if (subCategories != null && subCategories.Count > 0 && m_subjectSubcategoryContainer != null) {

                        // The first subcategory is chosen, unless m_sessionData names another one.
                        selectedSubCategory = subCategories[0];
                        selectedCategory.ShowSubcategories();

                        if (m_sessionData != null) {

                            for (int i = 0; i < subCategories.Count; ++i) {

                                SubjectPageSubCategory subcategory = subCategories[i];
                                if (subcategory != null && subcategory.IsSubcategory(m_sessionData.SelectedSubcategory)) {
                                    selectedSubCategory = subcategory;
                                    break;
                                }

                            }

                        }

                        if (selectedSubCategory != null) {
                            m_subjectSubcategoryContainer.gameObject.SetActive(true);

                            selectedSubCategory.SelectSubcategory(true);
                            // This coroutine starts after the category's, so its buttons replace
                            // the category's; each version recycles the grid before spawning.
                            StartCoroutine(ShowActivities(selectedSubCategory, true));

                            Debug.Log("Selecting Subcategory name: " + selectedSubCategory.SubcategoryName);
                        }
                        else {
                            Debug.LogError("Unable to find selected sub category! GameObject: " + name);
                        }
                    }
                    else {
                        m_subjectSubcategoryContainer.gameObject.SetActive(false);
                    }

                    // Bounds are recomputed here because the layout is in place by now, and the
                    // scroll view height is stored as well.
                    SetScrollRectBounds();
                    m_scrollRectHeight = m_activitiesScrollRect.transform.GetComponent<RectTransform>().rect.height;


                }else {
                    Debug.LogError("No categories were selected");
                }
            }
        }

        /// <summary>
        /// Handler for a keyboard being clicked
        /// </summary>
        /// <param name="category">refernece to keyboard button</param>
        private void OnKeyboardClicked(SubjectPageCategory category) {

            // An open keyboard swallows the click.
            if (m_keyboard != null) {
                // suppress repeat click events
                return;
            }

            if (m_currentCategory != null) {
                m_currentCategory.SelectCategory(false);
            }
            m_currentCategory = category;

            m_waitingKeyboardToLoad = true;//set the variable to true so that we know that we are waiting to load a keyboard and user has not changed it.
            // Reports both a click and a view for the keyboard category, then waits for the
            // keyboard object in CreateKeyboard.
            GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
            TrackAnalyticsEvent();
            GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category);
            TrackAnalyticsEvent();
            StartCoroutine(CreateKeyboard(category));
        }

        /// <summary>
        /// Helper coroutine to generate keyboards
        /// </summary>
        /// <param name="category">reference to keyboard</param>
        private IEnumerator CreateKeyboard(SubjectPageCategory category) {
            // Polls once per frame until the keyboard object is available. There is no timeout.
            while(Keyboard.KeyboardObject == null)
            {
                yield return null;
            }

            // Builds only if no other category was clicked in the meantime and no keyboard exists
            // yet.
            if(m_waitingKeyboardToLoad == true && m_keyboard == null)
            {
                
                // Once the keyboard is created, the caret turns black, the category is selected,
                // the session is saved, other categories are hidden and the activity grid is
                // emptied.
                m_keyboard = Keyboard.Create( m_subjectPageController.gateKey).gameObject;
                SetCaret(category,true);
                if (m_currentCategory != null)
                {
                    m_currentCategory.SelectCategory(true);
                    UpdateSession();
                    HideAllNonCurrentCategory();
                }

                RecycleActivities();

            }
        }

        /// <summary>
        /// Handler for a category being clicked
        /// </summary>
        /// <param name="category">reference to category button</param>
        private void OnCategoryClicked(SubjectPageCategory category) {

            // Clearing the session data means later rebuilds scroll to the top instead of the
            // saved position.
            if (m_sessionManager != null && m_sessionData != null) {

                // Clear session data to reset the state of the UI after a user interaction
                m_sessionData = null;
            }

            if (m_subjectPageController != null && m_subjectSubCategoryPrefab != null && category != null) {

                // Clear all existing subcategories
                List<SubjectPageCategory> categories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
                // Cancels any keyboard still waiting to load and deletes an open one before
                // switching.
                m_waitingKeyboardToLoad = false;
                // Remove the keyboard
                if (m_keyboard != null) {
                    m_keyboard.GetComponent<Keyboard>().Delete();
                    m_keyboard = null;
                }
                m_currentCategory = category;
                category.SelectCategory(true);
                category.ShowSubcategories();
                // Category activities are shown first. If there are subcategories, the first one's
                // coroutine then replaces them in the same frame, since StartCoroutine runs each
                // one up to its first yield.
                StartCoroutine(ShowActivities(category, true));

                if (category.HasSubcategories) {//if current category has sub categories

                    List<SubjectPageSubCategory> subcategories = category.SubCategories;

                    foreach (SubjectPageSubCategory sub in subcategories) {

                        m_subjectSubcategoryContainer.gameObject.SetActive(true);

                        if (sub == category.FirstSubcategory) {
                            sub.SelectSubcategory(true);
                            StartCoroutine(ShowActivities(sub, true));
                        }
                        else {
                            // Every other subcategory of this category is deselected.
                            sub.SelectSubcategory(false);
                        }

                    }

                }
                else {
                    // With no subcategories, the subcategory strip is hidden.
                    m_subjectSubcategoryContainer.gameObject.SetActive(false);
                }

                // Reports the click first, then a view for the category, paired with its first
                // subcategory when it has one.
                GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, category);
                TrackAnalyticsEvent();
                if (category.HasSubcategories) {
                    GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category, category.FirstSubcategory);
                }
                else {
                    GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, category);
                }

                TrackAnalyticsEvent();




                // Arrow placed 
                SetCaret(category);
                // The caret moves to the category and other selected categories are hidden; that
                // step also saves the session.
                HideAllNonCurrentCategory();

            }
        }

        /// <summary>
        /// Handler to hide all subject page caregory buttons
        /// </summary>
        private void HideAllNonCurrentCategory()
        {
            // Deselects every selected category other than m_currentCategory and hides its
            // subcategories, then saves the session.
            List<SubjectPageCategory> categories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
            if(categories != null && categories.Count > 0)
            {
                for (int i = 0; i < categories.Count; ++i)
                {
                    SubjectPageCategory category = categories[i];
                    if(category != null && category != m_currentCategory  && category.selected)
                    {
                        category.HideSubcategories();
                        category.SelectCategory(false);
                    }
                }
            }
            

            UpdateSession();
        }

        /// <summary>
        /// Handler for subcategory clicked
        /// </summary>
        /// <param name="subcategory"></param>
        private void OnSubCategoryClicked(SubjectPageSubCategory subcategory) {

            // Same reset as for category clicks: the saved scroll position stops applying.
            if (m_sessionManager != null && m_sessionData != null) {

                // Clear session data to reset the state of the UI after a user interaction
                m_sessionData = null;
            }

            if (m_subjectPageController != null && subcategory != null && m_subjectSubCategoryPrefab != null) {

                // Walks every spawned subcategory, across all categories. The clicked one is
                // selected and its activities shown; all others are deselected.
                List<SubjectPageSubCategory> subCategories = m_subjectSubCategoryPrefab.GetSpawned<SubjectPageSubCategory>();
                if (subCategories != null && subCategories.Count > 0) {

                    for (int i = 0; i < subCategories.Count; ++i) {

                        SubjectPageSubCategory subCategory = subCategories[i];
                        if (subcategory != null) {

                            if (subcategory == subCategory) {


                                subcategory.SelectSubcategory(true);
                                StartCoroutine(ShowActivities(subcategory, true));

                                // Reports a click with no category, so the subcategory's id is
                                // used. It then reports a view for each selected category paired
                                // with this subcategory.
                                GenerateAnalyticID(AnalyticsEventTypeEnum.CLICK, null, subcategory);
                                TrackAnalyticsEvent();
                                List<SubjectPageCategory> subjectCategories = m_subjectCategoryPrefab.GetSpawned<SubjectPageCategory>();
                                for (int j = 0; j < subjectCategories.Count; j++) {

                                    if (subjectCategories[j].selected) {
                                        GenerateAnalyticID(AnalyticsEventTypeEnum.VIEW, subjectCategories[j], subcategory);
                                        TrackAnalyticsEvent();

                                    }
                                }

                            }
                            else {
                                subCategory.SelectSubcategory(false);
                            }
                        }
                    }
                }

            }

        }
        #endregion
    }
}
