/*
 * A Selectable that works either as a push button or as a two-state toggle, and reports each
 * accepted click to analytics and to two UnityEvents. Awake copies the inspector ColorBlock into a
 * released block and a pressed block, and fills in the image, text and target graphic when they
 * are not assigned. The state setter then switches between the two blocks and repaints at once.
 * Left pointer clicks and submit events both go through Press, which flips the state in toggle
 * mode and then notifies analytics and listeners. DoStateTransition extends the base tint to the
 * label text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Analytics;

namespace CYDAVIK.Classroom.SubjectPage
{
    public class ButtonEx : Selectable, IPointerClickHandler, ISubmitHandler, IAnalyticsItem
    {

        #region Enums

        public enum ModeEnum
        {
            BUTTON,
            TOGGLE
        };

        public enum StateEnum
        {
            RELEASED,
            PRESSED
        };

        #endregion

        #region Events

        /// <summary>
        /// UnityEvent that carries the clicked button, so one listener can serve several buttons
        /// and tell them apart.
        /// </summary>
        public class OnClick2Event : UnityEvent<ButtonEx> { }

        #endregion

        #region Data Members
        /// <summary>
        /// Current toggle state. In BUTTON mode Press never changes it, so it stays RELEASED unless
        /// code sets it.
        /// </summary>
        [SerializeField]
        private StateEnum m_state = StateEnum.RELEASED;
        [SerializeField]
        private ModeEnum m_mode = ModeEnum.BUTTON;

        [SerializeField]
        [Tooltip("Optional. Evaluetes in runtime if not set.")]
        private Image m_imageComponent;

        [Tooltip("Optional. Evaluetes in runtime if not set.")]
        [SerializeField]
        private Text m_textComponent;

        /// <summary>
        /// Both blocks are built in Awake from the inspector colors and are what the state setter
        /// assigns to colors; before Awake they hold default values.
        /// </summary>
        private ColorBlock m_releasedColorsBlock;
        private ColorBlock m_pressedColorsBlock;

        [SerializeField]
        private AnalyticsEventTypeEnum m_eventType;

        [SerializeField]
        private string m_analyticsId;

        [SerializeField]
        private UnityEvent m_onClick = new UnityEvent();
        [SerializeField]
        private OnClick2Event m_onClick2 = new OnClick2Event();

		#endregion Data Members

        #region Properties

        public StateEnum state
        {
            get { return m_state; }
            // Any assignment, even of the current value, replaces colors with the matching block
            // and snaps the target graphic and label to that block's normal color without fading,
            // so the look matches the state even when no pointer event follows.
            set
            {
                m_state = value;

                switch(m_state)
                {
                    case StateEnum.RELEASED:

                        colors = m_releasedColorsBlock;

                        SetButtonColorImmediately(colors.normalColor);

                        break;

                    case StateEnum.PRESSED:

                        colors = m_pressedColorsBlock;

                        SetButtonColorImmediately(colors.normalColor);

                        break;
                }
            }
        }

        public ModeEnum mode 
		{
            get { return m_mode; }
            // Switching mode in either direction resets the state to RELEASED, so a pressed toggle
            // that becomes a button does not keep its pressed tint.
            set 
			{ 
				m_mode = value; 

                switch(m_mode)
                {
                    case ModeEnum.BUTTON:
                        state = StateEnum.RELEASED;
                        break;

                    case ModeEnum.TOGGLE:
                        state = StateEnum.RELEASED;
                        break;
                }
            }
        }

        public UnityEvent onClick 
		{
            get { return m_onClick; }
            set { m_onClick = value; }
        }
        public OnClick2Event onClick2 
		{
            get { return m_onClick2; }
            set { m_onClick2 = value; }
        }

		/// <summary>
		/// Either assigned in the inspector or found in Awake; stays null when neither gives a
		/// component.
		/// </summary>
		public Text textComponent
		{
			get { return m_textComponent; }
		}

		public Image imageComponent
		{
			get { return m_imageComponent; }
		}

		#endregion Properties

        #region MonoBehaviour Functions

        void Awake()
        {
            // In the released block the highlight uses the normal color, so hovering a released
            // button does not change its tint.
            m_releasedColorsBlock = new ColorBlock
            {
                colorMultiplier = colors.colorMultiplier,
                disabledColor = colors.disabledColor,
                fadeDuration = colors.fadeDuration,
                highlightedColor = colors.normalColor,
                normalColor = colors.normalColor,
                pressedColor = colors.pressedColor
            };

            // The pressed block swaps the normal and pressed colors. For example, with normal
            // white and pressed grey, a pressed toggle rests at grey and tints toward white while
            // it is being pressed again.
            m_pressedColorsBlock = new ColorBlock
            {
                colorMultiplier = colors.colorMultiplier,
                disabledColor = colors.disabledColor,
                fadeDuration = colors.fadeDuration,
                highlightedColor = colors.pressedColor,
                normalColor = colors.pressedColor,
                pressedColor = colors.normalColor
            };

            // if m_imageComponent is not set in inspector, get first graphic in children, essentially searching for Image with an icon if assigned
            if (m_imageComponent == null)
            {
                // GetComponentInChildren checks this GameObject before its children, so an Image
                // on the button itself is found first.
                m_imageComponent = GetComponentInChildren<Image>();
            }

            // if m_textComponent is not set in inspector, get first graphic in children, essentially searching for Text component
            if (m_textComponent == null)
            {
                m_textComponent = GetComponentInChildren<Text>();
            }

            // set the buttons core graphic to the background image
            if (targetGraphic == null)
            {
                targetGraphic = m_imageComponent;
            }

            // Applies the released block. SetButtonColorImmediately uses targetGraphic, so this
            // needs an Image that was assigned, found above or already set as target.
            state = StateEnum.RELEASED;
        }

        /// <summary>
        /// Accept pointer events
        /// </summary>
        /// <param name="eventData">Pointer event data</param>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Check for user input
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            Press();

        }
        /// <summary>
        /// Maps a Selectable state to the tint in the current colors block; any state not listed
        /// here falls back to white.
        /// </summary>
        Color ColorFromSelectionState(SelectionState selectionState) 
		{
            switch (selectionState) 
			{
            case SelectionState.Normal:
                return this.colors.normalColor;
            case SelectionState.Highlighted:
                return this.colors.highlightedColor;
            case SelectionState.Pressed:
                return this.colors.pressedColor;
            case SelectionState.Disabled:
                return this.colors.disabledColor;
            default:
                return Color.white;
            }
        }
        
        /// <summary>
        /// After the base class tints the target graphic, the same tint, scaled by colorMultiplier,
        /// is cross-faded onto the label; an instant transition uses a zero duration. Inactive
        /// objects are skipped, and SpriteSwap and the other transitions leave the label alone.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant) 
		{
            base.DoStateTransition(state, instant);
            if (this.gameObject.activeInHierarchy)
                switch (this.transition) 
				{
                case Transition.ColorTint: 
				{
                    Color tintColor = this.ColorFromSelectionState(state);

                    m_textComponent.CrossFadeColor(tintColor * this.colors.colorMultiplier, (instant) ? 0f : this.colors.fadeDuration, true, true);
                    break;
                }
                case Transition.SpriteSwap: 
				{
                    break;
                }
            }
        }
       
        #endregion MonoBehaviour Functions

        #region ISubmitHandler Implementation

        /// <summary>
        /// Accept Submit event
        /// </summary>
        /// <param name="eventData">Event data</param>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            // Press runs first, so in toggle mode the state, and with it colors, has already
            // changed when the pressed tint below is chosen.
            Press();

            // if we get set disabled during the press
            // don't run the state transition.
            if (!this.IsActive() || !IsInteractable())
                return;

            // Submit has no pointer-up, so the pressed tint is shown here and AutoRelease brings
            // it back to normal after one fade duration.
            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(AutoRelease());
        }

        #endregion ISubmitHandler Implementation


        #region Methods
        /// <summary>
        /// Started by OnSubmit to return the tint to normal.
        /// </summary>
        private IEnumerator AutoRelease()
        {
            // Waits one fadeDuration in scaled time, so the pressed tint is reached before the
            // fade back starts.
            yield return new WaitForSeconds(colors.fadeDuration);

            // Transition back to normal
            DoStateTransition(SelectionState.Normal, false);
        }

        private void SetButtonColorImmediately(Color targetColor)
        {
            // A zero duration applies the color on this frame, whatever the time scale; the label
            // is optional and is skipped when absent.
            targetGraphic.CrossFadeColor(targetColor, 0, true, true);
            if (m_textComponent != null)
                m_textComponent.CrossFadeColor(targetColor, 0, true, true);
        }

        /// <summary>
        /// Does nothing while the button is inactive or not interactable. In TOGGLE mode the flip
        /// goes through the state setter, so colors and tint are already updated when listeners
        /// run, and they see the new state.
        /// </summary>
        private void Press()
        {
            if(IsActive () && IsInteractable())
            {
                switch (m_mode)
                {
                    case ModeEnum.BUTTON:
                        break;

                    case ModeEnum.TOGGLE:
                        switch (m_state)
                        {
                            case StateEnum.PRESSED:
                                state = StateEnum.RELEASED; 
                                break;

                            case StateEnum.RELEASED:
                                state = StateEnum.PRESSED;      
                                break;
                        }

                        break;
                }

				// Analytics is reported before either listener runs, so a listener that disables
				// the button does not stop the click from being counted.
				TrackAnalyticsEvent();

                m_onClick.Invoke();
                m_onClick2.Invoke(this);
            }
        }
        #endregion Methods

        #region IAnalyticsItem Implementation

        /// <summary>
        /// These members make the button an IAnalyticsItem, the same way AnalyticsComponent does;
        /// they are what TrackAnalyticsEvent hands to AnalyticsReporter.TrackItem.
        /// </summary>
        public AnalyticsEventTypeEnum eventType
        {
            get { return m_eventType; }
            set { m_eventType = value; }
        }

        public string analyticsId
        {
            get { return m_analyticsId; }
            set { m_analyticsId = value; }
        }

        public void TrackAnalyticsEvent() 
		{
			AnalyticsReporter.TrackItem(this);
		}

        #endregion IAnalyticsItem Implementation
    }
}
