/*
 * Shows a popup of one activity group's buttons with play-count stars. Create loads the prefab
 * from Resources and pushes a back-stack action that destroys the popup. OnDataReady unescapes and
 * parses the JSON package, then starts the Initialize coroutine. Initialize requests play counts,
 * creates one ActivityButton per activity id and sets the header, translating it if asked. After
 * one frame it scrolls the list to the top. The play-count reply sets stars on buttons whose id
 * string matches. Picking an activity loads its scene, and picking an activity, closing or going
 * back each destroy the popup.
 */
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.WebServices;
using Core.Localization.LinguaFranca.Runtime;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Get progress data for individual sub group activities	
    /// Create individual sub group activity icons and listen to their events for progress update
    /// </summary>
    public class CategoryPopUp : MonoBehaviour
    {
        /// <summary>
        /// Awake names the GameObject after CONTAINER_NAME so that Find can locate it by name.
        /// </summary>
        public static readonly string CONTAINER_NAME = "CategoryPopUp";
        public static readonly string PREFAB_NAME = "CategoryPopUp";

        private const string GET_PLAYS_KEY = "stats_activity_plays";
        private const string CDN_ROOT_KEY = "cdn_root_url";

        [SerializeField]
        private Transform m_elementsContainer;

        [SerializeField]
        private Text m_headerText;

        private string m_rootCdnUrl;
        private ActivityGroupInfoPayload m_groupInfoPayload;
        private Gate m_gate;
        private Client m_client;
        /// <summary>
        /// Keys are activity ids as strings, the same form as the keys in the play-count reply.
        /// </summary>
        private Dictionary<string, ActivityButton> m_buttons;

        /// <summary>
        /// TranslateHeader sets m_translatable and m_translationContext, and PerformTranslation
        /// stores the untranslated header in m_translationOriginal.
        /// </summary>
        private bool m_translatable;
        private string m_translationContext;
        private string m_translationOriginal;

        public string header { get; set; }

        private void Awake()
        {
            name = CategoryPopUp.CONTAINER_NAME;
        }

        /// <summary>
        /// init
        /// </summary>
        /// <param name="data"></param>
        public void OnDataReady(string data)
        {
            ClassroomApiResponse<ActivityGroupInfoPayload> response;

            GatePackage<ClassroomApiResponse<ActivityGroupInfoPayload>, ActivityGroupInfoPayload> gatePackage = Newtonsoft.Json.JsonConvert.DeserializeObject<GatePackage<ClassroomApiResponse<ActivityGroupInfoPayload>, ActivityGroupInfoPayload>>(WWW.UnEscapeURL(data));

            response = gatePackage.m_response;

            // The payload's page name is the header used when the header property is empty.
            StartCoroutine(Initialize(response.m_payload, response.m_payload.m_pageName));
        }

        public IEnumerator Initialize(ActivityGroupInfoPayload payload, string headerText)
        {
           
            m_groupInfoPayload = payload;
            m_gate = Gate.Find();
            m_client = Client.instance;

            // When no Gate is found, nothing is built and the coroutine ends.
            if (m_gate != null)
            {
                GetActivityPlayCount();

                m_rootCdnUrl = m_gate.GetResource("api_domains", CDN_ROOT_KEY);

                //slash appended
                m_rootCdnUrl += "/";

                m_buttons = new Dictionary<string, ActivityButton>();

                foreach (int activityId in payload.m_acitvityIds)
                {
                    // The indexer throws KeyNotFoundException when m_activityInfo has no entry for
                    // an id.
                    ActivityGroupInfo info = payload.m_activityInfo[activityId.ToString()];
                    ActivityButton icon = ActivityButton.Create(m_elementsContainer);
                    // Dictionary.Add throws ArgumentException when m_acitvityIds repeats an id.
                    m_buttons.Add(activityId.ToString(), icon);

                    if (icon == null)
                    {
                        Debug.LogError("GroupActivityIcon create failed!");

                        // yield break stops the coroutine, which skips the remaining icons, the
                        // header and the scroll reset.
                        yield break;
                    }

                    icon.activityPressed += this.OnGroupActivityIconClick;

                    icon.iconRootUrl = m_rootCdnUrl;

                    icon.Initialize(info);
                    icon.SetLabelSize(12);
                    icon.SetVisible(true, false);

                }

                // A non-empty header property takes precedence, after PrepareTextLabel cleans it.
                // Otherwise the payload's page name is shown.
                m_headerText.text = string.IsNullOrEmpty(header) ? headerText : PrepareTextLabel(header);

                // m_translatable is read only here, so TranslateHeader must be called before the
                // coroutine reaches this point.
                if (m_translatable)
                {
                    PerformTranslation();
                }

                // The scroll position is set one frame later, after the frame in which the buttons
                // were added. The ScrollRect sits on the container's parent, and 1f is the top.
                yield return null;

                ((Transform)m_elementsContainer.transform.parent).
                       GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

            }
        }

        /// <summary>
        /// Returns null when no object has the container name, and also when that object lacks the
        /// component, in which case it logs an error.
        /// </summary>
        public static CategoryPopUp Find()
        {
            GameObject go = GameObject.Find(CategoryPopUp.CONTAINER_NAME);
            CategoryPopUp popUp = null;

            if (go != null)
            {
                popUp = go.GetComponent<CategoryPopUp>();
                if (popUp == null)
                {
                    Debug.LogError("CategoryPopUp object is corupted!");
                }
            }

            return popUp;
        }

        /// <summary>
        /// Returns null after logging when loading, instantiating or getting the component fails.
        /// On success it pushes a back action whose callback destroys the popup.
        /// </summary>
        public static CategoryPopUp Create(Transform parent = null)
        {
            GameObject original = Resources.Load(PREFAB_NAME) as GameObject;
            if (original == null)
            {
                Debug.LogError("Original prefab load failed!");
                return null;
            }

            GameObject instance = Instantiate(original) as GameObject;
            if (instance == null)
            {
                Debug.LogError("Instantiate CategoryPopUp prefab failed!");
                return null;
            }

            instance.transform.SetParent(parent, false);

            CategoryPopUp popup = instance.GetComponent<CategoryPopUp>();

            if (popup == null)
            {
                Debug.LogError("Prefab is corrupted");
                return null;
            }

            StackAction action = new StackAction(null, new System.Action<StackAction>(popup.OnBackButtonPress), null);

            Gate.Find().actionStack.Push(action);

            return popup;
        }

        private string PrepareTextLabel(string text)
        {
            // Lazily matched {...}, (...) and [...] groups are removed, so "Shapes (Level 1) [x]"
            // becomes "Shapes  ". Then every run of three backslashes becomes a line break, so
            // "A\\\B" becomes "A" and "B" on two lines.
            string pattern = @"(\{.*?\}|\(.*?\)|\[.*?\])";

            string result = text;
            result = Regex.Replace(result, pattern, string.Empty);
            result = result.Replace("\\\\\\", "\n");

            return result;
        }

        /// <summary>
        /// This only stores state. The header is translated when Initialize sets it.
        /// </summary>
        public void TranslateHeader(string context)
        {
            m_translationContext = context;
            m_translatable = true;
        }

        private void PerformTranslation()
        {
            // The untranslated text is kept, both as the catalog lookup key and to restore the
            // header for en_US.
            m_translationOriginal = m_headerText.text;

            // The callback runs now with the current language and on each later change, until
            // OnDisable unregisters it.
            TranslationManager.instance.m_observerDelegates += this.TranslateHeaderCallback;
            TranslateHeaderCallback(TranslationManager.instance.currentLanguage);
        }

        private void TranslateHeaderCallback(Language language)
        {
            if (language == Language.en_US)
            {
                m_headerText.text = m_translationOriginal;
            }
            else
            {
                if (!string.IsNullOrEmpty(m_translationContext))
                {
                    m_headerText.text = TranslationInterpreter.instance.catalog.GetParticularString(m_translationContext, m_translationOriginal);
                }
                else
                {
                    m_headerText.text = TranslationInterpreter.instance.catalog.GetString(m_translationOriginal);
                }
            }
        }

        void OnDisable()
        {
            TranslationManager.instance.m_observerDelegates -= this.TranslateHeaderCallback;
        }

        public void GetActivityPlayCount()
        {
            // The ids are sent as a one-element nested array, so [3, 7] becomes "[[3,7]]". An
            // empty list sends no request.
            int[] ids = m_groupInfoPayload.m_acitvityIds;
            if (ids.Length > 0)
            {
                int[][] parameter = { ids };
                m_gate.pendingJsonParams = Newtonsoft.Json.JsonConvert.SerializeObject(parameter);

                m_client.ApiRequest(CategoryPopUp.GET_PLAYS_KEY, OnGetPlaysComplete, 1); 
            }
        }

        private void OnGetPlaysComplete(string payload)
        {
            GetPlaysApiResponse<Dictionary<string, int>> payloadDict = GetPlaysApiResponse<Dictionary<string, int>>.Deserialize(payload);
            // When the reply cannot be deserialized, the error is logged and no stars change.
            if (payloadDict == null)
            {
                Debug.Log("OnGetPlaysComplete messed up!");
                return;
            }

            this.OnActivityPlaysComplete(payloadDict.m_payload);
        }

        public void OnActivityPlaysComplete(Dictionary<string, int> activities)
        {
            foreach (KeyValuePair<string, int> activity in activities)
            {
                // Ids in the reply that have no button are skipped.
                if (m_buttons.ContainsKey(activity.Key))
                {
                    m_buttons[activity.Key].SetStarCount(activity.Value);
                }
            }
        }

        public void OnGroupActivityIconClick(ActivityGroupInfo m_data)
        {
            Debug.Log("GroupActivityIconClick ==> " + m_data.m_url);
            // The selected activity's URL is handed to Transmitter as a scene load, and then the
            // popup removes itself.
            Transmitter.instance.ReceiveCommand(new LoadSceneSC(m_data.m_url, (Dictionary<string, string>)null));
            Destroy(gameObject);
        }

        public void OnCategoryPopUpCloseButtonClick()
        {
            Destroy(gameObject);
        }

        public void OnBackButtonPress(StackAction action)
        {
            Destroy(gameObject);
        }
    }
}
