/*
 * Opens Basics subpages by type. Each type maps to a payload JSON name and a bundle name; the
 * payload is fetched from the CDN, a page-view analytics item is sent, and the bundle's prefab is
 * instantiated under SceneController and filled through ISubpage. The manager, made by Create,
 * keeps a trail of opened types in m_pagesList. A back action on the Gate action stack walks that
 * trail backwards, and the trail is saved as JSON in PlayerPrefs so VerifyLastSubpage can reopen
 * the last page on a back navigation. A translation observer refetches the payload in the new
 * language and re-initializes the live subpage.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Gate;
using Core.Localization.LinguaFranca.Editor;
using Core.Localization.LinguaFranca.Runtime;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.Analytics;
using UnityEngine.UI;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.BasicsSubpages;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using System.Collections;


namespace CYDAVIK.BasicsSubpages.MonoMVC.V1
{
	public class BasicSubpageManagerMVC : MonoBehaviour {

		/// <summary>
		/// Json.NET stores these as their integer values in the PlayerPrefs trail, so reordering
		/// members changes what a saved trail reopens. ShowSubpage maps MY_CARDS to no names, so it
		/// throws; NONE only hides the progress indicator.
		/// </summary>
		public enum BasicsSubpageTypes {
			 NONE = -1, ALPHABET, WORD_FAMILIES, SIGHT_WORDS, SIGHT_WORDS_BEGINNER, SIGHT_WORDS_INTERMEDIATE, SIGHT_WORDS_ADVANCED, BOOKS, NUMBERS_1_10, NUMBERS_11_20, NUMBERS_21_100, SHAPES, 
			 ANIMATIONS, MY_CARDS, GAMES, TOPICS, COLORS, NUMBERS, FAMILY, MUSIC, SPORTS, ENGLISH_SOUNDS
		}

		private const string INSTANCE_NAME = "BasicSubpageManager";
		private const string CONTAINER_NAME = "SceneController";
		/// <summary>
		/// PlayerPrefs key for the JSON list of opened subpage types, e.g. [0,10] for ALPHABET then
		/// SHAPES.
		/// </summary>
		private const string SUBPAGE_PLAYER_PREFS = "SUBPAGE_PLAYER_PREFS";

		public Language CurrentLanguage { get; private set; }
		
		private static BasicSubpageManagerMVC m_instance;
		public static BasicSubpageManagerMVC Instance { get { return m_instance; } set { m_instance = value; } }

        /// <summary>
        /// Static, so the live subpage object is shared by any manager instance; OnPrefabLoaded
        /// replaces it and the last back step destroys it.
        /// </summary>
        private static GameObject m_subpageInstance;
		/// <summary>
		/// When true, OnDestroy deletes the saved trail; only an activity click sets it false, so
		/// the trail survives leaving the scene for an activity.
		/// </summary>
		private bool m_shouldClearPrefs = false;
		private string m_jsonName;
		private string m_payloadName;
		private string m_bundleName;
		private SceneLoader m_sceneLoader;
		/// <summary>
		/// Type opened last, NONE after the final back step; OnActivityWasClicked adds it to the
		/// trail.
		/// </summary>
		private BasicsSubpageTypes m_currentPageType = BasicsSubpageTypes.NONE;
        private Dictionary<string, string> m_sceneArgs = new Dictionary<string, string>();
        private ISubpage m_currentSubPage;
        /// <summary>
        /// Language the subpage was last loaded in or switched to; ToggleTranslation ignores
        /// notices for that same language.
        /// </summary>
        private Language m_changingToLang;
	    private Coroutine m_changeLanguageCoroutine;
		/// <summary>
		/// Navigation trail whose last entry is the page on screen; entries stay unique because
		/// ShowSubpage adds only absent types.
		/// </summary>
		private List<BasicsSubpageTypes> m_pagesList = new List<BasicsSubpageTypes>();
		/// <summary>
		/// Payload of the subpage on screen; it is set before the prefab is requested so
		/// OnPrefabLoaded reads the matching one.
		/// </summary>
		private BasicsSubpageInfoPayload m_payload;
        private float m_escapeKeyLastTime;


		/// <summary>
		/// Needs a GameObject named SceneController in the scene, otherwise the .transform access
		/// on the null Find result throws; the new object keeps its local transform and becomes
		/// Instance.
		/// </summary>
		public static void Create() {
			var go = new GameObject();
            go.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
			go.name = INSTANCE_NAME;
			m_instance = go.AddComponent<BasicSubpageManagerMVC>();
		}
	
		private void Awake() {
			LandingPageIC.OnActivityWasClicked += OnActivityWasClicked;

			m_shouldClearPrefs = true;
		}
	
		private void Start() {			
			m_sceneLoader = SceneLoader.Find();
			m_shouldClearPrefs = true;
		}

		/// <summary>
		/// Removes the activity-click handler and the translation observer, and drops the saved
		/// trail unless an activity click asked to keep it.
		/// </summary>
		private void OnDestroy() {
			LandingPageIC.OnActivityWasClicked -= OnActivityWasClicked;

			if (m_shouldClearPrefs) {
				PlayerPrefs.DeleteKey(SUBPAGE_PLAYER_PREFS);
				PlayerPrefs.Save();
			}

			global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.m_observerDelegates -= ToggleTranslation;
            StopAllCoroutines();
		}

        /// <summary>
        /// Called through the TranslationManager observer list that OnPrefabLoaded joins. A
        /// language change stops any unfinished switch first, so only the latest language's payload
        /// reaches the subpage.
        /// </summary>
        void ToggleTranslation(Language language)
        {
            if(m_subpageInstance == null)
            {
                return;
            }

            // Unity's equality reports a destroyed component as null, which catches a manager that
            // is gone but still subscribed.
            if (this == null)
            {
                return;
            }

			if(language != m_changingToLang)
			{
				if(m_changeLanguageCoroutine != null)
				{
					StopCoroutine(m_changeLanguageCoroutine);
                    m_changeLanguageCoroutine = null;
				}

				m_changeLanguageCoroutine = StartCoroutine(BeginChangingSubpageLanguage(language));
				// Logs the old language then the new one, since the assignment comes after.
				print("changing from " + m_changingToLang + " to " + language);
				CurrentLanguage = m_changingToLang = language;
			}
        }

        /// <summary>
        /// Uses m_jsonName of the page on screen, so it refetches that page's payload in lang, e.g.
        /// alphabet_payload_cn for zh_CN, then reruns Initialize and SetContent on the existing
        /// subpage without reloading the bundle.
        /// </summary>
        IEnumerator BeginChangingSubpageLanguage(Language lang)
        {
            GetPayload(lang);

            // The request URL is the CDN root, a slash, and the path MainController gives for the
            // payload name.
            string url = MainController.instance.GetPayloadPath(m_payloadName);
            string cdnContentUrl = CYDAVIK.Core.V1.Gate.Gate.Find().GetResource("api_domains", "cdn_content_root_url");

            WWW requestWWW = new WWW(cdnContentUrl + "/" + url);
            yield return requestWWW;

            // Analytics and content use p_payload; a failed or empty response leaves it null and
            // the content step is skipped.
            BasicsSubpageInfoPayload p_payload = JsonConvert.DeserializeObject<BasicsSubpageInfoPayload>(requestWWW.text);
			Debug.Log(JsonConvert.SerializeObject(p_payload));

            //send analytics
            if (p_payload != null && p_payload.analyticsPageView != null && p_payload.analyticsPageView.Count > 0)
            {
				// Only the first page-view entry is reported; null or empty fields become empty
				// strings so every key is present.
				Dictionary<string, string> analyticsDict = new Dictionary<string, string>
				{
					{ "url", string.IsNullOrEmpty(p_payload.analyticsPageView[0].url) ? string.Empty : p_payload.analyticsPageView[0].url },
					{ "pageArea", string.IsNullOrEmpty(p_payload.analyticsPageView[0].area) ? string.Empty : p_payload.analyticsPageView[0].area },
					{ "pageWall", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_wall) ? string.Empty : p_payload.analyticsPageView[0].page_wall },
					{ "pageCategory", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_category) ? string.Empty : p_payload.analyticsPageView[0].page_category },
					{ "pageSection", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_section) ? string.Empty : p_payload.analyticsPageView[0].page_section },
					{ "pageDetail", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_detail) ? string.Empty : p_payload.analyticsPageView[0].page_detail }
				};

				string jsonString = JsonConvert.SerializeObject(analyticsDict);

                // Constructing the item reports it, so nothing more is done with it.
                BasicsAnalyticsItem analytics = new BasicsAnalyticsItem(AnalyticsEventTypeEnum.VIEW, jsonString);
            }

            if (p_payload == null)
            {
                Debug.LogError("Subpage payload could not be loaded, cannot translate.");
                yield break;
            }

            // A back step may have destroyed the subpage while the download ran.
            if (m_subpageInstance != null)
            {
                m_payload = p_payload;
                ISubpage subpage = (ISubpage)m_subpageInstance.GetComponent(typeof(ISubpage));
                subpage.Initialize(m_payload);
                subpage.SetContent(m_payload.content);
            }
            else
            {
                Debug.LogError("Subpage has been destroyed, cannot translate.");
            }

            yield return null;
        }
		
		/// <summary>
		/// Makes sure the page on screen is in the trail and keeps the trail past OnDestroy, so
		/// VerifyLastSubpage can reopen it on return.
		/// </summary>
		private void OnActivityWasClicked() {
            if (!m_pagesList.Contains(m_currentPageType) &&
                m_currentPageType != BasicsSubpageTypes.NONE)
            {
                m_pagesList.Add(m_currentPageType);
            }

			m_shouldClearPrefs = false;
			UpdatePlayerPrefs();
        }
		
		/// <summary>
		/// Consumes the Gate navigation parameters. Only a "back" value parsing as true, with a
		/// saved trail, reopens the last saved page and returns true; a missing or unparsable value
		/// leaves backValue false. An empty trail, a NONE entry, or a trail deserializing to null
		/// return false.
		/// </summary>
		public bool VerifyLastSubpage() {
		
		bool backValue = false;
		Dictionary<string, string> navParams = CYDAVIK.Core.V1.Gate.Gate.Find().ConsumeNavigationParams();
		string navString = null;
		
		if (navParams != null && navParams.TryGetValue ("back",out navString))
		{
			if (!string.IsNullOrEmpty(navString)) {
				Boolean.TryParse(navString, out backValue);
			}
		}
		
		if(backValue && PlayerPrefs.HasKey(SUBPAGE_PLAYER_PREFS)) {
			m_pagesList = JsonConvert.DeserializeObject<List<BasicsSubpageTypes>>(PlayerPrefs.GetString(SUBPAGE_PLAYER_PREFS));
			if(m_pagesList != null)
			{
				Debug.Log("VerifyLastSubpage, m_pagesList = " + m_pagesList.Count);
				if(m_pagesList.Count > 0) {
					// The entry is removed before the section is shown because ShowSubpage re-adds
					// it when absent, leaving it last in the trail.
					BasicsSubpageTypes p_type = m_pagesList[m_pagesList.Count - 1];
					m_pagesList.RemoveAt(m_pagesList.Count - 1);
					// Passing false pushes a back action only when the trail is now empty, that is
					// when the saved trail held one entry.
					ShowSubpage(p_type, false);
					
					if(p_type != BasicsSubpageTypes.NONE) {
						return true;
					}
				}
			} else {
				Debug.LogError(string.Format("Failed converting {0} to list of subpages names", PlayerPrefs.GetString(SUBPAGE_PLAYER_PREFS)));
			}
		}	
			return false;
		}

        /// <summary>
        /// Parses case-insensitively, so "shapes" opens SHAPES, and a numeric string such as "10"
        /// also gives SHAPES. Any exception from the opening call, such as the one MY_CARDS raises,
        /// is logged and returns false.
        /// </summary>
        public bool ShowSubpage(string subpageName)
        {
            //null check
            if(string.IsNullOrEmpty(subpageName))
            {
                Debug.LogError("Trying to load a subpage with an empty/null name.");
                return false;
            }

            //try convert string to enum
            try
            {
                BasicsSubpageTypes pageType = (BasicsSubpageTypes)Enum.Parse(typeof(BasicsSubpageTypes), subpageName, true);
                ShowSubpage(pageType);
            }
            catch(System.ArgumentException)
            {
                Debug.LogError("Invalid conversion from string to enum BasicSubpageManagerMVC.BasicsSubpageTypes.");
                return false;
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
                return false;
            }

            return true;
        }
		
		/// <summary>
		/// Sets the json and bundle names and derives m_payloadName. It pushes a back action when
		/// this opens the first page outside a back step, appends the type to the trail, then
		/// starts the load. The NUMBERS types share numbers_subpage_basics and differ only by
		/// payload.
		/// </summary>
		public void ShowSubpage(BasicsSubpageTypes p_type, bool p_fromBackButton = false) {

            Debug.Log("ShowSubpage, p_type = " + p_type);

			switch (p_type) {
				case BasicsSubpageTypes.ALPHABET:
					m_jsonName = "alphabet_payload";
					m_bundleName = "alphabet_subpage_basics";
					break;
				case BasicsSubpageTypes.WORD_FAMILIES:
					m_jsonName = "wordfamilies_payload";
					m_bundleName = "wordfamilies_subpage_basics";
					break;
				case BasicsSubpageTypes.SIGHT_WORDS:
					m_jsonName = "sightwords_payload";
					m_bundleName = "sightwords_subpage_basics";
					break;
				case BasicsSubpageTypes.SIGHT_WORDS_BEGINNER:
					m_jsonName = "sightwords_beginner_payload";
					m_bundleName = "sightwords_beginner_subpage_basics";
					break;
				case BasicsSubpageTypes.SIGHT_WORDS_INTERMEDIATE:
					m_jsonName = "sightwords_intermediate_payload";
					m_bundleName = "sightwords_intermediate_subpage_basics";
					break;
				case BasicsSubpageTypes.SIGHT_WORDS_ADVANCED:
					m_jsonName = "sightwords_advanced_payload";
					m_bundleName = "sightwords_advanced_subpage_basics";
					break;
				case BasicsSubpageTypes.BOOKS:
					m_jsonName = "books_payload";
					m_bundleName = "books_subpage_basics";
					break;
				case BasicsSubpageTypes.NUMBERS_1_10:
					m_jsonName = "num1to10_payload";
					m_bundleName = "numbers_subpage_basics";
					break;
				case BasicsSubpageTypes.NUMBERS_11_20:
					m_jsonName = "num11to20_payload";
					m_bundleName = "numbers_subpage_basics";
					break;
				case BasicsSubpageTypes.NUMBERS_21_100:
					m_jsonName = "num21to100_payload";
					m_bundleName = "numbers_subpage_basics";
					break;
				case BasicsSubpageTypes.SHAPES:
					m_jsonName = "shapes_payload";
					m_bundleName = "shapes_subpage_basics";
					break;
				case BasicsSubpageTypes.ANIMATIONS:
					m_jsonName = "animations_payload";
					m_bundleName = "animations_subpage_basics";
					break;
				case BasicsSubpageTypes.MY_CARDS:
					m_jsonName = null;
					m_bundleName = null;
					break;
				case BasicsSubpageTypes.GAMES:
					m_jsonName = "games_payload";
					m_bundleName = "games_subpage_basics";
					break;
				case BasicsSubpageTypes.TOPICS:
					m_jsonName = "topics_payload";
					m_bundleName = "topics_subpage_basics";
					break;
				case BasicsSubpageTypes.ENGLISH_SOUNDS:
					m_jsonName = "englishsounds_payload";
					m_bundleName = "english_sounds_subpage_basics";
					break;
				case BasicsSubpageTypes.COLORS:
					m_jsonName = "colors_payload";
					m_bundleName = "color_subpage_basics";
					break;
				case BasicsSubpageTypes.NUMBERS:
					m_jsonName = "numbers_payload";
					m_bundleName = "numbers_subpage_basics";
					break;
				case BasicsSubpageTypes.FAMILY:
					m_jsonName = "family_payload";
					m_bundleName = "family_subpage_basics";
					break;
				case BasicsSubpageTypes.MUSIC:
					m_jsonName = "music_payload";
					m_bundleName = "music_subpage_basics";
					break;
				case BasicsSubpageTypes.SPORTS:
					m_jsonName = "sports_payload";
					m_bundleName = "sports_subpage_basics";
					break;
				case BasicsSubpageTypes.NONE:
					CYDAVIK.Core.V1.Gate.Gate.Find().ToggleProgressIndicator(false);
					return;
			}
				
			// Must follow the switch, since the payload name is built from m_jsonName.
			GetPayload(MainController.instance.Language);

			// MY_CARDS nulls both names and lands here; the throw comes before the trail or the
			// back stack is touched.
			if(string.IsNullOrEmpty(m_bundleName) && string.IsNullOrEmpty(m_jsonName)) {
				throw new Exception("No subpage content found");
			}

			// Only the first page of a trail pushes a back action here; later pages rely on each
			// back step pushing its own replacement.
			if (!p_fromBackButton && m_pagesList.Count == 0)
            {
                StackAction a = new StackAction(null, delegate(StackAction action)
                {
                    m_instance.OnBackButtonClicked(action);
                }, null);
                CYDAVIK.Core.V1.Gate.Gate.Find().actionStack.Push(a);
			}

			if(!m_pagesList.Contains(p_type)) {
				m_pagesList.Add(p_type);
			}

			// load prefab bundle
			StartCoroutine(CreateSubpageCoroutine(m_bundleName, m_payloadName));

			m_currentPageType = p_type;
			// Records the app language as both current and last switched-to, so a translation
			// notice for the same language is ignored.
			CurrentLanguage = m_changingToLang = MainController.instance.Language;
		}	
		
		/// <summary>
		/// Downloads the payload named by m_payloadName and reports its page view. It then loads
		/// bundleName and asks the bundle's first package for the prefab named after
		/// payload.subpageName; success ends in OnPrefabLoaded.
		/// </summary>
		private IEnumerator CreateSubpageCoroutine(string bundleName, string p_payloadName) {
			Debug.Log("CreateSubpageCoroutine, bundleName = " + bundleName);

            string url = MainController.instance.GetPayloadPath(m_payloadName);
            string cdnContentUrl = CYDAVIK.Core.V1.Gate.Gate.Find().GetResource("api_domains", "cdn_content_root_url");

            WWW payloadLoader = new WWW(cdnContentUrl + "/" + url);
            yield return payloadLoader;
			BasicsSubpageInfoPayload p_payload = JsonConvert.DeserializeObject<BasicsSubpageInfoPayload>(payloadLoader.text);
			Debug.Log(JsonConvert.SerializeObject(p_payload));
			
			//send analytics
            if (p_payload != null && p_payload.analyticsPageView != null && p_payload.analyticsPageView.Count > 0)
			{
				Dictionary<string, string> analyticsDict = new Dictionary<string, string>
				{
					{ "url", string.IsNullOrEmpty(p_payload.analyticsPageView[0].url) ? string.Empty : p_payload.analyticsPageView[0].url },
					{ "pageArea", string.IsNullOrEmpty(p_payload.analyticsPageView[0].area) ? string.Empty : p_payload.analyticsPageView[0].area },
					{ "pageWall", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_wall) ? string.Empty : p_payload.analyticsPageView[0].page_wall },
					{ "pageCategory", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_category) ? string.Empty : p_payload.analyticsPageView[0].page_category },
					{ "pageSection", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_section) ? string.Empty : p_payload.analyticsPageView[0].page_section },
					{ "pageDetail", string.IsNullOrEmpty(p_payload.analyticsPageView[0].page_detail) ? string.Empty : p_payload.analyticsPageView[0].page_detail }
				};

				string jsonString = JsonConvert.SerializeObject(analyticsDict);
				
				BasicsAnalyticsItem analytics = new BasicsAnalyticsItem(AnalyticsEventTypeEnum.VIEW, jsonString);
			}

			// No payload means OnPrefabLoaded, which otherwise hides the progress indicator, will
			// not run, so it is hidden here.
			if (p_payload == null)
			{
				Debug.LogError("Subpage payload could not be loaded.");
				CYDAVIK.Core.V1.Gate.Gate.Find().ToggleProgressIndicator(false);
				yield break;
			}

			//Convert to bundle prefab
				
			string prefabName = p_payload.subpageName + "page_monoMVC_prefab_basicssubpages";

			Debug.Log("Starting to download bundles:" + bundleName);

            string bundlePath = CYDAVIK.Core.V1.Gate.Gate.Find().GetResource("api_domains", "cdn_content_root_url") + "/" + MainController.instance.BundlePath[bundleName];

            BundledSystemContainer bsc = MainController.instance.BundleInfo[bundleName];
            // m_payload is replaced only once the bundle has loaded, so the page on screen keeps
            // its payload until the new prefab is requested.
            BundleLoadTool.instance.LoadBundle(bsc, bundlePath, delegate()
             {
                 m_payload = p_payload;
                 // Takes the prefab from the first package listed in the bundle manifest.
                 BundlePackage package = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(MainController.instance.BundleInfo[bundleName].m_manifest.m_packages[0].m_packageName);
                 BundleUtils.PrintBundleContent(package);
                 Debug.Log("Trying to get " + prefabName);
                 package.GetAsset<GameObject>(prefabName, OnPrefabLoaded, OnPrefabFail, false);
             }, null,
             delegate()
             {
                 Debug.Log("Fail to load bundle");
             });
			yield return null;
		}

		/// <summary>
		/// Pops one step of the trail. With [ALPHABET, SHAPES] it removes both and reopens ALPHABET
		/// as a back step, which re-adds it to give [ALPHABET]; it then pushes the next back action
		/// itself, since ShowSubpage skips that for back steps. With one entry it destroys the
		/// subpage, empties the trail, returns to the landing page and pushes nothing.
		/// </summary>
		private void OnBackButtonClicked(StackAction action)
		{
			Debug.Log("m_pagesList.Count = " + m_pagesList.Count, this);
            // Stops the leaving page's title sound before it is replaced or destroyed.
            if (m_subpageInstance != null)
            {
                SubpageTitleSound titleSoundComponent = m_subpageInstance.GetComponent<SubpageTitleSound>();
                titleSoundComponent.Pause();
            }
			if(m_pagesList.Count > 1)
            {
				BasicsSubpageTypes p_type = m_pagesList[m_pagesList.Count - 2];
				m_pagesList.RemoveRange(m_pagesList.Count - 2, 2);
				ShowSubpage(p_type, true);
				StackAction a = new StackAction(null, delegate(StackAction action2)
                {
                    m_instance.OnBackButtonClicked(action2);
                }, null);
                
				CYDAVIK.Core.V1.Gate.Gate.Find().actionStack.Push(a);
			} else if(m_pagesList.Count > 0)
            {
				if(m_subpageInstance != null)
                {
					GameObject.Destroy(m_subpageInstance);
					m_subpageInstance = null;
				}
				m_pagesList.RemoveAt(m_pagesList.Count - 1);
				m_currentPageType = BasicsSubpageTypes.NONE;
				BasicLandingPageManagerMVC.Instance.OnAllSubpagesClosed();
			}

			// Saves the shortened trail in every case, including an empty one.
			UpdatePlayerPrefs();
		}
		
		/// <summary>
		/// Writes the trail as a JSON array of enum integers and flushes PlayerPrefs at once.
		/// </summary>
		private void UpdatePlayerPrefs() {
			PlayerPrefs.SetString(SUBPAGE_PLAYER_PREFS, JsonConvert.SerializeObject(m_pagesList));
			PlayerPrefs.Save();
		}
		
		//Events
		private void OnPrefabLoaded(GameObject p_prefab) {
			GameObject lastSubpageInstance = null;
            if (m_subpageInstance != null)
            {
                lastSubpageInstance = m_subpageInstance;
                m_subpageInstance = null;
            }
                
            m_subpageInstance = Instantiate(p_prefab);

            m_subpageInstance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
            m_subpageInstance.name = m_payload.subpageType;

			//safety check
            string title = string.Empty;
            if (m_subpageInstance.GetComponentInChildren<Text>() && m_subpageInstance.GetComponentInChildren<Text>())
            {
                title = m_subpageInstance.GetComponentInChildren<Text>().text;
            }

            ISubpage subpage = (ISubpage)m_subpageInstance.GetComponent(typeof(ISubpage));
            subpage.Initialize(m_payload);
            subpage.SetContent(m_payload.content);
            subpage.SetTitleString(title);
			
			// Joins the translation observers once a subpage exists, since ToggleTranslation acts
			// on m_subpageInstance.
			global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.m_observerDelegates += ToggleTranslation;

			if(lastSubpageInstance != null)
            {
				GameObject.Destroy(lastSubpageInstance);
			}

            CYDAVIK.Core.V1.Gate.Gate.Find().ToggleProgressIndicator(false);
		}

		private void OnPrefabFail(string p_error) {
			Debug.Log("BasicSubpageManagerMVC, p_error = " + p_error);
		}
		
		/// <summary>
		/// Only zh_CN gets a suffixed name, so alphabet_payload becomes alphabet_payload_cn; every
		/// other language uses m_jsonName unchanged.
		/// </summary>
		private void GetPayload(Language lang) {
			if(lang == Language.zh_CN) {
				m_payloadName = m_jsonName + "_cn";
			} else {
				m_payloadName = m_jsonName;
			}
		}		
		
		
	}
}
