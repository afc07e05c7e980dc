/*
 * Builds the confirm popup that also lists lesson names, one row per name. The static Create loads
 * the prefab, attaches it to the UI layer's modal canvas and copies message, accept and cancel
 * settings from a Parameters object. It then adds a row under the names container for each name.
 * The popup comes back hidden, so the caller must show it.
 */
using CYDAVIK.Core.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class AssignLessonConfirmPopup : ConfirmPopupWithButtons
	{
		/// <summary>
		/// Hides the base PREFAB_NAME, so Create here loads this popup's own prefab instead of the
		/// plain button popup.
		/// </summary>
		public new static readonly string PREFAB_NAME = "AssignLessonConfirmPopup";

		[SerializeField]
		private VerticalLayoutGroup m_lessonNamesContainer;

		[SerializeField]
		private GameObject m_lessonNamePrefab;

		// Factory method.
		// Creates ConfirmPopup, sets its parent and its content.
		public static new AssignLessonConfirmPopup Create(UILayer uiLayer, object parameters)
		{
			// Create prefab.
			GameObject modalGo = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			AssignLessonConfirmPopup modal = modalGo.GetComponent<AssignLessonConfirmPopup>();

			// Passing false keeps the prefab's local layout rather than its world position when it
			// moves under the modal canvas.
			modalGo.transform.SetParent(uiLayer.modalCanvas.transform, false);

			if (parameters != null)
			{
				// The as cast gives null unless the argument is this nested Parameters type or a
				// subclass, so callers must pass that type whenever they pass anything.
				Parameters parametersAssignLessonParameters = parameters as Parameters;

				// Set Message.
				if (!String.IsNullOrEmpty(parametersAssignLessonParameters.m_message))
					modal.m_message.text = parametersAssignLessonParameters.m_message;

				// Set Accept callback.
				if (parametersAssignLessonParameters.m_acceptCallback != null)
				{
					// The accept button's label is set only when a callback is given; otherwise
					// the prefab's label and Accept stay as they were.
					modal.Accept = parametersAssignLessonParameters.m_acceptCallback;
					modal.m_acceptButton.SetText(parametersAssignLessonParameters.m_acceptButtonText);
				}

				// Set Cancel callback.
				if (parametersAssignLessonParameters.m_cancelCallback != null)
				{
					// The cancel button is shown only when a cancel callback exists, so a popup
					// without one offers accept alone.
					modal.m_cancelButton.gameObject.SetActive(true);
					modal.Cancel = parametersAssignLessonParameters.m_cancelCallback;
					modal.m_cancelButton.SetText(parametersAssignLessonParameters.m_cancelButtonText);
				}
				else
				{
					modal.m_cancelButton.gameObject.SetActive(false);
				}

				// Rows are built only for a non-empty array and an assigned row prefab; an empty
				// or null list leaves the container empty.
				if (parametersAssignLessonParameters.m_lessonsNames != null && parametersAssignLessonParameters.m_lessonsNames.Length > 0 && modal.m_lessonNamePrefab != null)
				{
					foreach (string lessonName in parametersAssignLessonParameters.m_lessonsNames)
					{
						// Each name gets its own instance, added in array order, so three names
						// give three rows stacked by the vertical layout group.
						GameObject lessonNameGameObject = (GameObject)Instantiate(modal.m_lessonNamePrefab);
						lessonNameGameObject.transform.SetParent(modal.m_lessonNamesContainer.transform, false);
						AssignLessonConfirmLessonName lessonNameComponent = lessonNameGameObject.GetComponent<AssignLessonConfirmLessonName>();
						lessonNameComponent.text = lessonName;
					}
				}
			}

			// Created hidden, so nothing appears until the caller shows it.
			modal.Hide();

			return modal;
		}

		public class Parameters : ConfirmPopupWithButtons.Parameters
		{
			public string[] m_lessonsNames;
		}
	}
}
