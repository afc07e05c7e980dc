/*
 * Renders one lesson. Create instantiates the tablet prefab under a parent. Initialize sets the
 * label, the progress value and the state text, and adds one ActivityLesson row per activity. At
 * most m_activitiesShown rows are active at a time. The scroll buttons move that window through
 * m_activities, with m_currentMaxActivity holding the exclusive end of the visible range, and both
 * buttons are hidden when everything fits. Expand drives the accordion on the same object.
 */
using CYDAVIK.Core.V1.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1;

namespace CYDAVIK.PA.V1.UI
{
    public class AssignedLesson : MonoBehaviour
    {
        public const string PREFAB_NAME_TABLET = "Tablet/AssignedLessonTablet";
        public const string PREFAB_NAME_PHONE = "Phone/AssignedLessonPhone";

        private const string TEXT_COMPLETED = "Completed";
        private const string TEXT_INPROGRESS = "In progress";
        private const string TEXT_UNASSIGNED = "Unassigned";
        private const string TEXT_NOTSTARTED = "Not started";

        [SerializeField] private TextMeshProUGUI m_lessonLabel;
        public TextMeshProUGUI lessonLabel  { get { return m_lessonLabel; } }

        [SerializeField] private LessonProgressBar m_lessonProgressBar;
        public LessonProgressBar lessonProgressBar { get { return m_lessonProgressBar; } }

        [SerializeField] private GameObject m_parentActivity;
        public GameObject parentActivity { get { return m_parentActivity; } }

        [SerializeField] private Button m_buttonScrollLeft;
        public Button buttonScrollLeft { get { return m_buttonScrollLeft; } }

        [SerializeField] private Button m_buttonScrollRight;
        public Button buttonScrollRight { get { return m_buttonScrollRight; } }

        [SerializeField] private Scrollbar m_scrollBar;

        Slider m_slider;



        /// <summary>
        /// These are the window size and its exclusive end index. Both start at 5, so activities 0
        /// to 4 are the visible ones after Initialize.
        /// </summary>
        int m_activitiesShown = 5;
        int m_currentMaxActivity = 5;

        List<ActivityLesson> m_activities = new List<ActivityLesson>();

        public static AssignedLesson Create(Transform parent)
        {
            string prefabName = PREFAB_NAME_TABLET;

            GameObject go = (GameObject)Instantiate(Resources.Load(prefabName));
            AssignedLesson component = go.GetComponent<AssignedLesson>();
            go.GetComponent<RectTransform>().SetParent(parent, false);
            return component;
        }

        public void Initialize(AssignLessonInfo assignLesson)
        {
            m_lessonLabel.text = assignLesson.m_label;

            m_lessonProgressBar.progress = assignLesson.m_progress;
            name = assignLesson.m_label;
            SetState(assignLesson.m_lessonState);
            RectTransform parent = m_parentActivity.GetComponent<RectTransform>();
            int count = 0;
            foreach (AssignActivityInfo activity in assignLesson.assignActivityList)
            {
                ActivityLesson newActivity = ActivityLesson.Create(parent);
                newActivity.Initialize(activity);
                m_activities.Add(newActivity);
                count++;
                // After the increment count is 1-based, so the sixth activity and every later one
                // start inactive. Their icons load only when scrolling enables them.
                if (count > m_activitiesShown)
					newActivity.gameObject.SetActive(false);
            }
            // With five or fewer activities there is nothing to page through, so both scroll
            // buttons are hidden.
            if(count <= m_activitiesShown)
            {
				m_buttonScrollLeft.gameObject.SetActive(false);
				m_buttonScrollRight.gameObject.SetActive(false);
			}
        }

        public void SetState(AssignLessonInfo.LessonState lessonState)
        {
            if (lessonState == AssignLessonInfo.LessonState.COMPLETED)
                m_lessonProgressBar.lessonProgressLabel = TEXT_COMPLETED;
            else if (lessonState == AssignLessonInfo.LessonState.IN_PROGRESS)
                m_lessonProgressBar.lessonProgressLabel = TEXT_INPROGRESS;
            else if (lessonState == AssignLessonInfo.LessonState.NOT_STARTED)
                m_lessonProgressBar.lessonProgressLabel = TEXT_NOTSTARTED;
            // Each of the four states sets its own label; any other value leaves the previous
            // label in place.
            if (lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
                m_lessonProgressBar.lessonProgressLabel = TEXT_UNASSIGNED;
        }

        void Awake()
        {
            m_buttonScrollLeft.onClick.AddListener(OnScrollLeft);
            m_buttonScrollRight.onClick.AddListener(OnScrollRight);
        }

        public void Expand(bool expand)
        {
            // Requires a UICollapsibleAccordion on this GameObject; otherwise GetComponent returns
            // null and the assignment throws.
            GetComponent<UICollapsibleAccordion>().currentState = expand ? UICollapsibleAccordion.State.Expanded : UICollapsibleAccordion.State.Collapsed;
        }

        void OnScrollLeft()
        {
            if (m_activities.Count > m_activitiesShown)
            {
                foreach (ActivityLesson activity in m_activities)
                {
                    activity.gameObject.SetActive(false);
                }

                // The end moves back by one window but never below the window size, so the start
                // index never goes negative. With 12 activities and the end at 12, the end becomes
                // 7 and rows 2 to 6 show; the next step gives 5 and rows 0 to 4.
                m_currentMaxActivity = m_currentMaxActivity - m_activitiesShown < m_activitiesShown ? m_activitiesShown : m_currentMaxActivity - m_activitiesShown;
                for (int i = m_currentMaxActivity - m_activitiesShown; i < m_currentMaxActivity; i++)
                {
                    m_activities[i].gameObject.SetActive(true);
                }
            }
        }

        void OnScrollRight()
        {
            if (m_activities.Count > m_activitiesShown)
            {
                foreach (ActivityLesson activity in m_activities)
                {
                    activity.gameObject.SetActive(false);
                }

                // The end moves forward by one window but is capped at the activity count, and the
                // visible window always spans m_activitiesShown rows. With 12 activities, an end
                // of 5 becomes 10 (rows 5 to 9) and then 12 (rows 7 to 11), so the last page
                // overlaps the one before it.
                m_currentMaxActivity = m_currentMaxActivity + m_activitiesShown > m_activities.Count ? m_activities.Count : m_currentMaxActivity + m_activitiesShown;
                for (int i = m_currentMaxActivity - m_activitiesShown; i < m_currentMaxActivity; i++)
                {
                    m_activities[i].gameObject.SetActive(true);
                }
            }
        }


    }
}
