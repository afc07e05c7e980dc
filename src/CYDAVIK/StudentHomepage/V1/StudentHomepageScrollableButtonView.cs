/*
 * Extends the button view for a carousel. Init runs the base wiring, hands the arrow and swipe
 * analytics objects to the ScrollSnapRect, and lays out the page dots. Background content is
 * parented to the scrollable panel instead of the limiter, and the character mask and drag state
 * come from its serialized references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.StudentHomepage.V1
{
	/// <summary>
	/// StudentHomepageScrollableButtonView
	/// This is the view for the ticket carousel.
	/// This handles how the ticket prefab can be dragged as well as
	/// all the objects that fill out the prefab. Objects include the
	/// background, ticket, and character.
	/// </summary>
	public class StudentHomepageScrollableButtonView : StudentHomepageButtonView
	{
		#region Variables
		[SerializeField]
		private ScrollSnapRect m_scrollSnapRect;

		[SerializeField]
		private RectTransform m_scrollablePanel;

		[SerializeField]
		private Image m_characterMaskImage;

		[SerializeField]
		private RectTransform m_carouselDotsPlaceholder;

		[SerializeField]
		private GameObject m_carouselDot;

		[SerializeField]
		private GameObject m_arrows;

		[SerializeField]
		private List<Image> m_arrowSprites;

		[SerializeField]
		private AnalyticsObject m_arrowsAnalytics;

		[SerializeField]
		private AnalyticsObject m_swipeAnalytics;

		[TranslationKeyIsValueInInspector("student_homepage")]
		[SerializeField]
		private Text m_pleaseTranslateThisText;
		#endregion

		#region Properties
		// button controller properties
		public int carouselCurrentPage { get { return m_scrollSnapRect.currentPage; } }

		/// <summary>
		/// True during a drag and while the rect is still lerping to a snapped page.
		/// </summary>
		public bool scrollRectDragging { get { return m_scrollSnapRect.isDragging || m_scrollSnapRect.isLerping; } }

		public override Image characterMaskImage { get { return m_characterMaskImage; } }
		#endregion

		#region Methods
		public override void Init(StudentHomepageButtonBehaviour buttonBehaviour) {
			base.Init(buttonBehaviour);
			m_scrollSnapRect.Init(m_arrowsAnalytics, m_swipeAnalytics);
			SetCarouselDots(buttonBehaviour);
		}

		/// <summary>
		/// Resetting the local transform and copying the panel's size and pivot make the content
		/// fill the scrollable panel.
		/// </summary>
		public override void SetParentToBackgroundLimiter(RectTransform rectTransform)
		{
			rectTransform.SetParent(m_scrollablePanel, false);
			rectTransform.ResetLocalTransform();
			rectTransform.CopySizePivot(m_scrollablePanel, false);
		}
			
		public void SetCarouselDots(StudentHomepageButtonBehaviour buttonBehaviour)
		{
			// A zero or negative count creates no dots; counts above 10 log an error and create
			// none.
			if(m_carouselDot != null && buttonBehaviour.carouselDotNumber > 0)
			{
				if (buttonBehaviour.carouselDotNumber <= 10)
				{
					RectTransform _rect = m_carouselDot.transform as RectTransform;

					Vector3 _widthX = new Vector3(_rect.rect.width, 0, 0);

					// The offsets centre the row on zero. With 3 dots of width w, i=0,1,2 give
					// (i-1.5+0.5)·1.5w = -1.5w, 0 and 1.5w; with 2 dots they give -0.75w and
					// 0.75w.
					for (int i = 0; i < buttonBehaviour.carouselDotNumber; i++)
					{
						GameObject _carouselDot = Instantiate(m_carouselDot) as GameObject;

						// SetParent keeps the world position, so the local transform is reset
						// right after, before the dot is placed.
						_carouselDot.transform.SetParent(m_carouselDotsPlaceholder);
						(_carouselDot.transform as RectTransform).ResetLocalTransform();

						// Adds 1.5 times the carousel dot width as padding between dots
						_carouselDot.transform.localPosition = _widthX * 1.5f * (i - (buttonBehaviour.carouselDotNumber/2f) + 0.5f);
					}
				}
				else
				{
					Debug.LogError("You can't set more than " + 10 + " carousel dots");
				}
			}
		}
		#endregion
	}
}
