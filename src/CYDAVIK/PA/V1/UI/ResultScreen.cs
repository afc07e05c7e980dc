/*
 * Shows a modal results window with three tabs: a table and a bar graph for one selected
 * assessment instance, and a line graph over all completed instances. Create instantiates the
 * prefab under the modal canvas, wires up the rotate list and returns the window hidden; Start
 * then calls Initialize, which hooks the close button and tabs and fills the rotate list from the
 * stored Parameters. Switching tabs destroys the previous graph and builds a new one. Picking a
 * rotate list item refills the current graph.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CYDAVIK.Core.V1.WebServices;

using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class ResultScreen : CYDAVIK.Core.V1.UI.Modal
	{
		/// <summary>
		/// Input for the Parameters overload of Create: m_instances is indexed by rotate list
		/// position, and m_assessmentsInfo is keyed by the assessment id as a string.
		/// </summary>
		public class Parameters
		{
			public Dictionary<string, SkillInfoPayload> m_skillsInfo = new Dictionary<string, SkillInfoPayload>();
			public List<InstanceInfoPayload> m_instances = new List<InstanceInfoPayload>();
			public Dictionary<string, int[]> m_assessmentsSkills = new Dictionary<string, int[]>();
			public Dictionary<string, AssessmentInfoData> m_assessmentsInfo = new Dictionary<string, AssessmentInfoData>();
			public string m_assessmentName = "assessment";
		}

		[SerializeField] Button m_closeButton;
		[SerializeField] TabMenu m_menu;
		[SerializeField] TabElement[] m_tabElements;
		[SerializeField] GameObject[] m_tabLinesElements;
		[SerializeField] Transform m_rotateListContainer;
		[SerializeField] Transform m_contentContainer;

		public static readonly string PREFAB_NAME = "ResultWindow";
		static readonly string PREFAB_NAME_ROTATE_LIST = "RotateList";

		Result m_result;
		ResultGraph m_graphContent;
		RotateList m_assessmentsList;
		Parameters m_parameters;

		void Start()
		{
			Initialize();
		}

		public void Initialize()
		{
			// setup button listeners
			m_closeButton.onClick.AddListener(() => 
			{
				CloseResultWindow();
			});

			m_menu.OnTabSelected += delegate(int index) {
				ChangePanel(index);
			};

			m_menu.Initialize(m_tabElements);
			foreach(TabElement element in m_menu.tabItemsList)
			{
				element.activeColor = new Color(1, 1, 1);
			}

			// Runs only when Parameters were supplied and hold instances. Each completed instance
			// is listed as its assessment name, two tabs and the raw last-update text, and the
			// last entry is then selected. An assessment id missing from m_assessmentsInfo throws
			// KeyNotFoundException.
			if(m_parameters != null && m_parameters.m_instances.Count > 0)
			{
				m_assessmentsList.Clear();
				foreach(InstanceInfoPayload Instance in m_parameters.m_instances)
				{
					if(Instance.m_assessmentStatus == AssessmentStatus.COMPLETED)
					{
						m_assessmentsList.Add(m_parameters.m_assessmentsInfo[Instance.m_assessmentId.ToString()].m_name + "\t\t" + Instance.m_lastUpdate);
					}
				}
				m_assessmentsList.SelectIndex(m_assessmentsList.Count - 1);
			}
		}

		void CloseResultWindow()
		{
			Close();
		}

		void ChangePanel(int index)
		{
			// Moving the chosen tab last makes Unity UI draw it above its siblings; only the
			// matching underline object stays active.
			m_tabElements[index].transform.SetAsLastSibling();
			for(int i = 0; i < m_tabLinesElements.Length; i++)
			{
				if(i == index)
				{
					m_tabLinesElements[i].SetActive(true);
				} else
				{
					m_tabLinesElements[i].SetActive(false);
				}
			}

			// Removes the old graph objects before the new graph is created in the same container.
			ClearContentContainer();
			switch(index)
			{
			case 0:
				m_graphContent = TableGraph.Create(m_contentContainer);
				// Fills the table only when m_result is set and holds at least currentIndex
				// groups; the instance itself is taken from m_parameters by rotate list position.
				if(m_result != null && m_result.count >= m_assessmentsList.currentIndex)
				{
					ResultGraph.Parameters parameters = new ResultGraph.Parameters();
					parameters.m_skillsInfo = m_parameters.m_skillsInfo;
					parameters.instanceInfo = m_parameters.m_instances[m_assessmentsList.currentIndex];
					parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
					m_graphContent.FillGraph(parameters);
				}
				m_assessmentsList.UpdateCurrentIndexList();
				break;
			case 1:
				m_graphContent = BarGraph.Create(m_contentContainer);
				if(m_result != null && m_result.count >= m_assessmentsList.currentIndex)
				{
					ResultGraph.Parameters parameters = new ResultGraph.Parameters();
					parameters.m_skillsInfo = m_parameters.m_skillsInfo;
					parameters.instanceInfo = m_parameters.m_instances[m_assessmentsList.currentIndex];
					parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
					m_graphContent.FillGraph(parameters);
				}
				m_assessmentsList.UpdateCurrentIndexList();
				break;
			case 2:
				// The line graph covers every completed instance, so the rotate list is switched
				// off and shows the assessment name instead. Items are added one by one, and
				// FillGraph then receives null.
				m_assessmentsList.OffRotateList();
				m_assessmentsList.SetTextRotateList(m_parameters.m_assessmentName);
				LineGraph line = LineGraph.Create(m_contentContainer);
				m_graphContent = line;
				foreach(InstanceInfoPayload Instance in m_parameters.m_instances)
				{
					if(Instance.m_assessmentStatus == AssessmentStatus.COMPLETED)
					{
						ResultGraph.Parameters parameters = new ResultGraph.Parameters();
						parameters.m_skillsInfo = m_parameters.m_skillsInfo;
						parameters.instanceInfo = Instance;
						parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
						line.AddItem(parameters);
					}
				}
				m_graphContent.FillGraph(null);
				break;
			}
		}

		/// <summary>
		/// Загружает и заполняет prefab для обучаемого результатами тестирования.
		/// </summary>
		public static ResultScreen Create(UILayer uiLayer, InstanceInfoPayload[] parameters, Dictionary<string,SkillInfoPayload> skillsInfo)
		{

			GameObject go_window = GameObject.Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME)) as GameObject;
			
			// Вытаскиваем компонент ResultScreen.
			ResultScreen resultWindow = go_window.GetComponent<ResultScreen>();
			// Passing worldPositionStays false keeps the prefab's local layout when it is placed
			// under the modal canvas.
			go_window.transform.SetParent(uiLayer.modalCanvas.transform, false);
			
			// Вешаем действия на кнопки Закрыть.
			resultWindow.m_acceptButton.onClick.AddListener(resultWindow.OnAcceptButton);

			resultWindow.m_assessmentsList = RotateList.Create(resultWindow.m_rotateListContainer, PREFAB_NAME_ROTATE_LIST);
			resultWindow.m_assessmentsList.OnItemSelected += resultWindow.OnRotateListSelected;
			resultWindow.m_assessmentsList.Initialize(null, RotateList.RotateListMode.FINITE);

			resultWindow.Hide();
			
			// Заполняем данными элементы на сцене окна.
			if(parameters != null)
			{
				// Converts the payloads to a Result, keeping completed instances only, then fills
				// labels from skillsInfo; a null array leaves m_result null.
				resultWindow.m_result = (Result)parameters;
				resultWindow.m_result.SetSkillNames(skillsInfo);
			}

			return resultWindow;
		}

		/// <summary>
		/// Same setup as the other overload, but it only stores the Parameters, which Initialize
		/// reads later.
		/// </summary>
		public static ResultScreen Create(UILayer uiLayer, Parameters parameters)
		{
			
			GameObject go_window = GameObject.Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME)) as GameObject;
			
			// Вытаскиваем компонент ResultScreen.
			ResultScreen resultWindow = go_window.GetComponent<ResultScreen>();
			go_window.transform.SetParent(uiLayer.modalCanvas.transform, false);
			
			// Вешаем действия на кнопки Закрыть.
			resultWindow.m_acceptButton.onClick.AddListener(resultWindow.OnAcceptButton);
			
			resultWindow.m_assessmentsList = RotateList.Create(resultWindow.m_rotateListContainer, PREFAB_NAME_ROTATE_LIST);
			resultWindow.m_assessmentsList.OnItemSelected += resultWindow.OnRotateListSelected;
			resultWindow.m_assessmentsList.Initialize(null, RotateList.RotateListMode.FINITE);
			
			resultWindow.Hide();
			
			// Заполняем данными элементы на сцене окна.
			resultWindow.m_parameters = parameters;

			return resultWindow;
		}

		/// <summary>
		/// Refills the current graph with the instance at the chosen position; this needs
		/// m_parameters and a graph already built by ChangePanel.
		/// </summary>
		void OnRotateListSelected(int index)
		{
			ResultGraph.Parameters parameters = new ResultGraph.Parameters();
			parameters.m_skillsInfo = m_parameters.m_skillsInfo;
			parameters.instanceInfo = m_parameters.m_instances[index];
			parameters.m_assessmentsSkills = m_parameters.m_assessmentsSkills;
			m_graphContent.FillGraph(parameters);
		}


		void ClearContentContainer()
		{
			// DestroyImmediate removes the child at once, so childCount drops on each pass; a
			// deferred Destroy would leave the count unchanged, and the loop would never end.
			while(m_contentContainer.childCount > 0)
			{
				DestroyImmediate(m_contentContainer.GetChild(0).gameObject);
			}
		}
	}
}
