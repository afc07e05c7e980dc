/*
 * Creates an information modal from its prefab under the UI layer's modal canvas. Awake connects
 * the cancel button, and Create connects the accept button to the base Modal handlers. The modal
 * is returned hidden.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class InfoModal : Modal
	{
		/// <summary>
		/// Private, unlike the confirm popups' public field; the name is the prefab's Resources
		/// path.
		/// </summary>
		const string PREFAB_NAME = "InfoModal";

		[SerializeField]
		protected Button m_cancelButton;

		[SerializeField]
		private GameObject m_srollPanel;

		//------------------------------------------------------------------
		// Unity
		//------------------------------------------------------------------
		internal override void Awake()
		{
			base.Awake();

			// The cancel listener is added after the base modal's own Awake setup.
			m_cancelButton.onClick.AddListener(OnCancelButton);
		}

		// Factory method.
		// Creates ConfirmPopup, sets its parent and its content.
		public static InfoModal Create(UILayer uiLayer)
		{
			// Create prefab.
			GameObject modalGo = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			InfoModal modal = modalGo.GetComponent<InfoModal>();

			modalGo.transform.SetParent(uiLayer.modalCanvas.transform, false);

			// The accept listener is added here in Create rather than in Awake, so this wiring
			// happens only for instances made through this factory.
			modal.m_acceptButton.onClick.AddListener(modal.OnAcceptButton);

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
		}
	}
}
