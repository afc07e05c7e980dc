/*
 * Builds and sets up a classroom UI screen for one of four classroom types. Create maps the type
 * to a prefab name and a bundle name and takes the prefab from an already loaded bundle. It makes
 * sure the shared sprite manager exists, instantiates the prefab, and then calls Initialize, which
 * fills the calendar, then the level badge, then the teacher. The calendar and the badge read
 * their sprites from that sprite manager, so it must exist before Initialize runs. Start keeps the
 * parent enabled only when the last persistent navigation went to ClassroomMain, and the class
 * reports itself to analytics as an IAnalyticsItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using  CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Bundles.V1B;
using  CYDAVIK.Sprites;
using CYDAVIK.Core.V1.Analytics;

namespace CYDAVIK.Classroom.V1 {
	public class Classroom : LandingPageBase, IAnalyticsItem {

		//Prefab names
		public static readonly string PREFAB_KINDER_NAME = "ClassroomKindergartenUI";
		public static readonly string PREFAB_1STGRADE_NAME = "Classroom1stGradeUI";
		public static readonly string PREFAB_INT_A_NAME = "ClassroomINT_A_UI";
		public static readonly string PREFAB_INT_B_NAME = "ClassroomINT_B_UI";
		public static readonly string LEVEL_PREFIX = "Level";
		//Common class bundles
		public static readonly string BUNDLE_1ST_PACKAGE_NAME = "Classroom_FirstGrade.unity3d";
		public static readonly string BUNDLE_K_PACKAGE_NAME = "Classroom_Kinder.unity3d";
		public static readonly string BUNDLE_INTA_PACKAGE_NAME = "ClassroomINT_A_UI.unity3d";
		public static readonly string BUNDLE_INTB_PACKAGE_NAME = "ClassroomINT_B_UI.unity3d";
		public static readonly string BUNDLE_ASSETS_PACKAGE_NAME = "Classroom_Assets.unity3d";
		public static readonly string BUNDLE_PACKAGE_NAME = "Classroom.unity3d";
		//Default sprite manager script name
		private static readonly string SPRITE_MANAGER = "SpriteManager_ClassroomResSprites";

		/// <summary>
		/// Chooses which prefab and bundle Create loads; the pairs are set in
		/// GetClassTypeDependentMembers.
		/// </summary>
		public enum Type {
			PRE_K,
			FIRST_GRADE,
			INT_A,
			INT_B
		}

		/// <summary>
		/// Create overwrites this after instantiation, and SetTeacher passes it on to
		/// TeacherManager.Create.
		/// </summary>
		[SerializeField]
		private Type m_type;

		/// <summary>
		/// Only US fills the calendar's text labels; any other location leaves them blank.
		/// </summary>
		[SerializeField]
		private MarketLocation m_location;

		[SerializeField]
		private Image m_calendar;

		[SerializeField]
		private Button m_whiteboard;

		[SerializeField]
		private Image m_levelIcon;

		[SerializeField]
		private List<Button> m_topButtons;

		[SerializeField]
		private string m_bgAudioKey;

		public string bgAudioKey {
			get {
				return m_bgAudioKey;
			}
		}

		public Type type { get { return m_type; } }

		/// <summary>
		/// Filled on the first InitializeCalendar call and reused on later calls, even if the month
		/// has changed since.
		/// </summary>
		private string m_monthName;
		private Teacher m_Teacher;

		[SerializeField]
		private AnalyticsEventTypeEnum m_eventType;
		[SerializeField]
		private string m_analyticsId = "{\"pageDetail\":\"native member::native classroom::native classroom::native classroom main\",\"pageArea\":\"native classroom\"}";

		public AnalyticsEventTypeEnum eventType {
			get  { return m_eventType;  }
		}

		public string analyticsId {
			get {
				return m_analyticsId;
			}
		}
		
		/// <summary>
		/// Hands this instance to AnalyticsReporter as an IAnalyticsItem, which exposes eventType
		/// and analyticsId.
		/// </summary>
		public void TrackAnalyticsEvent() {
			CYDAVIK.Core.V1.Gate.Gate gate = CYDAVIK.Core.V1.Gate.Gate.Find();
			AnalyticsReporter.TrackItem(this);
		}

		/// <summary>
		/// The two checks below cannot both be true, so the parent is disabled at most once here.
		/// It stays enabled only when a persistent container exists, it records a last navigation,
		/// and that navigation's scene is ClassroomMain.
		/// </summary>
		private void Start() {
			SetReady(true);
			if (CYDAVIK.Core.V1.Scenes.PersistentContainer.instance == null ||
				CYDAVIK.Core.V1.Scenes.PersistentContainer.instance.lastNavigatePersistentSceneSC == null){
				CYDAVIK.Core.V1.Scenes.PersistentExtention.DisableParentInFixedUpdate(this);
			}
			if (CYDAVIK.Core.V1.Scenes.PersistentContainer.instance != null && CYDAVIK.Core.V1.Scenes.PersistentContainer.instance.lastNavigatePersistentSceneSC != null &&
			    CYDAVIK.Core.V1.Scenes.PersistentContainer.instance.lastNavigatePersistentSceneSC.scene != "ClassroomMain"){
				CYDAVIK.Core.V1.Scenes.PersistentExtention.DisableParentInFixedUpdate(this);
			}
		}
		 
		/// <summary>
		/// Hides the gate's progress indicator each time the page is enabled, except while
		/// ClassroomControl still reports its first-time enable.
		/// </summary>
		private void OnEnable() {
			if(!ClassroomControl.Find().firstTimeEnabled)
				CYDAVIK.Core.V1.Gate.Gate.Find().ToggleProgressIndicator(false);
		}

		/// <summary>
		/// The defaults give level "01", so the badge looks up sprite "Level01".
		/// </summary>
		public void Initialize(string level = "01", string teacherName = "TEACHER_WHITE", string teacherAudio = "WELCOME_START_NEXT_LESSON")
		{
			InitializeCalendar();
			SetLevel(level);
			SetTeacher(teacherName, teacherAudio);
		}

		/// <summary>
		/// If the current teacher's TeacherType name matches teacherName, it is kept and only
		/// re-initialised with the new audio. Otherwise it is replaced by a new teacher under this
		/// RectTransform. With no tracked teacher, every Teacher child, inactive ones included, is
		/// queued for destruction. Destroy only takes effect at the end of the frame, so those
		/// children still exist while the new one is created.
		/// </summary>
		public void SetTeacher(string teacherName = "TEACHER_WHITE", string teacherAudio = "WELCOME_START_NEXT_LESSON")
		{
			if(m_Teacher != null){
				if (m_Teacher.TeacherType.ToString() != teacherName) {
					//2015/10/13 排除異常呼叫Destory時物件實例尚未完全初始化情形
					DestroyImmediate(m_Teacher.gameObject);
					m_Teacher = TeacherManager.Create(teacherName, m_type, GetComponent<RectTransform>(), teacherAudio);
				} else {
					m_Teacher.Init(teacherAudio);
				}
			} else {
				Teacher [] items = gameObject.GetComponentsInChildren<Teacher> (true);
				for (int i = 0; i < items.Length; i++) {
					GameObject item = items [i].gameObject;
					Destroy (item);
				}

				m_Teacher = TeacherManager.Create(teacherName, m_type, GetComponent<RectTransform>(), teacherAudio);
			}
		}

		/// <summary>
		/// Logs an error and returns null when the class bundle is not loaded or the prefab does
		/// not instantiate. The default teacherAudio here is empty, unlike the default in
		/// Initialize.
		/// </summary>
		public static Classroom Create(Type classroomType = Type.PRE_K, MarketLocation location = MarketLocation.US, string level = "01", string teacherName = "TEACHER_WHITE", string teacherAudio = ""){
			Debug.Log("Creating Classroom Now.");
			GameObject prefab = null;
			string uiPrefabName, bundlePackageName;
			GetClassTypeDependentMembers(classroomType, out uiPrefabName, out bundlePackageName);
			//Get bundle with specialized class UI
			BundlePackage package = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(bundlePackageName);
			if (package != null) {
				//Create Class UI
				prefab = package.GetAsset(uiPrefabName) as GameObject;
			} else {
				Debug.LogError("Assets bundle is not loaded correctly.");
			}
            
			//Load sprites managers
			BundlePackage assetBundlePackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(BUNDLE_ASSETS_PACKAGE_NAME);
			if (assetBundlePackage != null) {
                var sprites = SpritesManager.Find(SPRITE_MANAGER);
                if (sprites == null) {
					Instantiate(assetBundlePackage.GetAsset(SPRITE_MANAGER));
				}
			}

			Debug.Log("Instantiating classroom object");
			GameObject  go = prefab != null ? Instantiate(prefab) as GameObject : null;
			Debug.Log("Done instantiating classroom object");
			if (go != null) {
				Classroom classroom = go.GetComponent<Classroom>();
				// These must be set before Initialize, because the calendar reads m_location and
				// the teacher creation reads m_type.
				classroom.m_type = classroomType;
				classroom.m_location = location;
				classroom.Initialize(level, teacherName, teacherAudio);
				return classroom;
			}
				
			Debug.LogError("Classroom create failed!");

			return null;
		}

		//Return class-dependent values based on class type
		private static void GetClassTypeDependentMembers(Type classroomType, out string uiPrefabName, out string bundlePackageName) {
			uiPrefabName = string.Empty;
			bundlePackageName = string.Empty;
			
			switch (classroomType) {
			case Type.FIRST_GRADE: {
					uiPrefabName = Classroom.PREFAB_1STGRADE_NAME;
					bundlePackageName = Classroom.BUNDLE_1ST_PACKAGE_NAME;	
				}
				break;
			case Type.PRE_K: {
					uiPrefabName = Classroom.PREFAB_KINDER_NAME;
					bundlePackageName = Classroom.BUNDLE_K_PACKAGE_NAME;
				}
				break;
			case Type.INT_A: {
					uiPrefabName = Classroom.PREFAB_INT_A_NAME;
					bundlePackageName = Classroom.BUNDLE_INTA_PACKAGE_NAME;
				}
				break;
			case Type.INT_B:{
					uiPrefabName = Classroom.PREFAB_INT_B_NAME;
					bundlePackageName = Classroom.BUNDLE_INTB_PACKAGE_NAME;
				}
				break;
			}
		}

		/// <summary>
		/// Does nothing when no icon is assigned. "00" hides the badge; any other value is appended
		/// to "Level", so "03" looks up sprite "Level03" and resizes the icon to that sprite's
		/// rect.
		/// </summary>
		public void SetLevel(string level) {
			if (m_levelIcon != null) {
				if (level == "00") {					
					m_levelIcon.enabled = false;
				} else {
					m_levelIcon.enabled = true;
					//Bundle package asset
					Sprite levelSprite = SpritesManager.Find(SPRITE_MANAGER).GetSprite(LEVEL_PREFIX + level);
					if (levelSprite != null) {
						m_levelIcon.sprite = levelSprite;
						//SpriteManager bundle sprites does not have correct size - it is reset by hand here
						m_levelIcon.rectTransform.sizeDelta = new Vector2(levelSprite.rect.width, levelSprite.rect.height);
					} else {
						Debug.LogError("Can't load sprite: " + (LEVEL_PREFIX + level));
					}

				}
			}
		}

		/// <summary>
		/// Turns DateTime.Now.Month (always 1 to 12) into an English month name; the same name is
		/// used as the calendar sprite key.
		/// </summary>
		private static string GetMonthName() {
			string result;
            switch (DateTime.Now.Month) {
				case 1: {
						result = "January";
					}
					break;
				case 2: {
						result = "February";
					}
					break;
				case 3: {
						result = "March";
					}
					break;
				case 4: {
						result = "April";
					}
					break;
				case 5: {
						result = "May";
					}
					break;
				case 6: {
						result = "June";
					}
					break;
				case 7: {
						result = "July";
					}
					break;
				case 8: {
						result = "August";
					}
					break;
				case 9: {
						result = "September";
					}
					break;
				case 10: {
						result = "October";
					}
					break;
				case 11: {
						result = "November";
					}
					break;
				case 12: {
						result = "December";
					}
					break;
				default: {
						result = string.Empty;
					}
					break;
			}
			return result;
		}

		/// <summary>
		/// The month sprite is set only when the assets bundle is loaded. The text goes into
		/// sibling children of the calendar image named day, month, date and year.
		/// </summary>
		private void InitializeCalendar() {
			if (string.IsNullOrEmpty(m_monthName)) {
				m_monthName = GetMonthName();
			}
			
			// set calendar based-on current date and location
			if (m_calendar != null) {
				BundlePackage bundlePackage = null;
				bundlePackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(BUNDLE_ASSETS_PACKAGE_NAME);
				
				if (bundlePackage != null) {
					m_calendar.sprite = SpritesManager.Find(SPRITE_MANAGER).GetSprite (m_monthName);
				} else {
					Debug.LogError("Assets bundle is not loaded correctly.");
				}
			}

			string dayOfWeek = string.Empty;
			string monthName = string.Empty;
			string dayOfMonth = string.Empty;
			string year = string.Empty;
			// DayOfWeek.ToString gives the English enum name, such as Tuesday. Day is not
			// zero-padded, so the 5th shows as "5".
			if (m_location == MarketLocation.US) {
				dayOfWeek = DateTime.Now.DayOfWeek.ToString();
				monthName = m_monthName;
				dayOfMonth = DateTime.Now.Day.ToString();
				year = DateTime.Now.Year.ToString();
			}

			Transform item = null;

			// Any missing sibling label is skipped, so a prefab can omit some of the fields.
			item = m_calendar.transform.parent.FindChild("day");
			if (item != null) {
				item.GetComponent<Text>().text = dayOfWeek;
			}
			item = m_calendar.transform.parent.FindChild("month");
			if (item != null) {
				item.GetComponent<Text>().text = monthName;
			}
			item = m_calendar.transform.parent.FindChild("date");
			if (item != null) {
				item.GetComponent<Text>().text = dayOfMonth;
			}
			item = m_calendar.transform.parent.FindChild("year");
			if (item != null) {
				item.GetComponent<Text>().text = year;
			}
		}
	}
}
