/*
 * Builds the intro modal from its prefab on the modal canvas, passes the title and message through
 * ParseMarkup, attaches optional accept and cancel callbacks, and hides the modal. Start then
 * shows it on the first frame after creation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.UI;
using TMPro;
using CYDAVIK.PA.V1.Utils;

namespace CYDAVIK.PA.V1.UI
{
	public class IntroPopup : Modal
	{
		public static readonly string PREFAB_NAME = "IntroPopup";

		public class Parameters
		{
			public string m_title;
			public string m_message;
			public Action m_acceptCallback;
			public Action m_cancelCallback;
		}

		public static IntroPopup Create(UILayer uiLayer, System.Object parameters)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load(PREFAB_NAME));
			IntroPopup component = go.GetComponent<IntroPopup>();
			go.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				// parameters must be null or a Parameters instance. "as" returns null for any
				// other type, and the next field read then throws.
				Parameters specificParameters = parameters as Parameters;

				if (!string.IsNullOrEmpty(specificParameters.m_title))
				{
					component.m_titlePro.text = specificParameters.m_title.ParseMarkup();
				}
				else
				{
					// An empty title clears the field, while an empty message leaves the prefab's
					// text unchanged.
					component.m_titlePro.text = string.Empty;
				}

				if (!string.IsNullOrEmpty(specificParameters.m_message))
				{
					component.m_messagePro.text = specificParameters.m_message.ParseMarkup();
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
