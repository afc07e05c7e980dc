/*
 * Shows one skill assessment as a collapsible group. Initialize sets the header to the assessment
 * label with its lesson count and creates an AssignedLesson per lesson, in list order. It then
 * shows either the assign button or the assigned text, depending on whether any lesson is still
 * unassigned. Clicking assign checks the gate's subscription status and opens one of two popups.
 * The confirmation popup hands the unassigned lesson ids to the stored callback. The membership
 * popup destroys the GameObject passed to Create.
 */
using CYDAVIK.Core.V1.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1;

namespace CYDAVIK.PA.V1.UI
{
	public class LessonListElement : MonoBehaviour
	{
		public const string PREFAB_TABLET = "Tablet/LessonListElementTablet";
		public const string CONFIRM_ASSESSMENT_MESSAGE = "You are about to assign the following lessons to your child.";
		public const string FULL_ACCESS_MEMEBER_TEXT = "Currently you are not member of learnhub.example. In order to add these lessons for your child, you wil need to be a full member. Join today for unlimited acces to:";
		public const string MEMBERSHIP_URL = "https://www.learnhub.example/subscription";

		[SerializeField] private Button m_assignLessonButton;
		public Button assignLessonButton { get { return m_assignLessonButton;  } }

		[SerializeField] private Text m_headerLabel;
		public Text headerLabel { get { return m_headerLabel; } }

		[SerializeField] private GameObject m_lessonsParent;
		public GameObject lessonsParent { get { return m_lessonsParent; } }

		[SerializeField] private GameObject m_assignedText;

		private GameObject m_previousPopup;
		public static LessonListElement Create(Transform parent, GameObject previous)
		{
			string prefabName = PREFAB_TABLET;
			GameObject go = (GameObject)Instantiate(Resources.Load(prefabName));
			LessonListElement component = go.GetComponent<LessonListElement>();
			// In the assign flow this is the enclosing AssignLessonsModal's GameObject. It is
			// destroyed when the membership popup is either accepted or cancelled.
			component.m_previousPopup = previous;
			go.GetComponent<RectTransform>().SetParent(parent, false);
			return component;
		}

		private AssignSkillAssessmentInfo m_assignSkillAssessmentInfo;
		private List<AssignedLesson> m_assignedLessonList;
		private Action<int[]> m_confirmLessonCallback;

		public delegate void AssignLessonsDelegate(string[] lesson_ids);
		public event AssignLessonsDelegate OnAssignLessonConfirmation;

		public void Initialize(AssignSkillAssessmentInfo assignSkillAssessment, AssignLessonsModal tableAssignLesson, Action<int[]> lessonConfirmation)
		{
			this.m_assignSkillAssessmentInfo = assignSkillAssessment;
			this.m_confirmLessonCallback = lessonConfirmation;
			// For example, a label "Fractions" with three lessons gives the header "Fractions
			// (3)".
			m_headerLabel.text = assignSkillAssessment.m_label + " ("+assignSkillAssessment.assignLessonList.Count+")";
			name = assignSkillAssessment.m_label;

			// Clearing first keeps repeated Initialize calls from stacking handlers. Listeners
			// that a caller adds after this call are kept.
			m_assignLessonButton.onClick.RemoveAllListeners();
			m_assignLessonButton.onClick.AddListener(AssignLessonButtonClicked);

			CheckAssignButton(assignSkillAssessment);

			m_assignedLessonList = new List<AssignedLesson>();
			RectTransform parent = m_lessonsParent.GetComponent<RectTransform>();
			int index = 0;
			foreach (AssignLessonInfo assignLesson in assignSkillAssessment.assignLessonList)
			{
				AssignedLesson newLesson = AssignedLesson.Create(parent);
				newLesson.Initialize(assignLesson);
				m_assignedLessonList.Add(newLesson);
				// As in the modal, only the first lesson stays expanded.
				if (index > 0)
					newLesson.Expand(false);
				index++;
			}

		}

		public void Expand(bool expand)
		{
			GetComponent<UICollapsibleAccordion>().currentState = expand ? UICollapsibleAccordion.State.Expanded : UICollapsibleAccordion.State.Collapsed;
		}

		public void OnAssignLessonsButtonClick()
		{
			// Index i addresses both lists. This relies on Initialize having built
			// m_assignedLessonList from the same assignLessonList, in the same order.
			for (int i=0; i< m_assignSkillAssessmentInfo.assignLessonList.Count;i++)
			{
				if (m_assignSkillAssessmentInfo.assignLessonList[i].m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
				{
					m_assignSkillAssessmentInfo.assignLessonList[i].m_lessonState = AssignLessonInfo.LessonState.NOT_STARTED;
					m_assignedLessonList[i].SetState(AssignLessonInfo.LessonState.NOT_STARTED);
				}
			}

			// Now that no lesson is unassigned, re-running the check hides the button and shows
			// the assigned text.
			CheckAssignButton(m_assignSkillAssessmentInfo);
		}

		// Checks if assign lessons button appers depending of unassign lessons
		private void CheckAssignButton(AssignSkillAssessmentInfo assignSkillAssessmentInfo)
		{
			m_assignLessonButton.gameObject.SetActive(false);
			m_assignedText.SetActive(true);
			// The button and text start in the "all assigned" state and flip at the first
			// unassigned lesson. An empty lesson list keeps the assigned text.
			foreach (AssignLessonInfo lesson in assignSkillAssessmentInfo.assignLessonList)
			{
				if (lesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
				{
					//only shows assign lessons button if there are lessons that are unassigned
					m_assignLessonButton.gameObject.SetActive(true);
					m_assignedText.SetActive(false);
					break;
				}
			}
		}

		// Opens confirmation or "not a member" depending if user is a subscribed member
		public void AssignLessonButtonClicked()
		{
			int userIsMember = CYDAVIK.Core.V1.Gate.Gate.Find().IsSubscribed() ? 1 : 0;
			if (userIsMember == 0)
			{
				NotAMemberPopup();
			}
			else
			{
				AssignLessonConfirmationPopup();
			}

		}

		// Creates confirmation popup alert for assigning assessments
		private void AssignLessonConfirmationPopup()
		{
			UILayer uiLayer = UILayer.Find();
			AssignLessonConfirmPopup.Parameters parameters = new AssignLessonConfirmPopup.Parameters();
			parameters.m_message = CONFIRM_ASSESSMENT_MESSAGE;
			
			List<int> lessonsToAdd = new List<int>();
			List<string> m_lessonsName = new List<string>();
			// Unlike the modal's bulk flow, this leaves lesson states unchanged and only copies
			// the ids and labels of unassigned lessons. The ids reach m_confirmLessonCallback only
			// when the popup is accepted.
			foreach (AssignLessonInfo lesson in m_assignSkillAssessmentInfo.assignLessonList)
			{
				if (lesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
                {
					lessonsToAdd.Add(lesson.m_id);
					m_lessonsName.Add(lesson.m_label);
                }
			}
			parameters.m_lessonsNames = m_lessonsName.ToArray();

			parameters.m_acceptCallback += () =>
			{
				m_confirmLessonCallback(lessonsToAdd.ToArray());
			};
			parameters.m_acceptButtonText = "Confirm";
			

			AssignLessonConfirmPopup popup = AssignLessonConfirmPopup.Create(uiLayer, parameters);
			uiLayer.ShowModal(popup);
			popup.Show();
		}

		/// <summary>
		/// If clicking the Assign Lesson button and user is a "Guest" instead of member, Not a Member popup alert appears to prompt signup
		/// </summary>
		private void NotAMemberPopup()
		{
			UILayer uiLayer = UILayer.Find();
			MembershipModal.Parameters parameters = new MembershipModal.Parameters();

			parameters.m_acceptCallback += () =>
			{
				// Both outcomes destroy the GameObject given to Create; accepting also opens
				// MEMBERSHIP_URL.
				Destroy(m_previousPopup);
				Application.OpenURL(MEMBERSHIP_URL);
			};
			parameters.m_cancelCallback += () =>
			{
				Destroy(m_previousPopup);
			};

			MembershipModal popup = MembershipModal.Create(uiLayer, parameters);
			uiLayer.ShowModal(popup);
			popup.Show();
		}
	};
}
