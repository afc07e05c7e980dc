/*
 * Loads a landing-page prefab from an asset bundle, downloads a JSON payload from the CDN, and
 * fills two sections of subpage views from it. Create stores the market and bundle in static
 * fields and requests the US or international prefab. OnPrefabLoaded instantiates the prefab
 * hidden at alpha 0 under the scene container, sets the static Instance and calls Initialize,
 * which starts the LoadPayload coroutine. Once the download succeeds,
 * GetBasicsLandingInfoCompleted deserializes the payload, creates the subpage manager, may open a
 * requested or last-visited subpage, and shows the landing page only when no subpage opened.
 * OnAllSubpagesClosed shows it again.
 */
using CYDAVIK.BasicsLandingPage.V1.Payload;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
    public class BasicLandingPageManagerMVC : MonoBehaviour
    {
        #region Attributes
        /// <summary>
        /// Create picks between these two prefab names: the US one for MarketLocation.US and the
        /// international one for every other value.
        /// </summary>
        private const string PREFAB_NAME_US = "landingpage_US_MVC_prefab_basicslandingpage";
        private const string PREFAB_NAME_INTERNACIONAL = "landingpage_INT_MVC_prefab_basicslandingpage";
        public static readonly string BUNDLE_BASICS = "landingpage_basics_android.unity3d";

        private const string INSTANCE_NAME = "BasicsLandingPage";
        private const string CONTAINER_NAME = "SceneController";
        private const string US_PAYLOAD = "landing_page_US_payload";
        private const string INTERNATIONAL_PAYLOAD = "landing_page_INTERNATIONAL_payload";
        /// <summary>
        /// Static because the bundle callback OnPrefabLoaded is static and needs the market chosen
        /// in Create to pass on to the new instance.
        /// </summary>
        private static MarketLocation m_type;
        private static BundlePackage m_bundlePackage;
        /// <summary>
        /// Set by GetBasicsLandingInfoCompleted; LoadPayload reads its first analyticsPageView
        /// entry after that call returns.
        /// </summary>
        private BasicsLandingPageInfoPayload m_payload;
        /// <summary>
        /// Written by GetPayload and read only for non-US markets.
        /// </summary>
        private string m_payloadName;

        /// <summary>
        /// Stays null until the bundle has delivered the prefab and OnPrefabLoaded has instantiated
        /// it.
        /// </summary>
        public static BasicLandingPageManagerMVC Instance;

        [TranslationKeyIsValueInInspector("Basics Main Landing", null, true)]
        [SerializeField]
        public Text m_txtSectionOne;

        [TranslationKeyIsValueInInspector("Basics Main Landing", null, true)]
        [SerializeField]
        public Text m_txtSectionTwo;

        /// <summary>
        /// Filled in order from the first section's subpages, so it needs at least as many entries
        /// as that section has subpages or the indexing below throws.
        /// </summary>
        public GameObject[] m_firstSectionActivities;

        public GameObject[] m_secondSectionActivities;
        #endregion

        #region Methods
        /// <summary>
        /// The page only exists after the bundle calls back asynchronously; on failure onPrefabFail
        /// only logs, and Instance is left as it was.
        /// </summary>
        public static void Create(MarketLocation p_type, BundlePackage p_bundlePackage)
        {
            m_type = p_type;
            m_bundlePackage = p_bundlePackage;

            string prefabName;
            if (p_type == MarketLocation.US)
            {
                prefabName = PREFAB_NAME_US;
            }
            else
            {
                prefabName = PREFAB_NAME_INTERNACIONAL;
            }

            p_bundlePackage.GetAsset<GameObject>(prefabName, OnPrefabLoaded, onPrefabFail, false);
        }

        private static void OnPrefabLoaded(GameObject p_prefab)
        {
            var go = (GameObject)Instantiate(p_prefab);
            // GameObject.Find needs an active object named SceneController in the scene, otherwise
            // .transform throws a NullReferenceException.
            Transform parent = GameObject.Find(CONTAINER_NAME).transform;
            // Passing false keeps the prefab's local position and scale relative to the new parent
            // instead of its world placement.
            go.transform.SetParent(parent, false);
            go.name = INSTANCE_NAME;
            // Starts invisible; alpha goes to 1 in GetBasicsLandingInfoCompleted when no subpage
            // is shown, or later in OnAllSubpagesClosed.
            go.GetComponent<CanvasGroup>().alpha = 0;
            Instance = go.GetComponent<BasicLandingPageManagerMVC>();
            Instance.Initialize(m_type);
        }

        private static void onPrefabFail(string obj)
        {
            Debug.Log("Error to load  = " + obj);
        }

        private void Initialize(MarketLocation p_type)
        {
            m_type = p_type;
            StartCoroutine(LoadPayload(p_type));
        }

        private IEnumerator LoadPayload(MarketLocation p_type)
        {
            // Runs first so that m_payloadName matches the current language before it is chosen
            // below.
            GetPayload();

            string payloadName;

            // The US market always uses the US payload whatever the language; other markets use
            // GetPayload's name, so zh_CN gets the _cn variant.
            if (p_type == MarketLocation.US)
            {
                payloadName = US_PAYLOAD;
            }
            else
            {
                payloadName = m_payloadName;
            }

            string cdnContentUrl = Gate.Find().GetResource("api_domains", "cdn_content_root_url");
            // The final URL is the CDN root, a slash, then the path MainController returns for the
            // payload name.
            string payloadPath = cdnContentUrl + "/" + MainController.instance.GetPayloadPath(payloadName);

            WWW payloadLoader = new WWW(payloadPath);
            // A failed request or empty text hides the progress indicator and stops before deserialization.
            yield return payloadLoader;

            if (!string.IsNullOrEmpty(payloadLoader.error) || string.IsNullOrEmpty(payloadLoader.text))
            {
                Debug.Log("Error to load  = " + payloadLoader.error);
                Gate.Find().ToggleProgressIndicator(false);
                yield break;
            }

            string response = payloadLoader.text;
            GetBasicsLandingInfoCompleted(response);

            // The progress indicator is hidden on both the failure and the success path.
            Gate.Find().ToggleProgressIndicator(false);
            // Only the first page-view entry is reported, and each missing field becomes an empty
            // string, so the JSON always carries all six keys.
            if (m_payload != null && m_payload.analyticsPageView != null && m_payload.analyticsPageView.Count > 0)
            {
                var _params = new Dictionary<String, String>();
                _params.Add("url", (string.IsNullOrEmpty(m_payload.analyticsPageView[0].url)) ? string.Empty : m_payload.analyticsPageView[0].url);
                _params.Add("pageArea", (string.IsNullOrEmpty(m_payload.analyticsPageView[0].area)) ? string.Empty : m_payload.analyticsPageView[0].area);
                _params.Add("pageWall", (string.IsNullOrEmpty(m_payload.analyticsPageView[0].page_wall)) ? string.Empty : m_payload.analyticsPageView[0].page_wall);
                _params.Add("pageCategory", (string.IsNullOrEmpty(m_payload.analyticsPageView[0].page_category)) ? string.Empty : m_payload.analyticsPageView[0].page_category);
                _params.Add("pageSection", (string.IsNullOrEmpty(m_payload.analyticsPageView[0].page_section)) ? string.Empty : m_payload.analyticsPageView[0].page_section);
                _params.Add("pageDetail", (string.IsNullOrEmpty(m_payload.analyticsPageView[0].page_detail)) ? string.Empty : m_payload.analyticsPageView[0].page_detail);
                // Produces a flat JSON object of string pairs, for example
                // {"url":"","pageArea":"","pageWall":"",...} when every field is empty.
                var jsonString = JsonConvert.SerializeObject(_params);

                var analytics = new BasicsAnalyticsItem(AnalyticsEventTypeEnum.VIEW, jsonString);
            }
        }

        /// <summary>
        /// Returns whether ShowSubpage opened a subpage. A "subpage" key in the navigation
        /// parameters wins over Gate.basicsSubpageName, which is read only when that key is absent.
        /// </summary>
        private bool CheckSubpageOpened()
        {
            bool isSubpageOpenend = false;
            Dictionary<string, string> navParams = Gate.Find().ConsumeNavigationParams();
            if (navParams != null && navParams.ContainsKey("subpage"))
            {
                string subpageName = navParams["subpage"];
                // Verify subpage name 
                isSubpageOpenend = BasicSubpageManagerMVC.Instance.ShowSubpage(subpageName);
            }
            else if (!string.IsNullOrEmpty(Gate.Find().basicsSubpageName))
            {
                Gate gate = Gate.Find();
                string subpageName = gate.basicsSubpageName;
                isSubpageOpenend = BasicSubpageManagerMVC.Instance.ShowSubpage(subpageName);
            }

            // Cleared whether or not a subpage opened, so the stored name is acted on at most
            // once.
            Gate.Find().basicsSubpageName = string.Empty;

            return isSubpageOpenend;
        }

        private void GetBasicsLandingInfoCompleted(string response)
        {
            Debug.Log("It will deserialize, response = " + response);
            // model fills the UI below, while m_payload keeps the data for the analytics step in
            // LoadPayload.
            BasicsLandingPageInfoPayload model = JsonConvert.DeserializeObject<BasicsLandingPageInfoPayload>(response);

            //cria obj
            m_payload = JsonConvert.DeserializeObject<BasicsLandingPageInfoPayload>(response);

            // The subpage manager must exist before CheckSubpageOpened and VerifyLastSubpage use
            // its Instance.
            BasicSubpageManagerMVC.Create();
            bool show = CheckSubpageOpened();

            // The last subpage is tried only when no requested subpage opened.
            if (!show)
            {
                show = BasicSubpageManagerMVC.Instance.VerifyLastSubpage();
            }

            // While any subpage is shown, the landing page stays at alpha 0 until
            // OnAllSubpagesClosed.
            if (!show)
            {
                gameObject.GetComponent<CanvasGroup>().alpha = 1;
            }

            int indice = 0;
            int indice2 = 0;

            // At least two sections are required, because sections[0] and sections[1] are indexed
            // directly.
            m_txtSectionOne.text = model.sections[0].sectionName;
            
            foreach (Subpage item in model.sections[0].subpages)
            {
                m_firstSectionActivities[indice].GetComponent<UISubpageView>().Initialize(item);
                indice++;
            }

            m_txtSectionTwo.text = model.sections[1].sectionName;

            foreach (Subpage item in model.sections[1].subpages)
            {
                m_secondSectionActivities[indice2].GetComponent<UISubpageView>().Initialize(item);
                indice2++;

                // Fires after the fourth item and after each later one; with six subpages indice2
                // reaches 4, 5 and 6, giving three calls.
                if (indice2 > 3)
                {
                    TranslationManager.instance.SendTranslationMessage();
                }
            }

            // Texts are translated first, then the current language is selected.
            LFHandlerComponent lfHandlerComponent = GetComponent<LFHandlerComponent>();
            if (lfHandlerComponent != null)
            {
                lfHandlerComponent.Translate();
            }
            else
            {
                Debug.LogWarning("No lfhandlercomponent attached here and there really should be...");
            }

            TranslationManager.instance.SelectLanguage(MainController.instance.Language);
        }

        /// <summary>
        /// Gets the payload.
        /// The _ZH_CN_ is a specific treatment done in async way. This specific payload is available on the file system
        /// </summary>
        private void GetPayload()
        {
            // zh_CN gets its own international payload name, and every other language shares
            // INTERNATIONAL_PAYLOAD.
            if (MainController.instance.Language == Language.zh_CN)
            {
                m_payloadName = "landing_page_INTERNATIONAL_payload_cn";
            }
            else
            {
                m_payloadName = INTERNATIONAL_PAYLOAD;
            }
        }

        public void OnAllSubpagesClosed()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 1;
        }
        #endregion
    }
}
