using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	public abstract class PopInMenu : MonoBehaviour
	{
		#region Constants
		private const string CLOSE_BUTTON_NAME = "CloseButton";
		#endregion Constants

		#region Structures
		public enum Direction
		{
			IN_FROM_TOP,
			IN_FROM_BOTTOM,
			IN_FROM_LEFT,
			IN_FROM_RIGHT,
			OUT_TO_TOP,
			OUT_TO_BOTTOM,
			OUT_TO_LEFT,
			OUT_TO_RIGHT,
		}
		#endregion Structures

		#region Inspector Variables
		[SerializeField]
		protected Button m_closeButton = null;
		#endregion Inspector Variables

		#region Member Variables
		protected Direction m_inDirection;

		protected Direction m_outDirection;

		protected Action CompleteInTween;

		protected Action CompleteOutTween;

		protected bool m_isInitialized;

		protected bool m_isCloseButtonRequired;
		#endregion Member Variables

		#region Framework Functions
		/// <summary>
		/// An inspector-assigned close button takes priority; the child lookup by name happens only
		/// when that field is empty.
		/// </summary>
		protected virtual void Awake()
		{
			//	Check for close button only if the button is still null from the inspector.
			if (m_closeButton == null)
			{
				//	Try to find the close button.
				var tf = transform.FindChild(CLOSE_BUTTON_NAME);

				if (tf != null)
				{
					//	Apply the close button value if it was found.
					m_closeButton = tf.GetComponent<Button>();

					//	Check and warn about a missing button component.
					if (m_closeButton == null)
					{
						Debug.LogError("Close button is set to required, but there was no button found on the game object.");
						// Returning here leaves no Hide listener attached, so the menu cannot be
						// closed through a button.
						return;
					}
				}
				else
				{
					//	Check that it was required.
					if (m_isCloseButtonRequired)
					{
						//	Warn that a close button was not found.
						Debug.LogError("Close button is set to required, but was not assigned for found as a child.");
						return;
					}
				}
			}

			//	Add the Hide function as a listener if there is a close button set from the inspector or found as a child.
			if (m_closeButton != null)
			{
				// The close button always hides the menu; subclasses set the actual slide-out
				// through m_outDirection.
				m_closeButton.onClick.AddListener(Hide);
			}
		}
		#endregion Framework Functions

		#region Helper Functions
		/// <summary>
		/// Only IN_ values are handled here; an OUT_ value in m_inDirection does nothing.
		/// </summary>
		protected void TweenIn()
		{
			switch (m_inDirection)
			{
				case Direction.IN_FROM_BOTTOM:
					InFromBottom();
					break;

				case Direction.IN_FROM_TOP:
					InFromTop();
					break;

				case Direction.IN_FROM_LEFT:
					InFromLeft();
					break;

				case Direction.IN_FROM_RIGHT:
					InFromRight();
					break;
			}
		}

		/// <summary>
		/// Only OUT_ values are handled here; an IN_ value in m_outDirection does nothing.
		/// </summary>
		protected void TweenOut()
		{
			switch (m_outDirection)
			{
				case Direction.OUT_TO_BOTTOM:
					OutToBottom();
					break;

				case Direction.OUT_TO_TOP:
					OutToTop();
					break;

				case Direction.OUT_TO_LEFT:
					OutToLeft();
					break;

				case Direction.OUT_TO_RIGHT:
					OutToRight();
					break;
			}
		}

		public virtual void Show()
		{
			TweenIn();
		}

		public virtual void Hide()
		{
			TweenOut();
		}

		public virtual void Kill()
		{ }

		protected virtual void InFromTop()
		{ }

		protected virtual void InFromBottom()
		{ }

		protected virtual void InFromLeft()
		{ }

		protected virtual void InFromRight()
		{ }

		protected virtual void OutToTop()
		{ }

		protected virtual void OutToBottom()
		{ }

		protected virtual void OutToLeft()
		{ }

		protected virtual void OutToRight()
		{ }
		#endregion Helper Functions
	}
}
