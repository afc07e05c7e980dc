/*
 * Turns pointer input on a homepage button into three outcomes. A horizontal swipe beyond 35
 * pixels does nothing here. A press held for half a second triggers the tap-and-hold action, and a
 * shorter release triggers the click action. Init wires both actions to a
 * StudentHomepageButtonBehaviour. While the button is pressed, an optional legacy Animation and a
 * small random DOTween tilt give tap feedback, which is undone on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using DG.Tweening;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.StudentHomepage.V1
{
	/// <summary>
	/// Student homepage button view.
	/// This is the view for the top -> bottom composite. 
	/// This trackes the click-ability of the main background button.
	/// (It does not handle the carousel behavior)
	/// It also has objects that fill out the three places in the prefab: background, ticket, character
	/// It is also responsible for the button click animation
	/// </summary>
	public class StudentHomepageButtonView : MonoBehaviour, 
		IPointerDownHandler, IPointerUpHandler
	{
		public delegate void ItemClickDelegate(string _id);

		public event ItemClickDelegate OnItemClick;
		/// <summary>
		/// Init appends with +=, so each Init call adds one more handler run per click. Init must
		/// have subscribed a handler before any short tap is released.
		/// </summary>
		public Action m_OnButtonClicked;
		public Action m_OnButtonTapAndHold;
		#region Variables

		[SerializeField]
		private Animation m_onClickAnimation;

		[SerializeField]
		private RectTransform m_backgroundPlaceholder;

		[SerializeField]
		private RectTransform m_backgroundLimiter;

		[SerializeField]
		private RectTransform m_characterPlaceholder;

		[SerializeField]
		private RectTransform m_characterLimiter;

		[SerializeField]
		private Image m_buttonBackgroundSprite;

		[TranslationKeyIsValueInInspector("student_homepage")]
		[SerializeField]
		private Text m_label;

		[SerializeField]
		private GameObject m_ticket;

		[SerializeField]
		private Text m_ticketLabel;

		/// <summary>
		/// Screen position at the press. It is compared with the release position, and during a
		/// hold with the current mouse position, to tell swipes from taps.
		/// </summary>
		private Vector2 touchPosition { get; set; }

		/// <summary>
		/// Set when a hold completes so that the following release skips the click; cleared at the
		/// end of a release that is not a swipe.
		/// </summary>
		private bool m_isTapAndHold;
		#endregion

		#region Properties

		public Image background {
			get { return m_buttonBackgroundSprite; }
			set { m_buttonBackgroundSprite = value; }
		}
	
		public virtual Image characterMaskImage { get { return null; } }

		/// <summary>
		/// Returns a fresh random tilt between -5 and 5 degrees on every read.
		/// </summary>
		private float rotationAngle {
			get {
				return UnityEngine.Random.Range(-5.0f, 5.0f);
			}
		}
		#endregion

		#region Unity lifeCycle methods

		/// <summary>
		/// Clears any tilt or scale left by an interrupted press animation when the button is
		/// enabled again.
		/// </summary>
		private void OnEnable()
		{
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		#endregion

		#region Methods

		public virtual void Init(StudentHomepageButtonBehaviour buttonBehaviour)
		{
			buttonBehaviour.view = this;
			m_ticket.SetActive(!String.IsNullOrEmpty(buttonBehaviour.ticketText));
			m_ticketLabel.text = buttonBehaviour.ticketText;

			// Dropping the animation reference turns off press and release feedback in both
			// pointer handlers.
			if (!buttonBehaviour.isTapAnimated) {
				m_onClickAnimation = null;
			}

			m_OnButtonClicked += buttonBehaviour.OnClickHandler;
			m_OnButtonTapAndHold += buttonBehaviour.TapAndHoldHandler;
		}

		public virtual void SetButtonPosition(RectTransform buttonTransform)
		{
			buttonTransform.SetParent(m_backgroundPlaceholder, false);
		}

		public virtual void SetParentToBackgroundLimiter(RectTransform rectTransform)
		{
			rectTransform.SetParent(m_backgroundLimiter, false);
			rectTransform.ResetLocalTransform(false, false, true);
		}

		/// <summary>
		/// Unlike SetParentToBackgroundLimiter, keeps the world position by default. With rebase,
		/// the local transform is reset and the limiter's size and pivot are copied.
		/// </summary>
		public void SetParentToCharacterLimiter(RectTransform rectTransform, bool rebase = false)
		{
			rectTransform.SetParent(m_characterLimiter);
			if (rebase)
			{
				rectTransform.ResetLocalTransform();
				rectTransform.CopySizePivot(m_characterLimiter, false);
			}
		}


		public void OnPointerDown(PointerEventData eventData)
		{
			touchPosition = eventData.position;

			if (m_onClickAnimation != null) {
				m_onClickAnimation.clip = m_onClickAnimation.GetClip("BaseButtonOnClickAnimation");
				m_onClickAnimation.Play();
				ButtonRotationAnimation(rotationAngle);
			}

			// Started by name so that OnPointerUp can stop it with StopCoroutine using the same
			// name.
			StartCoroutine("CoTapAndHold");
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// A release already marked used by another handler is ignored.
			if (eventData.used)
				return;
			
			StopCoroutine("CoTapAndHold");

			if (m_onClickAnimation != null) {
				m_onClickAnimation.clip = m_onClickAnimation.GetClip("BaseButtonOnReleaseAnimation");
				m_onClickAnimation.Play();
				ButtonRotationRestoreDefaultAnimation();
			}
				
			// A positive difference is movement to the left. A press at x=200 and a release at
			// x=150 give 50 > 35, a left swipe, so no click fires.
			if (touchPosition.x - eventData.position.x > 35)
			{
				Debug.Log("Left swipe");
				return;
			}

			if (touchPosition.x - eventData.position.x < -35)
			{
				Debug.Log("Right swipe");
				return;
			}

			if (!m_isTapAndHold)
			{
				m_OnButtonClicked();
			}
			m_isTapAndHold = false;
		}

		private TweenCallback ButtonRotationAnimation (float angle)
		{
			var tween = transform.DORotate(new Vector3(0, 0, angle), 0.14f);
			return null;
		}

		private TweenCallback ButtonRotationRestoreDefaultAnimation ()
		{
			transform.DORotate(new Vector3(0, 0, 0), 0.14f);
			return null;
		}

		/// <summary>
		/// Runs for up to 0.5 seconds of frame time. Moving the mouse more than 35 pixels
		/// horizontally from the press ends it without a hold, and a release stops it. Only an
		/// unbroken hold sets the flag and fires m_OnButtonTapAndHold, which in the behaviour plays
		/// audio.
		/// </summary>
		private IEnumerator CoTapAndHold()
		{
			float time = 0;
			while (time < 0.5f)
			{
				if (Mathf.Abs(Input.mousePosition.x - touchPosition.x) > 35)
					yield break;
				
				time += Time.deltaTime;
				yield return null;
			}

			m_isTapAndHold = true;
			m_OnButtonTapAndHold();
		}
		#endregion
	}
}
