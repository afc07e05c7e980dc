/*
 * Creates the skip-skill modal on the modal canvas with an optional title, message, accept
 * callback and cancel callback, then hides it. Start shows it on the first frame after creation.
 * Both the cancel and close buttons call Close.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class SkipSkillPopup : Modal
	{
		public class Parameters
		{
			public string m_title;
			public string m_message;
			public Action m_acceptCallback;
			public Action m_cancelCallback;
		}

		private const string PREFAB_NAME = "SkipSkillPopup";

		[SerializeField] protected Button m_cancelButton;
		[SerializeField] protected Button m_closeButton;

		public static SkipSkillPopup Create(UILayer uiLayer, object parameters)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load(PREFAB_NAME));
			SkipSkillPopup component = go.GetComponent<SkipSkillPopup>();
			go.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				Parameters specificParameters = parameters as Parameters;

				if (!string.IsNullOrEmpty(specificParameters.m_title))
				{
					component.m_title.text = specificParameters.m_title;
				}
				else
				{
					// An empty title clears the field, while an empty message keeps the prefab's
					// text.
					component.m_title.text = string.Empty;
				}

				if (!string.IsNullOrEmpty(specificParameters.m_message))
				{
					component.m_message.text = specificParameters.m_message;
				}

				if (specificParameters.m_acceptCallback != null)
				{
					component.Accept = specificParameters.m_acceptCallback;
				}

				if (specificParameters.m_cancelCallback != null)
				{
					component.Cancel = specificParameters.m_cancelCallback;
				}
			}

			component.Hide();

			return component;
		}

		void Awake()
		{
			base.Awake();
			m_cancelButton.onClick.AddListener(Close);
			m_closeButton.onClick.AddListener(Close);
			// The popup starts fully transparent from instantiation, and Start then calls Show.
			GetComponent<CanvasGroup>().alpha = 0;
		}

		void Start()
		{
			Show();
		}
	}
}
