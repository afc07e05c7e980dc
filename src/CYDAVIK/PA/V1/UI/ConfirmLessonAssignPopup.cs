/*
 * Creates a confirm popup for lesson assignment from its own prefab and attaches it under the UI
 * layer's modal canvas. A Parameters object may supply a title, a message and a cancel callback,
 * and only those three are applied. The popup is returned hidden.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class ConfirmLessonAssignPopup : ConfirmPopup
	{
		/// <summary>
		/// Hides the base PREFAB_NAME so this factory loads its own prefab.
		/// </summary>
		public new static readonly string PREFAB_NAME = "ConfirmLessonsAssignPopup";

		// Factory method.
		// Creates ConfirmPopup, sets its parent and its content.
		public static new ConfirmLessonAssignPopup Create(UILayer uiLayer, object parameters)
		{
			// Create prefab.
			GameObject modalGo = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			ConfirmLessonAssignPopup modal = modalGo.GetComponent<ConfirmLessonAssignPopup>();

			modalGo.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				// The argument must be a ConfirmPopup.Parameters; any other type yields null from
				// the cast.
				Parameters suspendParameters = parameters as Parameters;

				// Set Title.
				if (!String.IsNullOrEmpty(suspendParameters.m_title))
					modal.m_title.text = suspendParameters.m_title;
				// Set Message.
				if (!String.IsNullOrEmpty(suspendParameters.m_message))
					modal.m_message.text = suspendParameters.m_message;

				// Set Cancel callback.
				if (suspendParameters.m_cancelCallback != null)
					modal.Cancel = suspendParameters.m_cancelCallback;
			}

			// The caller is expected to show the popup.
			modal.Hide();

			return modal;
		}
	}
}
