/*
 * Creates a simple confirm popup with a title, a message, and accept and cancel actions. Awake
 * connects the cancel button to the base Modal's cancel handling. Create instantiates the prefab
 * under the modal canvas, copies the supplied Parameters onto it and returns it hidden. The title
 * is blanked when none is given, while the message and button label keep their prefab values.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
	public class ConfirmPopup : Modal
	{
		public static readonly string PREFAB_NAME = "ConfirmPopup";

		/// <summary>
		/// Extra button beyond the base modal's accept button, linked to cancel handling in Awake.
		/// </summary>
		[SerializeField]
		protected TextButton m_cancelButton;

		//------------------------------------------------------------------
		// Unity
		//------------------------------------------------------------------
		internal override void Awake()
		{
			// The base setup runs before the cancel listener is added.
			base.Awake();

			m_cancelButton.onClick.AddListener(OnCancelButton);
		}

		// Factory method.
		// Creates ConfirmPopup, sets its parent and its content.
		public static ConfirmPopup Create(UILayer uiLayer, object parameters)
		{
			// Create prefab.
			GameObject modalGo = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			ConfirmPopup modal = modalGo.GetComponent<ConfirmPopup>();

			modalGo.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				// Other parameter types give null here, so callers must pass this nested
				// Parameters type.
				Parameters suspendParameters = parameters as Parameters;

				if (!String.IsNullOrEmpty(suspendParameters.m_title))
				{
					// Set Title.
					modal.m_title.text = suspendParameters.m_title;
				}
				else
				{
					// An empty or missing title blanks the prefab's title text, unlike the
					// message, which keeps its default.
					modal.m_title.text = string.Empty;
				}

				// Set Message.
				if (!String.IsNullOrEmpty(suspendParameters.m_message))
					modal.m_message.text = suspendParameters.m_message;
				
				// Set Accept callback.
				if (suspendParameters.m_acceptCallback != null)
					modal.Accept = suspendParameters.m_acceptCallback;
				
				// Set Cancel callback.
				if (suspendParameters.m_cancelCallback != null)
					modal.Cancel = suspendParameters.m_cancelCallback;

				// set button text
				if (suspendParameters.m_acceptText != null)
				{
					// The accept label is applied on its own, whether or not an accept callback
					// was given.
					modal.m_acceptButton.SetText(suspendParameters.m_acceptText);
				}
			}

			modal.Hide();

			return modal;
		}

		//------------------------------------------------------------------
		// Serialized types.
		//------------------------------------------------------------------
		public class Parameters
		{
			public string m_title;
			public string m_message;
			/// <summary>
			/// When null, the accept button keeps its prefab label.
			/// </summary>
			public String m_acceptText;
			public System.Action m_acceptCallback;
			public System.Action m_cancelCallback;
		}
	}
}
