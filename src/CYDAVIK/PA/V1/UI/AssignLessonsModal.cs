/*
 * Presents a modal that lists skill assessments with their lessons and lets the user assign the
 * unassigned ones. Create places the prefab on the modal canvas, applies the title and cancel
 * callback, and hides it. Initialize stores the data and the confirmation delegate, toggles the
 * bulk assign button and rebuilds one LessonListElement per assessment. It also hooks each
 * element's button so that the modal is destroyed after the element handles the click. The bulk
 * button runs AssignLesson, which gathers every unassigned lesson id, closes this modal and opens
 * a confirmation popup. Accepting that popup passes the ids to the stored delegate.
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
	public class AssignLessonsModal : Modal
	{
		public class Parameters
		{
			public string m_title;
			public Action m_cancelCallback;
		}

		public const string CONFIRM_ASSESSMENT_MESSAGE = "You are about to assign the following lessons to your child.";
		public static readonly string PREFAB_NAME_TABLET = "Tablet/AssignLessonsModalTablet";
		public static readonly string TITLE_NAME = "Assign Lessons";

		List<string> m_lessonsList;

		[SerializeField] private Button m_cancelButton;
		[SerializeField] private GameObject m_content;
		[SerializeField] private TextButton m_assignLessonButton;
		public GameObject content { get { return m_content;	} }
		private TableAssignLesson m_tableAssignLesson;

		private List<LessonListElement> m_skillAssessmentList = new List<LessonListElement>();
		public List<LessonListElement> skillAssessmentList
		{
			get { return m_skillAssessmentList; }
			set { m_skillAssessmentList = value; }
		}

		private AssignLessonsResult m_assignLessonsResult;
		private Action<int[]> m_assignLessonConfirmation;

		internal override void Awake()
		{
			base.Awake();
			m_cancelButton.onClick.AddListener(OnCancelButton);
			m_assignLessonButton.onClick.AddListener(AssignLesson);
		}

		public static AssignLessonsModal Create(UILayer uiLayer, object parameters)
		{
			string prefabName = PREFAB_NAME_TABLET;
			string defaultTitle = TITLE_NAME;

			GameObject go = (GameObject)Instantiate(Resources.Load(prefabName));
			AssignLessonsModal component = go.GetComponent<AssignLessonsModal>();
			go.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				// The "as" cast yields null for any non-null object that is not a Parameters, and
				// the following field read then throws. Callers must pass null or a Parameters.
				Parameters specificParameters = parameters as Parameters;

				if (!string.IsNullOrEmpty(specificParameters.m_title))
				{
					component.m_title.text = specificParameters.m_title;
				}
				else
				{
					component.m_title.text = defaultTitle;
				}

				if (specificParameters.m_cancelCallback != null)
				{
					component.Cancel = specificParameters.m_cancelCallback;
				}
			}

			component.Hide();

			return component;
		}

		/// <summary>
		/// Initializes modal with data
		/// </summary>
		/// <param name="assignLessonsResult"> contains all needed information to create lesson list</param>
		/// <param name="assignLessonConfirmation">delegate to be called after lessons to be added are confirmed</param>
		public void Initialize(AssignLessonsResult assignLessonsResult, Action<int[]> assignLessonConfirmation)
		{
			this.m_assignLessonsResult = assignLessonsResult;
			this.m_assignLessonConfirmation = assignLessonConfirmation;
			CheckAssignLessonsButton(assignLessonsResult);
			// Old rows are destroyed before the list is rebuilt, so calling Initialize again
			// replaces the list instead of appending to it. Unity defers Destroy to the end of the
			// frame, so destroying children while iterating the transform is allowed.
			ClearAssignedTableList(m_content);
			BuildAssignedList(m_content, assignLessonsResult);

			// Each element's Initialize clears its button listeners and adds its own handler
			// first. This listener, added afterwards, survives that clearing and runs second,
			// destroying the whole modal once the element has opened its popup.
			foreach (LessonListElement skillAssessment in skillAssessmentList)
				skillAssessment.assignLessonButton.onClick.AddListener(AssignLessonButtonClicked);
		}

		// Creates a confirmation popup alert and sets the Yes and Cancel callbacks
		private void AssignLesson()
		{
			UILayer uiLayer = UILayer.Find();
			AssignLessonConfirmPopup.Parameters parameters = new AssignLessonConfirmPopup.Parameters();
			parameters.m_message = CONFIRM_ASSESSMENT_MESSAGE;
			
			List<int> lessonsToAdd = new List<int>();
			List<string> m_lessonsName = new List<string>();
			// Lessons are marked NOT_STARTED as they are collected, before the popup's accept
			// callback runs. A later call therefore finds none of them still unassigned.
			foreach(AssignSkillAssessmentInfo assessmenty in m_assignLessonsResult.skillAssessmenList)
			{
				foreach(AssignLessonInfo lesson in assessmenty.assignLessonList)
				{
					if(lesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
					{
						lessonsToAdd.Add(lesson.m_id);
						m_lessonsName.Add(lesson.m_label);
                        lesson.m_lessonState = AssignLessonInfo.LessonState.NOT_STARTED;
					}

				}
			}
			Debug.LogWarning(string.Join("\n", m_lessonsName.ToArray()));
			parameters.m_lessonsNames = m_lessonsName.ToArray();

			// The lambda captures lessonsToAdd, so the ids reach m_assignLessonConfirmation only
			// when the popup is accepted, after this modal has already been closed.
			parameters.m_acceptCallback += () =>
			{
				m_assignLessonConfirmation(lessonsToAdd.ToArray());
			};
			parameters.m_acceptButtonText = "Confirm";

			Close();

			AssignLessonConfirmPopup popup = AssignLessonConfirmPopup.Create(uiLayer, parameters);
			uiLayer.ShowModal(popup);
			popup.Show();
		}

		private void CloseAssignLessonsModal()
		{
			Close();
		}

		// Builds several lesson lists
		private void BuildAssignedList(GameObject parent, AssignLessonsResult assignLessonsResult)
		{
			// Only the references are dropped here; the row objects themselves were already queued
			// for destruction by ClearAssignedTableList.
			m_skillAssessmentList.Clear();
			int index = 0;
			RectTransform content = m_content.GetComponent<RectTransform>();

			foreach (AssignSkillAssessmentInfo assignSkillAssessment in assignLessonsResult.skillAssessmenList)
			{
				LessonListElement listElement = LessonListElement.Create(content, gameObject);
				listElement.Initialize(assignSkillAssessment, this, m_assignLessonConfirmation);
				m_skillAssessmentList.Add(listElement);

				// Only the first assessment stays expanded. For example, three assessments end up
				// expanded, collapsed, collapsed.
				if (index > 0)
					listElement.Expand(false);

				index++;
			}
		}

		// Removes lessons from list
		private void ClearAssignedTableList(GameObject parent)
		{
			foreach (Transform child in parent.transform)
			{
				Destroy(child.gameObject);
			}
		}

		//Checks if assign lessons button appers depending of unassign lessons
		private void CheckAssignLessonsButton(AssignLessonsResult assignLessonsResult)
		{
			m_assignLessonButton.gameObject.SetActive(false);
			// The break limits the counter to one per assessment, so it counts assessments holding
			// any unassigned lesson, not lessons. One assessment with four unassigned lessons
			// gives 1 and the button stays hidden; two such assessments give 2 and the button
			// shows.
			int unAssignLessons = 0;
			foreach (AssignSkillAssessmentInfo skillAssessmentInfo in assignLessonsResult.skillAssessmenList)
			{
				foreach (AssignLessonInfo lesson in skillAssessmentInfo.assignLessonList)
				{
					if(lesson.m_lessonState == AssignLessonInfo.LessonState.UNASSIGNED)
					{
						unAssignLessons++;
						break;
					}
				}

			}
			//only displays assign lessons button if there are more than 1 skill assessments with unassign lessons
			if (unAssignLessons > 1)
				m_assignLessonButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// Removes the individual modal that appears when clicking on an individual assign lesson button
		/// </summary>
		private void AssignLessonButtonClicked()
		{
			Destroy(gameObject);
		}


	}
}
