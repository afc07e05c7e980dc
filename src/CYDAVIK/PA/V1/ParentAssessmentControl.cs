/*
 * Runs a parent-facing assessment screen. It loads family, asset, assessment, result and
 * lesson-recommendation data from a web API, builds two tabs of accordion lists from that data,
 * and starts, resumes or resets assessments and assigns lessons. Each request follows one pattern.
 * It returns if its endpoint name is already a key in m_pendingRequests; otherwise it stores a
 * closure that repeats the call, shows the input blocker, writes the gate's pendingJsonParams and
 * calls m_client.ApiRequest. The matching callback removes the key and, on an empty response, runs
 * the stored closure to retry; otherwise it parses the text with LoadData. Data has to arrive in
 * order: family info yields the current child and the profile combo box, selecting a child
 * requests assessments and results, and assessments trigger the lesson request. The results tab
 * also reads the assessment payload's group order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.PA.V1.Lists;
using CYDAVIK.PA.V1.Lists.Assessments;
using CYDAVIK.PA.V1.Lists.Results;

namespace CYDAVIK.PA.V1
{
	public class ParentAssessmentControl : MonoBehaviour
	{
        /// <summary>
        /// Endpoint names serve both as the API request names and as keys in m_pendingRequests, so
        /// at most one request per endpoint can be outstanding at a time.
        /// </summary>
        const string GET_FAMILY_INFO = "user_get_family_info";
        const string GET_ASSESSMENT_INFO = "user_get_assessment_info";
        const string GET_RESULTS_INFO = "user_get_assessment_skill_results";
        const string GET_LESSONS_INFO = "assessment_get_lesson_recommendations";
        const string CANCEL_ASSESSMENT = "user_cancel_assessment_instance";
        const string START_ASSESSMENT = "user_start_assessment";
        const string RESUME_ASSESSMENT = "user_resume_assessment";
        const string ASSIGN_LESSONS = "user_assign_lesson";
        const string GET_ASSETS = "unity_get_assets";

        /// <summary>
        /// Sent in the asset request and then used as the key to pick this map out of the returned
        /// m_assets.
        /// </summary>
        const string ENGINE_ASSETS_NAME = "assessment_experience_audio";

#pragma warning disable 0649
        [SerializeField] Button m_infoButton;
        [SerializeField] TabMenu m_tabs;
        [SerializeField] GameObject m_parentProfileComboBox;
        [SerializeField] GameObject m_navigationContainer;
        /// <summary>
        /// Indexed by zebraIndex % 2 in both tab builders, so it needs at least two colours.
        /// </summary>
        [SerializeField] Color[] m_skillZebraColorSet;
        [SerializeField] Image m_testImage;
        [SerializeField] GameObject m_NoResultsText;
        [SerializeField] GameObject m_inputBlocker;
        [SerializeField] UnityEngine.UI.Image m_userAvatarSprite;
#pragma warning restore 0649

        //Text
        public static readonly string CONFIRM_ASSESSMENT_MESSAGE = "Are you sure you want to do this assessment with {0}?";
        public static readonly string CONFIRM_ASSESSMENT_TITLE = "You currently have {0} selected. Are you sure you want to take this assessment with {0}?";
        public static readonly string CONFIRM_RESET_MESSAGE = "Are you sure you would like to permanently delete the information of the assessment in progress?";
        public static readonly string CONFIRM_RESET_TITLE = "You are about to delete the information for your in progress assessment.";
        public static readonly string CONFIRM_RESET_ACCEPT_TEXT = "Reset";
        /// <summary>
        /// {0} is filled with the current child's first name after lessons are assigned.
        /// </summary>
        public static readonly string CONFIRM_LESSON_CONFIRM_POPUP_TEXT = "To access these lessons, first make sure you are logged in to {0}'s account. Then click on the image of {0}’s avatar on the left-hand navigation bar and click on the My Lessons icon.";

		UILayer m_uiLayer = null;

        /// <summary>
        /// User id of the selected child. It is the key into m_memberInfo and is sent as a
        /// parameter by most requests. It is set from the gate's active user, or else from the
        /// first child account.
        /// </summary>
        string m_currentChildID = string.Empty;
        FamilyInfoPayload m_familyInfo = null;
        /// <summary>
        /// Family members keyed by user id, taken from the family payload; only entries whose
        /// account type is "child" reach the combo box.
        /// </summary>
        Dictionary<string, MemberInfoPayload> m_memberInfo = null;

        AssessmentInfoPayload m_assessmentData = null;
        /// <summary>
        /// Holds the id chosen in a popup until the accept callback's coroutine runs one frame
        /// later.
        /// </summary>
        string m_assessmentToReset = string.Empty;
        /// <summary>
        /// Also parsed as an int in StoreNewResults, so after a finished assessment the results tab
        /// opens on it.
        /// </summary>
        string m_assessmentToConfirm = string.Empty;

        AssessmentSkillResultInfoPayload m_resultsInfo = null;

		/// <summary>
		/// Becomes true only after an avatar has downloaded. Until then ChangeProfile does not skip
		/// a reselection of the same child, so the first selection always loads data.
		/// </summary>
		bool m_initialLoad = false;

		/// <summary>
		/// int.MinValue means no accordion is open; the OnStateChange handlers update these ids and
		/// rebuilds read them.
		/// </summary>
		int m_expandedAssessmentId = int.MinValue;
		int m_expandedResultId = int.MinValue;

        /// <summary>
        /// Recommendations for every assessment id of the current child; FetchRecommendedLessons
        /// slices it per assessment.
        /// </summary>
        RecommendLessonPayload m_recommendedLessons = null;

        int m_currentTab = 0;

		/// <summary>
		/// Number of ShowInputBlocker calls not yet matched by HideInputBlocker; the blocker stays
		/// up while it is above zero.
		/// </summary>
		int m_inputBlockerShowCnt = 0;

        CYDAVIK.Core.V1.Gate.Gate m_gate = null;

        CYDAVIK.Core.V1.WebServices.Client m_client = null;

		/// <summary>
		/// Maps an endpoint name to a closure that repeats the same request with the same
		/// arguments. Its presence blocks duplicates, and empty-response callbacks remove and
		/// invoke it to retry.
		/// </summary>
		Dictionary<string, Action> m_pendingRequests = new Dictionary<string, Action>();

        /// <summary>
        /// Static, so the map is shared by all instances and replaced as a whole on each successful
        /// asset load.
        /// </summary>
        public static Dictionary<string, string> m_engineAssetsMap = new Dictionary<string, string>();

		/// <summary>
		/// Counts successful family loads; once it is above zero, later family callbacks return at
		/// once.
		/// </summary>
		int familyCallbackCount = 0;

        /// <summary>
        /// Singleton slot claimed in Awake and checked by the static back handler.
        /// </summary>
        static ParentAssessmentControl instance = null;

		/// <summary>
		/// The first instance claims the static slot, and later copies destroy their GameObject.
		/// Later copies return without running Initialize.
		/// </summary>
		void Awake() {
			if (instance == null) {
				instance = this;
			} else {
				Destroy(gameObject);
				return;
			}
			Initialize();
		}

		/// <summary>
		/// The UI layer is found first because ShowInputBlocker reads m_uiLayer.modalCanvas.
		/// </summary>
		public void Initialize() {
			m_uiLayer = UILayer.Find();
			// This show is balanced by the HideInputBlocker at the end of OnClientLoaded. Trace:
			// Initialize +1, family request +1, asset request +1, OnClientLoaded −1 leaves 2, and
			// the two callbacks bring the count to 0.
			ShowInputBlocker();

            m_infoButton.onClick.AddListener(() => { InfoButtonClicked(); });

            // ChangeTab depends on this order: index 0 builds the assessments list and index 1 the
            // results list.
            string[] tabs = new string[2] {
                "Assessments",
                "Results & Recommendations"
            };

            m_tabs.Initialize(tabs, true);
            m_tabs.OnTabSelected += (int index) => { ChangeTab(index); };

			// Creates the web client singleton if none exists yet, so m_client is set before any
			// request.
			if (CYDAVIK.Core.V1.WebServices.Client.instance == null) {
				CYDAVIK.Core.V1.WebServices.Client.Create();
			}
			m_client = CYDAVIK.Core.V1.WebServices.Client.instance;

            m_gate = Gate.Find();
            if (m_gate == null) {
                m_gate = Gate.Create();
            }

			// Called directly with true; OnClientLoaded does not read its argument.
			OnClientLoaded(true);
            CYDAVIK.Core.V1.Gate.Gate.Find().ToggleProgressIndicator(false);
		}
        
        /// <summary>
        /// Requests family info with no parameters; OnFamilyDataLoaded is expected as the callback,
        /// since it clears this key.
        /// </summary>
        void GetFamilyPayload(Action<string> familyDataLoaded) {
			if (m_pendingRequests.ContainsKey(GET_FAMILY_INFO)) {
				return;
			}
			m_pendingRequests.Add(GET_FAMILY_INFO, () => { GetFamilyPayload(familyDataLoaded); });

			ShowInputBlocker();
			// Every request writes the gate's shared pendingJsonParams just before ApiRequest;
			// this endpoint gets an empty string.
			m_gate.pendingJsonParams = string.Empty;
			m_client.ApiRequest(GET_FAMILY_INFO, familyDataLoaded);
		}

        void GetAssessmentsPayload(Action<string> AssessmentLoaded) {
			if (m_pendingRequests.ContainsKey(GET_ASSESSMENT_INFO)) {
				return;
			}
			m_pendingRequests.Add(GET_ASSESSMENT_INFO, () => { GetAssessmentsPayload(AssessmentLoaded); });

            ShowInputBlocker();
            // Parameters are a one-element JSON array holding the child id, e.g. ["42"].
            m_gate.pendingJsonParams = JsonConvert.SerializeObject(new string[] 
            {
                m_currentChildID
            });
            m_client.ApiRequest(GET_ASSESSMENT_INFO, AssessmentLoaded);
        }

        void GetAssets(string assetsName)
        {
            if (m_pendingRequests.ContainsKey(GET_ASSETS))
            {
                return;
            }
            m_pendingRequests.Add(GET_ASSETS, () => { GetAssets(assetsName); });

            ShowInputBlocker();
            // The asset name list is nested as the first argument, producing
            // [["assessment_experience_audio"]].
            m_gate.pendingJsonParams = JsonConvert.SerializeObject(new object[]{ 
                new string[]
                {
                    assetsName
                }
            });
            // The callback is fixed to OnGetEngineAssets, which clears this endpoint's pending
            // key.
            m_client.ApiRequest(GET_ASSETS, OnGetEngineAssets);
        }

        void GetResultsPayload(Action<string> ResultsLoaded) {
			if (m_pendingRequests.ContainsKey(GET_RESULTS_INFO)) {
				return;
			}
			m_pendingRequests.Add(GET_RESULTS_INFO, () => { GetResultsPayload(ResultsLoaded); });

            ShowInputBlocker();
            m_gate.pendingJsonParams = JsonConvert.SerializeObject(new string[] 
            {
                m_currentChildID
            });
            m_client.ApiRequest(GET_RESULTS_INFO, ResultsLoaded);
        }

        void GetLessonsPayload(int[] lessons, Action<string> LessonsLoaded) {
			if (m_pendingRequests.ContainsKey(GET_LESSONS_INFO)) {
				return;
			}
			m_pendingRequests.Add(GET_LESSONS_INFO, () => { GetLessonsPayload(lessons, LessonsLoaded); });

            ShowInputBlocker();
            // Serializes to the lesson-id array followed by the child id, e.g. [[3,5],"42"].
            m_gate.pendingJsonParams = JsonConvert.SerializeObject(new object[]
            {
                lessons,
                m_currentChildID
            });
            m_client.ApiRequest(GET_LESSONS_INFO, LessonsLoaded);
        }

        void ResetAssessmentInstance(string id, Action<string> AssessmentCanceled) {
			if (m_pendingRequests.ContainsKey(CANCEL_ASSESSMENT)) {
				return;
			}
			m_pendingRequests.Add(CANCEL_ASSESSMENT, () => { ResetAssessmentInstance(id, AssessmentCanceled); });

            ShowInputBlocker();
            // Throws if id is not in the assessment info or has no instance id (the nullable
            // Value). The instance id is formatted and parsed back into an int for the array.
            string instanceId = m_assessmentData.m_assessmentInfo[id].m_instanceID.Value.ToString();
            m_gate.pendingJsonParams = JsonConvert.SerializeObject(new int[] 
            {
                Int32.Parse(instanceId)
            });
            m_client.ApiRequest(CANCEL_ASSESSMENT, AssessmentCanceled);
        }

		void StartAssessmentInstance(string id) {
			if (m_pendingRequests.ContainsKey(START_ASSESSMENT)) {
				return;
			}
			m_pendingRequests.Add(START_ASSESSMENT, () => { StartAssessmentInstance(id); });

            ShowInputBlocker();
            // Start sends [childId, assessmentId]; resume below sends only the instance id.
            m_gate.pendingJsonParams = JsonConvert.SerializeObject(new object[] { 
                m_currentChildID,
                id
            });
            // Start and resume share OnConfirmAssessment, which tells them apart by which pending
            // key is present.
            m_client.ApiRequest(START_ASSESSMENT, OnConfirmAssessment);
        }

        void ResumeAssessmentInstance(string id)
        {
			if (m_pendingRequests.ContainsKey(RESUME_ASSESSMENT)) {
				return;
			}
			m_pendingRequests.Add(RESUME_ASSESSMENT, () => { ResumeAssessmentInstance(id); });
            
            ShowInputBlocker();
            m_gate.pendingJsonParams = JsonConvert.SerializeObject(new object[]
            {
                id
            });
            m_client.ApiRequest(RESUME_ASSESSMENT, OnConfirmAssessment);
        }

        void InitializeProfileComboBox() {
			// Keeps only child accounts, as (user id, username) pairs in the dictionary's
			// enumeration order.
			var memberList = from e in m_memberInfo where e.Value.m_accountType =="child" select new {e.Key,e.Value.m_username};
			var item = memberList.ToArray();

            ProfileComboBox comboBox = ProfileComboBox.Create(m_parentProfileComboBox.transform);
            List<ProfileComboboxItemData> itemDataList = new List<ProfileComboboxItemData>();
			// Stays 0, so the first child is selected, when the current child id is not among the
			// children.
			int selectIndex = 0;
            for (int i = 0; i < item.Length; i++) {
                itemDataList.Add(new ProfileComboboxItemData(item[i].Key, item[i].m_username));
				if (m_currentChildID ==item[i].Key) {
					selectIndex = i;
				}
            }
			
			// Subscribed before SelectItem so that, if selecting raises OnItemChanged,
			// ChangeProfile runs for the initial child.
			comboBox.OnItemChanged += ChangeProfile;
            comboBox.Initialize(itemDataList.ToArray());
			comboBox.SelectItem(selectIndex);
        }
		
        void ChangeProfile(ProfileComboboxItemData data) {
			// After the first avatar has loaded, reselecting the child already shown does nothing.
			if (data.userId == m_currentChildID && m_initialLoad) {
				return;
			}
			m_currentChildID = data.userId;
			MemberInfoPayload item = m_memberInfo[data.userId];

			string avatarURL = item.m_avatarURL;
			// The userart root URL with "/userart" removed becomes the prefix; the member's avatar
			// path is appended to it.
			avatarURL = (m_gate.GetResource("api_domains", "userart_root_url")).Replace("/userart", string.Empty)+avatarURL;
			
			// Stopping by name ends a download still running for an earlier child, so it cannot
			// overwrite the new avatar.
			StopCoroutine("AvatarLoad");
			StartCoroutine("AvatarLoad",avatarURL);
			
            //reload assessments
            GetAssessmentsPayload(LoadInitialAssessmentData);
            //reload results
            GetResultsPayload(LoadInitialResultsData);
		}

		IEnumerator AvatarLoad(string path) {

			WWW loader = new WWW(path);
			yield return loader;

			// On a download error this logs the error and ends. A later profile selection starts
			// a new attempt.
			if(!string.IsNullOrEmpty(loader.error)) {

				Debug.LogWarning(loader.error);
				yield break;
			}

			// The sprite covers the whole texture with a centred pivot.
			m_userAvatarSprite.sprite =Sprite.Create(loader.texture, new Rect(0, 0, loader.texture.width, loader.texture.height), new Vector2(0.5f, 0.5f)); 
			m_initialLoad = true;
		}

		/// <summary>
		/// Marks only the chosen toggle on. Tab 0 assumes m_assessmentData is loaded. Tab 1 builds
		/// nothing while results are still null.
		/// </summary>
		void ChangeTab(int index) {
			m_currentTab = index;
			for(int i = 0; i < m_tabs.tabItemsList.Count; i++) {
				if (index == i) {
					m_tabs.tabItemsList[i].isOn = true;
				} else {
                    m_tabs.tabItemsList[i].isOn = false;
				}
			}

            if (m_currentTab == 0)
            {
                BuildAssessmentsTab(m_expandedAssessmentId);
            }
            else if (m_currentTab == 1 && m_resultsInfo != null)
            {
                BuildResultsTab(m_expandedResultId);
            }
		}

		/// <summary>
		/// Clears the list and rebuilds it: one accordion per master id, each holding skill groups
		/// with alternately coloured skill rows. Listeners are attached to the new elements only,
		/// since the old ones are destroyed.
		/// </summary>
		void BuildAssessmentsTab(int expandedId = int.MinValue) {
			TakeAssessmentListElement expandedElement = null;

            ClearNavigationContainer();

			foreach(int masterID in m_assessmentData.m_masterIDs) {
				GroupInfoPayload masterSkillInfo = m_assessmentData.m_memberInfo[masterID.ToString()];

				TakeAssessmentListElement assessmentElement = TakeAssessmentListElement.Create(m_navigationContainer.transform);
				// The accordion's id is the first assessment in the master group, or the group's own
				// id when it has none. The state handler parses it back to remember which element
				// is open across rebuilds.
				assessmentElement.Initialize(masterSkillInfo.m_groupName, m_assessmentData.m_groupAssessments.ContainsKey(masterID.ToString()) ? m_assessmentData.m_groupAssessments[masterID.ToString()][0].ToString() : masterID.ToString());
				assessmentElement.OnStateChange += (UICollapsibleAccordion.State state) => {
					if (state == UICollapsibleAccordion.State.Expanded) {
						// The accordion id is a numeric string, so int.Parse recovers the stored
						// number.
						m_expandedAssessmentId = int.Parse(assessmentElement.assessmentId);
					} else {
						if (m_expandedAssessmentId == int.Parse(assessmentElement.assessmentId)) {
							m_expandedAssessmentId = int.MinValue;
						}
					}
				};

                // The comprehensive assessment and its buttons are wired only when the master
                // group has assessments; the first one in its list is used.
                if (m_assessmentData.m_groupAssessments.ContainsKey(masterID.ToString())) {
					AssessmentInfoData comprehensiveAssessmentData = m_assessmentData.m_assessmentInfo[m_assessmentData.m_groupAssessments[masterID.ToString()][0].ToString()];
					assessmentElement.comprehensiveAssessment.Initialize(comprehensiveAssessmentData);
					assessmentElement.infoButton.onClick.AddListener(() => {
                        AssessmentInfoButtonClicked(comprehensiveAssessmentData);
                    });
					assessmentElement.StartAssessmentButtonPressed += ShowConfirmAssessmentPopup;
					assessmentElement.ResetAssessmentButtonPressed += ResetButtonClicked;
				}

				foreach (int skillGroupID in masterSkillInfo.m_children) {
					// Skill groups with no assessment list get no UI at all.
					if (!m_assessmentData.m_groupAssessments.ContainsKey(skillGroupID.ToString()))
						continue;

					GroupInfoPayload skillGroupInfo = m_assessmentData.m_memberInfo[skillGroupID.ToString()];

					TakeAssessmentSkillGroup skillGroup = TakeAssessmentSkillGroup.Create(assessmentElement.skillGroupParent.transform);
					skillGroup.Initialize(skillGroupInfo.m_groupName);
					// Starting at 1 gives the first row colour [1], then [0], [1], and so on.
					int zebraIndex = 1;
					foreach (int skillID in m_assessmentData.m_groupAssessments[skillGroupID.ToString()]) {
						AssessmentInfoData assessmentData = m_assessmentData.m_assessmentInfo[skillID.ToString()];

						TakeAssessmentIndividualSkill individualSkill = TakeAssessmentIndividualSkill.Create(skillGroup.skillList.transform);
						individualSkill.Initialize(assessmentData);
						individualSkill.SetBackgroundColor(m_skillZebraColorSet[zebraIndex % 2]);
						individualSkill.StartIndividualAssessmentButtonPressed += ShowConfirmAssessmentPopup;
						individualSkill.ResetIndividualAssessmentButtonPressed += ResetButtonClicked;
						individualSkill.infoButton.onClick.AddListener(() => { AssessmentInfoButtonClicked(assessmentData); });
						zebraIndex++;
					}
				}

                // Orders the accordion by the master id's position in m_groupIDs, not by the order
                // of m_masterIDs.
                assessmentElement.transform.SetSiblingIndex(
					Array.FindIndex(m_assessmentData.m_groupIDs, item => item == masterID)
                );
				// The element whose master id equals expandedId is left as created and scrolled
				// into view; every other element gets Expand(true) and
				// ExpandIndividualList(false).
				if (expandedId != int.MinValue && expandedId == masterID) {
					expandedElement = assessmentElement;
				} else {
					assessmentElement.Expand(true);
					assessmentElement.ExpandIndividualList(false);
				}

			}
			if (expandedElement != null) {
				StartCoroutine(SetScrollPosition((RectTransform)expandedElement.transform));
			}
		}

		/// <summary>
		/// Animates the scroll view so the given element is in view, after layout has settled.
		/// </summary>
		IEnumerator SetScrollPosition(RectTransform element) {
			if (element == null) yield break;

			// Waits for the end of the frame so the rebuilt layout has sizes before measuring.
			yield return new WaitForEndOfFrame();

			RectTransform containerTransform = m_navigationContainer.transform.parent as RectTransform;
			RectTransform scrollTransform = m_navigationContainer.transform as RectTransform;
			RectTransform elementTransform = element as RectTransform;

			// Scrollable range is content height minus viewport height; when the content fits,
			// there is nothing to scroll.
			float scrollSize = scrollTransform.sizeDelta.y - containerTransform.rect.height;
			if (scrollSize <= 0f) yield break;

			RectTransform current = element;
			float offset = 0f;
			
			// Adds each RectTransform's top offset while walking up to the content container,
			// giving the element's vertical offset from the top of the content.
			while (current.gameObject != m_navigationContainer) {
				offset += current.offsetMax.y;
				current = (RectTransform)current.transform.parent;
			}

			// For example, content 1000 and viewport 400 give scrollSize 600; an offset of −300
			// gives 1 − 0.5 = 0.5, half way down in normalized terms where 1 is the top.
			float scrollPosition = 1f + offset / scrollSize ;

			ScrollRect scroll = m_navigationContainer.transform.parent.GetComponent<ScrollRect>();
			// Tweens verticalNormalizedPosition to the target over 0.5 seconds with DOTween.
			DG.Tweening.DOTween.To(() => scroll.verticalNormalizedPosition, pos => scroll.verticalNormalizedPosition = pos, scrollPosition, 0.5f);
		}

		/// <summary>
		/// Same structure as the assessments tab, but each entry also receives its completed
		/// instances and its slice of the recommended lessons. m_recommendedLessons must already be
		/// loaded.
		/// </summary>
		void BuildResultsTab(int expandedId = int.MinValue) {
			ResultAssessmentListElement expandedElement = null;

            RecommendLessonPayload resultsLessons = new RecommendLessonPayload();

            ClearNavigationContainer();

			foreach(int masterID in m_resultsInfo.m_masterIDs) {
                GroupInfoPayload masterSkillInfo = m_resultsInfo.m_groupInfo[masterID.ToString()];

				ResultAssessmentListElement resultAssessmentElement = ResultAssessmentListElement.Create(m_navigationContainer.transform);
				resultAssessmentElement.Initialize(masterSkillInfo.m_groupName, m_resultsInfo.m_groupAssessments.ContainsKey(masterID.ToString()) ? m_resultsInfo.m_groupAssessments[masterID.ToString()][0].ToString() : masterID.ToString());
				resultAssessmentElement.OnStateChange += (UICollapsibleAccordion.State state) => {
					if (state == UICollapsibleAccordion.State.Expanded) {
						m_expandedResultId = int.Parse(resultAssessmentElement.assessmentId);
					} else {
						if (m_expandedResultId == int.Parse(resultAssessmentElement.assessmentId)) {
							m_expandedResultId = int.MinValue;
						}
					}
				};

				if (m_resultsInfo.m_groupAssessments.ContainsKey(masterID.ToString())) {
					AssessmentInfoData resultComprehensiveAssessmentData = m_resultsInfo.m_assessmentInfo[m_resultsInfo.m_groupAssessments[masterID.ToString()][0].ToString()];

                    // Collects only COMPLETED instances of the comprehensive assessment and skips
                    // instance ids that have no info entry.
                    List<InstanceInfoPayload> instances = new List<InstanceInfoPayload>();
                    if (m_resultsInfo.m_assessmentInstance != null && m_resultsInfo.m_assessmentInstance.ContainsKey(m_resultsInfo.m_groupAssessments[masterID.ToString()][0].ToString()))
                    {
                        foreach (int instanceID in m_resultsInfo.m_assessmentInstance[m_resultsInfo.m_groupAssessments[masterID.ToString()][0].ToString()])
                        {
                            if (!m_resultsInfo.m_instanceInfo.ContainsKey(instanceID.ToString())) continue;
                            if (m_resultsInfo.m_instanceInfo[instanceID.ToString()].m_assessmentStatus == AssessmentStatus.COMPLETED)
                            {
                                instances.Add(m_resultsInfo.m_instanceInfo[instanceID.ToString()]);
                            }
                        }

                        // Reverses the collected instances, so they appear in the opposite order
                        // to the server's instance list.
                        instances.Reverse();
                    }
                    
                    resultsLessons = FetchRecommendedLessons(m_resultsInfo.m_groupAssessments[masterID.ToString()][0].ToString());
                    resultAssessmentElement.comprehensiveAssessment.Initialize(resultComprehensiveAssessmentData, instances, resultsLessons);
                    resultAssessmentElement.infoButton.onClick.AddListener(() => { 
                        AssessmentInfoButtonClicked(resultComprehensiveAssessmentData); 
                    });
                    resultAssessmentElement.StartAssessmentButtonPressed += ShowConfirmAssessmentPopup;
					resultAssessmentElement.ResultsAssessmentButtonPressed += ShowResultWindow;
					resultAssessmentElement.LessonsButtonPressed += AssignLessonsButtonClicked;
				}

				foreach (int skillGroupID in masterSkillInfo.m_children) {
					if (!m_resultsInfo.m_groupAssessments.ContainsKey(skillGroupID.ToString()))
						continue;

					GroupInfoPayload skillGroupInfo = m_resultsInfo.m_groupInfo[skillGroupID.ToString()];

					ResultAssessmentSkillGroup skillGroup = ResultAssessmentSkillGroup.Create(resultAssessmentElement.skillGroupParent.transform);
					skillGroup.Initialize(skillGroupInfo.m_groupName);
					int zebraIndex = 1;
                    foreach (int skillID in m_resultsInfo.m_groupAssessments[skillGroupID.ToString()])
                    {
                        AssessmentInfoData assessmentData = m_resultsInfo.m_assessmentInfo[skillID.ToString()];
                        List<InstanceInfoPayload> instances = new List<InstanceInfoPayload>();
                        if(m_resultsInfo.m_assessmentInstance!= null && m_resultsInfo.m_assessmentInstance.ContainsKey(skillID.ToString())) {
                            foreach (int instanceID in m_resultsInfo.m_assessmentInstance[skillID.ToString()])
                            {
                                if (m_resultsInfo.m_instanceInfo[instanceID.ToString()].m_assessmentStatus == AssessmentStatus.COMPLETED)
                                {
                                    instances.Add(m_resultsInfo.m_instanceInfo[instanceID.ToString()]);
                                }
                            }
                        }
                        resultsLessons = FetchRecommendedLessons(skillID.ToString());
                        ResultAssessmentIndividualSkill individualSkill = ResultAssessmentIndividualSkill.Create(skillGroup.skillList.transform);
                        individualSkill.Initialize(assessmentData, instances, resultsLessons);
                        individualSkill.SetBackgroundColor(m_skillZebraColorSet[zebraIndex % 2]);
                        individualSkill.StartAssessmentButtonPressed += ShowConfirmAssessmentPopup;
                        individualSkill.ResultsAssessmentButtonPressed += ShowResultWindow;
                        individualSkill.LessonsButtonPressed += AssignLessonsButtonClicked;
                        zebraIndex++;

                        // When the remembered expanded result is this skill, its master accordion
                        // counts as the expanded one and the view scrolls to this row.
                        if (m_expandedResultId == assessmentData.m_id)
                        {
                            expandedId = masterID;
                            StartCoroutine(SetScrollPosition((RectTransform)individualSkill.transform));
                        }
                    }
                    // zebraIndex still at 1 means the group's assessment list was empty, so the
                    // empty group is removed.
                    if (zebraIndex == 1)
                    {
                        Destroy(skillGroup.gameObject);
                    }
				}

                // Order comes from the assessment payload's m_groupIDs, so this tab also needs
                // m_assessmentData to be loaded.
                resultAssessmentElement.transform.SetSiblingIndex(
					Array.FindIndex(m_assessmentData.m_groupIDs, item => item == masterID)
                );
				if (expandedId != int.MinValue && expandedId == masterID) {
					expandedElement = resultAssessmentElement;
				} else {
					resultAssessmentElement.Expand(true);
					resultAssessmentElement.ExpandIndividualList(false);
				}
			}
		}

		/// <summary>
		/// Destroy is deferred to the end of the frame, so the old children still exist while the
		/// new ones are added this frame.
		/// </summary>
		void ClearNavigationContainer() {
            foreach (Transform child in m_navigationContainer.transform) {
                Destroy(child.gameObject);
            }

            m_NoResultsText.SetActive(false);
        }

		void InfoButtonClicked() {
			m_uiLayer = UILayer.Find();

			InfoModal modal = InfoModal.Create(m_uiLayer);
			m_uiLayer.ShowModal(modal);
			modal.Show();
		}

        /// <summary>
        /// Opens the result screen with the completed instances of one assessment, in reversed
        /// order; it does nothing when the assessment has no instance list.
        /// </summary>
        void ShowResultWindow(string assessmentId) {
            if (!m_resultsInfo.m_assessmentInstance.ContainsKey(assessmentId)) return;

            m_uiLayer = UILayer.Find();
            List<InstanceInfoPayload> instances = new List<InstanceInfoPayload>();

            foreach (int instanceID in m_resultsInfo.m_assessmentInstance[assessmentId]) {
                // Every listed instance id must have an info entry, or the lookup throws.
                if (m_resultsInfo.m_instanceInfo[instanceID.ToString()].m_assessmentStatus == AssessmentStatus.COMPLETED) {
                    instances.Add(m_resultsInfo.m_instanceInfo[instanceID.ToString()]);
                }
            }

            instances.Reverse();

            ResultScreen.Parameters resultParameters = new ResultScreen.Parameters();
            resultParameters.m_assessmentsInfo = m_resultsInfo.m_assessmentInfo;
            resultParameters.m_assessmentsSkills = m_resultsInfo.m_assessmentSkills;
            resultParameters.m_skillsInfo = m_resultsInfo.m_skillInfo;
            resultParameters.m_instances = instances;
            resultParameters.m_assessmentName = m_resultsInfo.m_assessmentInfo[assessmentId].m_name;

            ResultScreen modal = ResultScreen.Create(m_uiLayer, resultParameters);
            m_uiLayer.ShowModal(modal);
            modal.Show();
        }

		void ResetButtonClicked(string id) {
			ShowResetAssessmentModal(id);
		}

		public void AssessmentInfoButtonClicked(AssessmentInfoData assessmentData) {
			m_uiLayer = UILayer.Find();

			AssessmentInfoModal.Parameters parameters = new AssessmentInfoModal.Parameters();
			parameters.m_title = assessmentData.m_name;
			parameters.m_message = assessmentData.m_description;

			AssessmentInfoModal modal = AssessmentInfoModal.Create(m_uiLayer, parameters);
			m_uiLayer.ShowModal(modal);
			modal.Show();
		}

		//Starting
		public void ShowConfirmAssessmentPopup(string id) {
			// Kept for ConfirmAssessment, which runs after the popup closes.
			m_assessmentToConfirm = id;
			m_uiLayer = UILayer.Find();

			ConfirmPopup.Parameters parameters = new ConfirmPopup.Parameters();
			parameters.m_message = m_assessmentData.m_assessmentInfo[id].m_description;
			// The shown message names the current child's first name.
			parameters.m_message = string.Format(CONFIRM_ASSESSMENT_MESSAGE, m_memberInfo[m_currentChildID].m_firstname);
			parameters.m_acceptCallback = OnConfirmAssessmentButtonClicked;
			ConfirmPopup confirmStartModal = ConfirmPopup.Create(m_uiLayer, parameters);
			m_uiLayer.ShowModal(confirmStartModal);
			confirmStartModal.Show();
		}

		//Resetting
		public void ShowResetAssessmentModal(string id) {
            m_assessmentToReset = id;
            m_uiLayer = UILayer.Find();

			ConfirmPopup.Parameters parameters = new ConfirmPopup.Parameters();
			parameters.m_message = string.Format(CONFIRM_RESET_MESSAGE, m_assessmentData.m_assessmentInfo[id].m_name);
			parameters.m_message = CONFIRM_RESET_MESSAGE;
			parameters.m_acceptCallback = OnResetAssessmentConfirmation;
			// Replaces the popup's accept button label with "Reset".
			parameters.m_acceptText = CONFIRM_RESET_ACCEPT_TEXT;

			ConfirmPopup confirmResetModal = ConfirmPopup.Create(m_uiLayer, parameters);
            m_uiLayer.ShowModal(confirmResetModal);
            confirmResetModal.Show();
        }

		/// <summary>
		/// Builds the assignable lessons for this assessment from the full recommendation payload.
		/// The modal reports the chosen lesson ids to OnAssignLessonConfirm.
		/// </summary>
		public void AssignLessonsButtonClicked(string id) {
            AssignLessonsResult data = AssignLessonsResult.convertFromPayloads(id, m_recommendedLessons);

			m_uiLayer = UILayer.Find();

            AssignLessonsModal.Parameters parameters = new AssignLessonsModal.Parameters();
            parameters.m_title = "Assign Lessons: " + m_assessmentData.m_assessmentInfo[id.ToString()].m_name;
            AssignLessonsModal modal = AssignLessonsModal.Create(m_uiLayer, parameters);
            modal.Initialize(data, OnAssignLessonConfirm);
            m_uiLayer.ShowModal(modal);
            modal.Show();
        }

		/// <summary>
		/// Starts the family and asset requests and registers the back handler on the gate's action
		/// stack.
		/// </summary>
		public void OnClientLoaded(bool success) {
            Gate.Create();

            GetFamilyPayload(OnFamilyDataLoaded);
            GetAssets(ENGINE_ASSETS_NAME);

			StackAction actionEntry = new StackAction(null, BackButtonPressed);
			Gate.Find().actionStack.Push(actionEntry);
			// Balances the ShowInputBlocker in Initialize; the two requests above keep the count
			// above zero until they answer.
			HideInputBlocker();
		}

		/// <summary>
		/// Only the first successful response is handled; an empty one removes the key and retries
		/// through the stored closure.
		/// </summary>
		public void OnFamilyDataLoaded(string familyDataText) {
			if (familyCallbackCount > 0) {
				return;
			}
			if (string.IsNullOrEmpty(familyDataText)) {
				var pendingRequest = m_pendingRequests[GET_FAMILY_INFO];
				m_pendingRequests.Remove(GET_FAMILY_INFO);
				HideInputBlocker();
				pendingRequest();
				return;
			}
			m_pendingRequests.Remove(GET_FAMILY_INFO);
			m_familyInfo = LoadData<FamilyInfoPayload>(familyDataText);
			m_memberInfo = m_familyInfo.m_memberInfo;
			m_currentChildID = Gate.Find().GetActiveUserId();

			if (String.IsNullOrEmpty(m_currentChildID)) {
				// Without an active user, the first child account in the member dictionary is
				// chosen; First throws when the family has no child account.
				m_currentChildID = (from m_family_member_kvp in m_memberInfo where m_family_member_kvp.Value.m_accountType == "child" select m_family_member_kvp).First().Key;
			}

            InitializeProfileComboBox();
            HideInputBlocker();
			// Incremented only after a successful load, so empty-response retries still get
			// through.
			familyCallbackCount++;
		}

		public void LoadInitialAssessmentData(string assessmentDataText) {
			if (string.IsNullOrEmpty(assessmentDataText)) {
				var pendingRequest = m_pendingRequests[GET_ASSESSMENT_INFO];
				m_pendingRequests.Remove(GET_ASSESSMENT_INFO);
				HideInputBlocker();
				pendingRequest();
				return;
			}
			m_pendingRequests.Remove(GET_ASSESSMENT_INFO);
			m_assessmentData = LoadData<AssessmentInfoPayload>(assessmentDataText);
            // Requests lesson recommendations for every assessment id just loaded;
            // StoreRecommendations only stores them.
            GetLessonsPayload(m_assessmentData.m_assessmentIDs, StoreRecommendations);
            // Switches to the assessments tab and rebuilds it, even when the results tab was
            // showing.
            ChangeTab(0);
            m_tabs.tabItemsList[0].tabButton.isOn= true;
            HideInputBlocker();
		}

        void StoreRecommendations(string recommendationDataText) {
            if (string.IsNullOrEmpty(recommendationDataText))
            {
                var pendingRequest = m_pendingRequests[GET_LESSONS_INFO];
                m_pendingRequests.Remove(GET_LESSONS_INFO);
                HideInputBlocker();
                pendingRequest();
                return;
            }
            m_pendingRequests.Remove(GET_LESSONS_INFO);
            HideInputBlocker();
            m_recommendedLessons = LoadData<RecommendLessonPayload>(recommendationDataText);
        }

		/// <summary>
		/// Stores results and strips empty skill scores. It returns early when there is no instance
		/// info, leaving the payload as parsed.
		/// </summary>
		public void LoadInitialResultsData(string resultsDataText) {
			if (string.IsNullOrEmpty(resultsDataText)) {
				var pendingRequest = m_pendingRequests[GET_RESULTS_INFO];
				m_pendingRequests.Remove(GET_RESULTS_INFO);
				HideInputBlocker();
				pendingRequest();
				return;
			}
			m_pendingRequests.Remove(GET_RESULTS_INFO);
			m_resultsInfo = LoadData<AssessmentSkillResultInfoPayload>(resultsDataText);

            if (m_resultsInfo.m_instanceInfo == null) {
                HideInputBlocker();
                return;
            }

            foreach (KeyValuePair<string, InstanceInfoPayload> instances in m_resultsInfo.m_instanceInfo) {
                int skillIndex = m_resultsInfo.m_instanceInfo.Count - 1; //the last attempt is the most recent index.

                // Walks keys from last to first and fetches each key by position afresh, removing
                // skill results with zero total questions; e.g. {A: 5 questions, B: 0} keeps only
                // A.
                for (int skillCount = instances.Value.m_skillResults.Count - 1; skillCount >= 0; skillCount--) {
                    string key = instances.Value.m_skillResults.Keys.ElementAt(skillCount);
                    if (instances.Value.m_skillResults[key].m_totalQuestions == 0) {
                        instances.Value.m_skillResults.Remove(key);
                    }
                }
            }

            HideInputBlocker();
		}

		void AssessmentReset(string data) {
			if (string.IsNullOrEmpty(data)) {
				var pendingRequest = m_pendingRequests[CANCEL_ASSESSMENT];
				m_pendingRequests.Remove(CANCEL_ASSESSMENT);
				// Retrying before hiding keeps the count from touching zero between them: the
				// retry's show takes it up by one and the hide brings it back, so the blocker
				// stays up.
				pendingRequest();
				HideInputBlocker();
				return;
			}
			m_pendingRequests.Remove(CANCEL_ASSESSMENT);
            // Reloads assessments through LoadInitialAssessmentData, which rebuilds the
            // assessments tab after the reset.
            GetAssessmentsPayload(LoadInitialAssessmentData);
            HideInputBlocker();
		}

        void LessonsConfirmed(string payload) {
			if (string.IsNullOrEmpty(payload)) {
				var pendingRequest = m_pendingRequests[ASSIGN_LESSONS];
				m_pendingRequests.Remove(ASSIGN_LESSONS);
				pendingRequest();
				HideInputBlocker();
				return;
			}
            HideInputBlocker();

            m_pendingRequests.Remove(ASSIGN_LESSONS);

            ConfirmPopup.Parameters confirmParameters = new ConfirmPopup.Parameters();
            // Closing the confirmation popup through its cancel callback is what triggers the
            // lesson reload one frame later.
            confirmParameters.m_cancelCallback = () => { StartCoroutine(ConfirmedLessons()); };
            confirmParameters.m_message = string.Format(CONFIRM_LESSON_CONFIRM_POPUP_TEXT, m_memberInfo[m_currentChildID].m_firstname);
            ConfirmPopup modal = ConfirmLessonAssignPopup.Create(m_uiLayer, confirmParameters);

            modal.Show();
            m_uiLayer.ShowModal(modal);
        }

        IEnumerator ConfirmedLessons() {
            yield return null; //give it a frame, so the modal closing doesn't get overridden by the modal now showing.

            // Reloads recommendations so the results tab shows the newly assigned lessons.
            GetLessonsPayload(m_assessmentData.m_assessmentIDs, ReloadResultsTab);
        }

        void ReloadResultsTab(string data) {
            if (string.IsNullOrEmpty(data))
            {
                var pendingRequest = m_pendingRequests[GET_LESSONS_INFO];
                m_pendingRequests.Remove(GET_LESSONS_INFO);
                pendingRequest();
                HideInputBlocker();
                return;
            }
            m_pendingRequests.Remove(GET_LESSONS_INFO);
            m_recommendedLessons = LoadData<RecommendLessonPayload>(data);
            // Rebuilds the results tab and keeps the accordion that was open.
            BuildResultsTab(m_expandedResultId);
            HideInputBlocker();
        }

        void OnGetEngineAssets(string dataText)
        {
            if (string.IsNullOrEmpty(dataText))
            {
                var pendingRequest = m_pendingRequests[GET_ASSETS];
                m_pendingRequests.Remove(GET_ASSETS);
                pendingRequest();
                HideInputBlocker();
                return;
            }

            m_pendingRequests.Remove(GET_ASSETS);

            ExperienceAssetsPayload experienceAssetsData = LoadData<ExperienceAssetsPayload>(dataText);
            // Replaces the shared static map with the entry for the engine asset name; throws when
            // the payload lacks that key.
            m_engineAssetsMap = experienceAssetsData.m_assets[ENGINE_ASSETS_NAME];

            HideInputBlocker();
        }

        void OnConfirmAssessmentButtonClicked() {
            StartCoroutine(ConfirmAssessment());
        }

        /// <summary>
        /// Runs one frame after the popup accepts, then starts or resumes the stored assessment.
        /// </summary>
        IEnumerator ConfirmAssessment() {
            yield return null; //give it a frame, so the modal closing doesn't get overridden by the modal now showing.

            AssessmentInfoData assessmentInfo = m_assessmentData.m_assessmentInfo[m_assessmentToConfirm];

            // START status means an instance already exists, so it is resumed by instance id; any
            // other status starts a new instance by assessment id.
            if (assessmentInfo.m_assessmentStatus == AssessmentStatus.START)
            {
                ResumeAssessmentInstance(assessmentInfo.m_instanceID.ToString());
                yield break;
            }
            StartAssessmentInstance(assessmentInfo.m_id.ToString());
        }

        void OnConfirmAssessment(string data) {
			if (string.IsNullOrEmpty(data)) {
				Action pendingRequest;
                // Start takes priority when deciding which request to retry; otherwise a resume
                // key must exist.
                if (m_pendingRequests.Keys.Contains(START_ASSESSMENT))
                {
					pendingRequest = m_pendingRequests[START_ASSESSMENT];
					m_pendingRequests.Remove(START_ASSESSMENT);
                    
				}
                else
                {
					pendingRequest = m_pendingRequests[RESUME_ASSESSMENT];
					m_pendingRequests.Remove(RESUME_ASSESSMENT);
                }
				pendingRequest();
				HideInputBlocker();
				return;
			}
			// Removes both keys, since either request may have produced this response.
			m_pendingRequests.Remove(START_ASSESSMENT);
			m_pendingRequests.Remove(RESUME_ASSESSMENT);

            ExperienceControl experienceController = ExperienceControl.Find();
            experienceController.enabled = true;
            // Enables the experience and moves it to the modal canvas's sibling index within the
            // hierarchy.
            experienceController.transform.SetSiblingIndex(UILayer.Find().modalCanvas.transform.GetSiblingIndex());

            m_uiLayer = UILayer.Find();
            
            // Black fade: 1 second in, 1 second hold, 1 second out; the experience initializes
            // when the fade-in finishes.
            FadeTransition.Parameters transitionParams = new FadeTransition.Parameters();
            transitionParams.m_inColor = new Color(0f, 0f, 0f);
            transitionParams.m_outColor = new Color(0f, 0f, 0f);
            transitionParams.m_fadeInDuration = 1f;
            transitionParams.m_fadeOutDuration = 1f;
            transitionParams.m_stayDuration = 1f;
            transitionParams.m_fadeInDoneCallback += experienceController.Initialize;

            FadeTransition fadeColor = FadeTransition.Create(m_uiLayer.gameObject.transform, transitionParams);
            fadeColor.Initialize();

            // Runs right away up to its first yield, so the payload and event handlers are set
            // before the fade-in callback initializes the experience.
            StartCoroutine(LoadExperiencePayload(data));
			HideInputBlocker();
		}

        IEnumerator LoadExperiencePayload(string data)
        {
            Debug.Log("Load experience payload ienumerator: data: " + data);
            AssessmentExperienceInfoPayload experienceData = LoadData<AssessmentExperienceInfoPayload>(data);
            ExperienceControl pa = ExperienceControl.Find();

            pa.ExperiencePayload = experienceData;
            // When the response has no assessment info, the locally selected assessment is used;
            // otherwise its instance id is filled from the response's instance info.
            if(experienceData.m_assessmentInfo == null)
            {
                pa.m_assessmentInfoData = m_assessmentData.m_assessmentInfo[m_assessmentToConfirm];
            }else
            {
                experienceData.m_assessmentInfo.m_instanceID = experienceData.m_instanceInfo.m_id;
                pa.m_assessmentInfoData = experienceData.m_assessmentInfo;
            }

            pa.OnExperienceCancel += OnCancelAssessment;
            pa.OnExperienceFinish += OnFinishedAssessment;

            yield return new WaitForSeconds(0f);
        }

        public void OnCancelAssessment() {
            StartCoroutine(CancelAssessment());
        }

        /// <summary>
        /// Waits one frame, reloads and rebuilds the assessments tab, and fades out the experience.
        /// </summary>
        IEnumerator CancelAssessment() {
            yield return null; //give it a frame, so the modal closing doesn't get overridden by the modal now showing.

            ExperienceControl experienceController = ExperienceControl.Find();

            GetAssessmentsPayload(LoadAssessmentData);

            m_uiLayer = UILayer.Find();
            
            FadeTransition.Parameters transitionParams = new FadeTransition.Parameters();
            transitionParams.m_inColor = new Color(0f, 0f, 0f);
            transitionParams.m_outColor = new Color(0f, 0f, 0f);
            transitionParams.m_fadeInDuration = 1f;
            transitionParams.m_fadeOutDuration = 1f;
            transitionParams.m_stayDuration = 1f;
            transitionParams.m_fadeInDoneCallback += experienceController.AnimateOut;

            FadeTransition fadeColor = FadeTransition.Create(m_uiLayer.gameObject.transform, transitionParams);
            fadeColor.Initialize();
        }

        public void OnFinishedAssessment() {
            StartCoroutine(FinishAssessment());
        }

        /// <summary>
        /// Waits one frame, fades out the experience, then requests fresh assessments and results.
        /// The list is cleared now, and StoreNewResults rebuilds the results tab once data and
        /// lessons arrive.
        /// </summary>
        IEnumerator FinishAssessment() {
            yield return null; //give it a frame, so the modal closing doesn't get overridden by the modal now showing.

            ExperienceControl experienceController = ExperienceControl.Find();
            m_uiLayer = UILayer.Find();
            
            FadeTransition.Parameters transitionParams = new FadeTransition.Parameters();
            transitionParams.m_inColor = new Color(0f, 0f, 0f);
            transitionParams.m_outColor = new Color(0f, 0f, 0f);
            transitionParams.m_fadeInDuration = 1f;
            transitionParams.m_fadeOutDuration = 1f;
            transitionParams.m_stayDuration = 1f;
            transitionParams.m_fadeInDoneCallback += experienceController.AnimateOut;

            FadeTransition fadeColor = FadeTransition.Create(m_uiLayer.gameObject.transform, transitionParams);
            fadeColor.Initialize();

            ReloadPayloads();
            ClearNavigationContainer();
        }

        public void OnResetAssessmentConfirmation() {
            StartCoroutine(ResetAssessment());
        }

        IEnumerator ResetAssessment() {
            yield return null; //give it a frame, so the modal closing doesn't get overridden by the modal now showing.

            ResetAssessmentInstance(m_assessmentToReset, AssessmentReset);
        }

        public void OnAssignLessonConfirm(int[] lesson_ids) {
            StartCoroutine(AssignLessons(lesson_ids));
		}

        /// <summary>
        /// Waits one frame after the modal closes, then sends [childId, lessonIds] unless an
        /// assignment is already pending.
        /// </summary>
        IEnumerator AssignLessons(int[] lesson_ids) {
            yield return null; //give it a frame, so the modal closing doesn't get overridden by the modal now showing.

            if (m_pendingRequests.ContainsKey(ASSIGN_LESSONS)) {
				yield break;
			}
            ShowInputBlocker();
			m_pendingRequests.Add(ASSIGN_LESSONS, () => { OnAssignLessonConfirm(lesson_ids); });

			m_gate.pendingJsonParams = JsonConvert.SerializeObject(new object[]{ 
                m_currentChildID,
                lesson_ids
            });
            m_client.ApiRequest(ASSIGN_LESSONS, LessonsConfirmed);
        }
        
        /// <summary>
        /// Response text is URL-unescaped, then deserialized as a gate package; only the inner
        /// payload is returned. Malformed JSON makes JsonConvert throw.
        /// </summary>
        T LoadData<T>(string data) where T : Payload {
			GatePackage<ApiResponse<T>, T> apiResponse = JsonConvert.DeserializeObject<GatePackage<ApiResponse<T>, T>>(WWW.UnEscapeURL(data));
            return apiResponse.m_response.m_payload;
		}


        /// <summary>
        /// Builds a recommendation subset for one assessment id. It returns an empty payload if
        /// there are no recommendations, and a lesson shared by several skills is stored once. It
        /// expects m_recommendedLessons to be loaded already.
        /// </summary>
        RecommendLessonPayload FetchRecommendedLessons(string id)
        {
            RecommendLessonPayload lessons = new RecommendLessonPayload();
            if (!m_recommendedLessons.m_assessmentSkills.ContainsKey(id))
            {
                return lessons;
            }

            lessons.m_assessmentSkills.Add(id, m_recommendedLessons.m_assessmentSkills[id]);

            // Example: assessment "7" lists skills [3, 4], skill 3 has lessons [10, 11] and skill
            // 4 has [11]; the slice holds both skills and lessons 10 and 11.
            foreach(int skillId in m_recommendedLessons.m_assessmentSkills[id])
            {
                lessons.m_skillLessons.Add(skillId.ToString(), m_recommendedLessons.m_skillLessons[skillId.ToString()]);

                foreach(int lessonID in m_recommendedLessons.m_skillLessons[skillId.ToString()])
                {
                    lessons.m_lessonActivityInfo[lessonID.ToString()] = m_recommendedLessons.m_lessonActivityInfo[lessonID.ToString()];
                    lessons.m_lessonProgress[lessonID.ToString()] = m_recommendedLessons.m_lessonProgress[lessonID.ToString()];
                }
            }
            return lessons;
        }

        /// <summary>
        /// Two independent requests; only the results callback goes on to fetch lessons and switch
        /// tabs.
        /// </summary>
        void ReloadPayloads() {
            GetAssessmentsPayload(StoreNewAssessmentData);
            GetResultsPayload(StoreNewResults);
        }

        void LoadAssessmentData(string data) {
			if (string.IsNullOrEmpty(data)) {
				var pendingRequest = m_pendingRequests[GET_ASSESSMENT_INFO];
				m_pendingRequests.Remove(GET_ASSESSMENT_INFO);
				pendingRequest();
				HideInputBlocker();
				return;
			}
			m_pendingRequests.Remove(GET_ASSESSMENT_INFO);
			m_assessmentData = LoadData<AssessmentInfoPayload>(data);
			// Rebuilds the assessments tab with every accordion collapsed state reset.
			BuildAssessmentsTab(int.MinValue);
			HideInputBlocker();
        }

        /// <summary>
        /// Stores fresh assessment data without rebuilding any tab.
        /// </summary>
        void StoreNewAssessmentData(string data) {
            if (string.IsNullOrEmpty(data)) {
                var pendingRequest = m_pendingRequests[GET_ASSESSMENT_INFO];
                m_pendingRequests.Remove(GET_ASSESSMENT_INFO);
                pendingRequest();
                HideInputBlocker();
                return;
            }
            m_pendingRequests.Remove(GET_ASSESSMENT_INFO);
            m_assessmentData = LoadData<AssessmentInfoPayload>(data);

            HideInputBlocker();
        }

        void StoreNewResults(string data) {
            if (string.IsNullOrEmpty(data)) {
                var pendingRequest = m_pendingRequests[GET_RESULTS_INFO];
                m_pendingRequests.Remove(GET_RESULTS_INFO);
                pendingRequest();
                HideInputBlocker();
                return;
            }
            m_pendingRequests.Remove(GET_RESULTS_INFO);
            m_resultsInfo = LoadData<AssessmentSkillResultInfoPayload>(data);
            
            foreach (KeyValuePair<string, InstanceInfoPayload> instances in m_resultsInfo.m_instanceInfo) {
                int skillIndex = m_resultsInfo.m_instanceInfo.Count - 1; //the last attempt is the most recent index.

                for (int skillCount = instances.Value.m_skillResults.Count - 1; skillCount >= 0; skillCount--) {
                    string key = instances.Value.m_skillResults.Keys.ElementAt(skillCount);
                    if (instances.Value.m_skillResults[key].m_totalQuestions == 0) {
                        instances.Value.m_skillResults.Remove(key);
                    }
                }
            }

            // Lesson ids come from whatever assessment payload is stored when the results arrive.
            // After storing the lessons, the callback opens the results tab on the assessment just
            // taken.
            GetLessonsPayload(m_assessmentData.m_assessmentIDs, (string lessonData) => {
                StoreNewLessons(lessonData);
                m_expandedResultId = int.Parse(m_assessmentToConfirm);
                ChangeTab(1);
            });
            HideInputBlocker();
        }

        void StoreNewLessons(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                var pendingRequest = m_pendingRequests[GET_LESSONS_INFO];
                m_pendingRequests.Remove(GET_LESSONS_INFO);
                pendingRequest();
                HideInputBlocker();
                return;
            }
            m_pendingRequests.Remove(GET_LESSONS_INFO);

            m_recommendedLessons = LoadData<RecommendLessonPayload>(data);

            HideInputBlocker();
        }

        /// <summary>
        /// Static handler for the gate's back action. It pushes itself back onto the stack so the
        /// next back press is handled too.
        /// </summary>
        public static void BackButtonPressed(StackAction action) {
            if (instance != null) {

                StackAction actionEntry = new StackAction(null, BackButtonPressed);
                Gate.Find().actionStack.Push(actionEntry);

                ExperienceControl experienceController = ExperienceControl.Find(false);
                // Offers the cancel popup only while an experience is enabled and no modal or
                // blocker is showing.
                if (experienceController != null && experienceController.enabled && !UILayer.Find().modalCanvas.gameObject.activeSelf) {
                    ExperienceControl.CreateCancelAssessmentPopup();
                } 

                
            }
		}

		/// <summary>
		/// Shows the modal canvas as an input blocker, with an optional spinner, and counts the
		/// call.
		/// </summary>
		void ShowInputBlocker(bool IsSpinnerShow = true) {
            print("show blocker");
			m_uiLayer.modalCanvas.SetActive(true);
            if(IsSpinnerShow)
            {
                LoadingIndicator.ShowLoading();
            }
            m_inputBlockerShowCnt++;
		}

		/// <summary>
		/// Hides only when the count reaches zero; e.g. two shows then one hide leave it up, and a
		/// second hide removes it. Extra hides are clamped at zero.
		/// </summary>
		void HideInputBlocker() {
            print("hide blocker. Count: " + (m_inputBlockerShowCnt - 1) + ". pending requests: " + m_pendingRequests.Count);
            m_inputBlockerShowCnt--;
			if (m_inputBlockerShowCnt <= 0) {
				m_inputBlockerShowCnt = 0;
                LoadingIndicator.DestroyIndicator();
                m_uiLayer.modalCanvas.SetActive(false);
                print("Closing Input Blocker");
			}
		}
	}
}
