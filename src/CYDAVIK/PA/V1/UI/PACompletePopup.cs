/*
 * Creates the assessment-complete modal from its prefab on the modal canvas. Only the accept
 * callback from Parameters is applied, and the modal is hidden until Start shows it on the first
 * frame after creation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class PACompletePopup : Modal
	{
		public class Parameters
		{
			public Action m_acceptCallback;
			public int m_idAssessmentComplete;
		}

		[SerializeField]
		public TextMeshProUGUI m_apCompleteText;

		public static readonly string PREFAB_NAME = "PACompletePopup";

		public static PACompletePopup Create(UILayer uiLayer, System.Object parameters)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load(PREFAB_NAME));
			PACompletePopup component = go.GetComponent<PACompletePopup>();
			go.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				// parameters must be null or a Parameters instance; any other type makes this null
				// and the next line throws.
				Parameters specificParameters = parameters as Parameters;

				if (specificParameters.m_acceptCallback != null)
				{
					component.Accept = specificParameters.m_acceptCallback;
				}
			}

			component.Hide();

			return component;
		}

		internal override void Awake()
		{
			base.Awake();
		}

		void Start()
		{
			Show();
		}
	}
}
