/*
 * Creates a confirm popup whose cancel button appears only when a cancel callback is supplied.
 * Awake links the cancel button to the base Modal's cancel handling. Create loads the prefab under
 * the modal canvas, sets the message, callbacks and button labels from Parameters, and returns it
 * hidden. AssignLessonConfirmPopup derives from this type and repeats the same steps.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class ConfirmPopupWithButtons : Modal
	{
		public static readonly string PREFAB_NAME = "ConfirmPopupWithButtons";

		[SerializeField]
		protected TextButton m_cancelButton;

		//------------------------------------------------------------------
		// Unity
		//------------------------------------------------------------------
		internal override void Awake()
		{
			base.Awake();

			// base.Awake runs first so the base modal is set up before the cancel listener is
			// added.
			m_cancelButton.onClick.AddListener(OnCancelButton);
		}

		// Factory method.
		// Creates ConfirmPopup, sets its parent and its content.
		public static ConfirmPopupWithButtons Create(UILayer uiLayer, object parameters)
		{
			// Create prefab.
			GameObject modalGo = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			ConfirmPopupWithButtons modal = modalGo.GetComponent<ConfirmPopupWithButtons>();

			modalGo.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				// The cast yields null for any argument that is not this Parameters type or a
				// subclass.
				Parameters suspendParameters = parameters as Parameters;
				
				// Set Message.
				if (!String.IsNullOrEmpty(suspendParameters.m_message))
					modal.m_message.text = suspendParameters.m_message;

				// Set Accept callback.
				if (suspendParameters.m_acceptCallback != null)
				{
					modal.Accept = suspendParameters.m_acceptCallback;
					// The label is set whenever there is a callback, even when the text is null.
					modal.m_acceptButton.SetText(suspendParameters.m_acceptButtonText);
				}

				// Set Cancel callback.
				if (suspendParameters.m_cancelCallback != null)
				{
					// Cancel button visibility follows the callback: with one the button is shown
					// and labelled, without one it is hidden.
					modal.m_cancelButton.gameObject.SetActive(true);
					modal.Cancel = suspendParameters.m_cancelCallback;
					modal.m_cancelButton.SetText(suspendParameters.m_cancelButtonText);
				}
				else
				{
					modal.m_cancelButton.gameObject.SetActive(false);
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
			public System.Action m_acceptCallback;
			public System.Action m_cancelCallback;
			/// <summary>
			/// Read only when m_acceptCallback is set.
			/// </summary>
			public string m_acceptButtonText;
			/// <summary>
			/// Read only when m_cancelCallback is set.
			/// </summary>
			public string m_cancelButtonText;
		}
	}
}
