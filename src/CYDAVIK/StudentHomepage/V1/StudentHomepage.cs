using CYDAVIK.Analytics;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    /// <summary>
    /// Is the instance of what the user will see on the device.
    /// Used for keeping line or create instances of the prefab.
    /// </summary>
    public class StudentHomepage : LandingPageBase, IAnalyticsItem
	{
		/// <summary>
		/// Is used for selecting which Preview Prefab Student Homepage Layout.
		/// </summary>
		public enum School {
			PRE_K,
			FIRST_GRADE,
            INTERNATIONAL
		}

		/// <summary>
		/// Fullpath file inside the Resources folder that will point to the Prefab Student Homepage us.
		/// </summary>
		const string PREFAB_HOMEPAGE_LAYOUT_US = "Views/Layouts/StudentHomepageLayoutUI";

		/// <summary>
		/// Fullpath file inside the Resources folder that will point to the Prefab Student Homepage international.
		/// </summary>
		const string PREFAB_HOMEPAGE_LAYOUT_INTERNATIONAL = "Views/Layouts/StudentHomepageLayoutUIInternational";

		/// <summary>
		/// The type of school to launched after bundle completion.
		/// </summary>
		public School m_schoolType;
        public MarketLocation m_location;


		[SerializeField]
		private string LAYOUT_OBJECT_NAME = "Layout";
		private Transform m_layout = null;

		// Analytics ---------------------------------------------
		[SerializeField]
		private AnalyticsEventTypeEnum        m_eventType;
		[SerializeField]
		private string                        m_analyticsId     = "{\"pageDetail\":\"native member::native student home::native student home::native student home\",\"pageArea\":\"native student home\"}";
		//---------------------------------------------------------

		public AnalyticsEventTypeEnum eventType { 
			get{
				return m_eventType;
			}
		}

		public string analyticsId{ 
			get{
				return m_analyticsId;
			}
		}

		void Start(){
			SetReady (true);
			// Without a persistent container or a last navigation record, the parent is disabled
			// on a later fixed update.
			if (PersistentContainer.instance == null ||
				PersistentContainer.instance.lastNavigatePersistentSceneSC == null) { 
				PersistentExtention.DisableParentInFixedUpdate (this);
			}
            // A last navigation to any scene other than StudentHomepageMain also disables the
            // parent, so this page stays hidden until navigation shows it.
            if (PersistentContainer.instance != null &&
                PersistentContainer.instance.lastNavigatePersistentSceneSC != null &&
                PersistentContainer.instance.lastNavigatePersistentSceneSC.scene != "StudentHomepageMain")
            {
                PersistentExtention.DisableParentInFixedUpdate(this);
            }

        }

        /// <summary>
        /// The gate lookup result is unused; reporting goes through this object's event type and
        /// analytics id.
        /// </summary>
        public void TrackAnalyticsEvent() {
			Gate gate = Gate.Find ();
			AnalyticsReporter.TrackItem(this);
		}

		/// <summary>
		/// Prepares the prefab instance to be used.
		/// </summary>
		/// <param name="type">Type of school/level chosen.</param>
		/// <returns>StudentHomepage instance prepared to be used.</returns>
        public static StudentHomepage Create(MarketLocation location, School type, Language language) {

            UnityEngine.Object asset = null; 
			// Every market other than US gets the international layout.
			bool isUs = location == MarketLocation.US;
			asset = ResourceLoader.Load (isUs ? PREFAB_HOMEPAGE_LAYOUT_US : PREFAB_HOMEPAGE_LAYOUT_INTERNATIONAL);

			// If the resource fails to load, the cast yields null and the else branch logs and
			// returns null.
			GameObject gobj = Instantiate (asset) as GameObject;
			if (gobj != null) {
				// The prefab must carry a StudentHomepage component, or the next line throws.
				StudentHomepage comp = gobj.GetComponent<StudentHomepage> ();
				comp.m_schoolType = type;
				comp.Localize (language);
                // The school type is assigned before Initialize, so the buttons see the chosen
                // level.
                comp.Initialize (gobj, location);
				return comp;
			} else {
				Debug.LogError ("Student homepage create failed!");
			}

			return null;
		}


        #region Analytics

		/// <summary>
		/// Static, so it is shared by every instance for the life of the app domain; only the very
		/// first enable skips the hide and re-show below.
		/// </summary>
		static bool firstTimeEnabled = true;
        private void OnEnable()
        {
            Canvas  canvas = this.GetComponent<Canvas>();
            GameObject cam = GameObject.Find("Main Camera");
            if(cam != null)
            {
                Camera c = cam.GetComponent<Camera>();
                if(canvas != null && c != null)
                {
                    canvas.worldCamera = c;
                }
            }
			// On later enables the progress indicator is hidden and the canvas, turned off in
			// OnDisable, comes back one frame later.
			if (!firstTimeEnabled) {
				Gate.Find().ToggleProgressIndicator(false);
				StartCoroutine (EnableCanvas(canvas));
			} else {
				firstTimeEnabled = false;
			}

        }

        private void OnDisable()
        {
            Canvas canvas = this.GetComponent<Canvas>();
            // GetComponent here returns null if the object has no Canvas, and this line would then
            // throw.
            canvas.enabled = false;
        }

		IEnumerator EnableCanvas(Canvas canvas){
			// Waiting until end of frame keeps the canvas hidden for the frame in which the page
			// is re-enabled.
			yield return new WaitForEndOfFrame ();
			canvas.enabled = true;
		}

        /// <summary>
        /// Inits the homepage layout based on location and school type.
        /// </summary>
        /// <param name="obj">Game object.</param>
        /// <param name="location">Location.</param>
		void Initialize(GameObject obj, MarketLocation location){
            // Only a direct child with this name is searched; if none exists, the buttons are left
            // uninitialised.
            m_layout = obj.transform.FindChild(LAYOUT_OBJECT_NAME);

            if (m_layout != null)
            {
                StudentHomepageButtonViewController[] buttons = m_layout.GetComponentsInChildren<StudentHomepageButtonViewController>();
                foreach (StudentHomepageButtonViewController button in buttons)
					button.Init(m_schoolType, location);
            }
		}
        #endregion

		void Localize(Language language)
		{
			// Selects the language globally on the translation manager, not only for this page.
			TranslationManager.instance.SelectLanguage(language);
		}

    }
}
