/*
 * A prefab-based card that moves between the question, active and discarded decks. Create
 * instantiates it under a deck, finds its two back images, and parks it centre-anchored at
 * (-250,0), turned -180° on Y and ignoring input. animateIn slides it to (0,0) while adding +180°
 * on Y, then enables the question container and reorders the back images before raising
 * CardAnimInDone. animateOut slides it to (200,0) and raises CardAnimOutDone. SetCompleteState and
 * SetEndState snap it to the discarded spot or the start spot without animation.
 */
using DG.Tweening;
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
    public class Card : MonoBehaviour
    {
        private const string PREFAB_NAME = "Card";
        private const string CONTAINER_NAME = "Card";
        private const string BACK_IMAGE_NAME = "ImageBack";
		private const string BACK_COMPLETE_IMAGE_NAME = "ImageComplete";

		/// <summary>
		/// Scene object names that the experience controller searches for to find its decks.
		/// </summary>
		public const string QUESTIONS_DECK_NAME = "QuestionDeck";
		public const string DISCARDED_DECK_NAME = "DiscardedDeck";
		public const string ACTIVE_DECK_NAME = "ActiveCard";

		public const string QUESTION_CONTAINER_NAME = "QuestionContainer";

		public delegate void CardEnabledDelegate();
		public delegate void CardAnimOutDelegate();
		public delegate void CardAnimInDelegate();

		public event CardEnabledDelegate CardEnabled;
		public event CardAnimOutDelegate CardAnimOutDone;
		public event CardAnimInDelegate CardAnimInDone;

		[SerializeField]
        private Transform m_CardObject;
        [SerializeField]
        private Transform m_BackImage;
		[SerializeField]
		private Transform m_BackCompleteImage;
		[SerializeField]
        private Transform m_questionContainer;

		public Transform CardObject
        {
            get
            {
                return m_CardObject;
            }
        }

        /// <summary>
        /// The prefab needs children named ImageBack and ImageComplete; FindChild returns null
        /// otherwise and the next line throws. The complete image starts at the back of the sibling
        /// order.
        /// </summary>
        public static Card Create(Transform parent)
        {
            GameObject go = Instantiate(Resources.Load(PREFAB_NAME), Vector3.zero, Quaternion.identity) as GameObject;
            go.name = PREFAB_NAME;
            go.transform.SetParent(parent, false);

            Card card = go.GetComponent<Card>() as Card;
            card.m_CardObject = go.transform;
            card.m_BackImage = go.transform.FindChild(BACK_IMAGE_NAME);
			card.m_BackCompleteImage = go.transform.FindChild(BACK_COMPLETE_IMAGE_NAME);
			card.m_BackCompleteImage.SetAsFirstSibling();
			card.SetInitialPosition();
            return card;
        }

        /// <summary>
        /// Slides the card from its start to the centre while it turns face up; animateInDone runs
        /// when the tween ends, on a later frame.
        /// </summary>
        public void animateIn()
        {
            // The position and rotation tweens both last 0.5 s; only the rotation tween signals
            // completion.
            GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.5f);
            transform.DORotate(new Vector3(0, 180, 0), 0.5f, RotateMode.LocalAxisAdd).OnComplete(animateInDone);
        }

        /// <summary>Slides the card to the discarded deck's spot; animateOutDone runs when it ends.</summary>
        public void animateOut()
        {
            GetComponent<RectTransform>().DOAnchorPos(new Vector2(200, 0), 0.5f).OnComplete(animateOutDone);
        }

        /// <summary>
        /// In UI, later siblings draw on top: the back image moves to index 0 and the complete
        /// image to index 2.
        /// </summary>
        void animateInDone()
        {
            EnablePanel();
            m_BackImage.SetAsFirstSibling();
            m_BackCompleteImage.SetSiblingIndex(2);
            CardAnimInDoneEvent();
        }

        void animateOutDone()
        {
            CardAnimOutDoneEvent();
        }

        /// <summary>
        /// Called from Awake, so a new card ignores clicks until animateIn finishes.
        /// </summary>
        private void DisablePanel()
        {
            m_questionContainer.GetComponent<CanvasGroup>().interactable = false;
            GetComponent<CanvasGroup>().blocksRaycasts = false;
			GetComponent<CanvasGroup>().interactable = false;
		}

        private void EnablePanel()
        {
            m_questionContainer.GetComponent<CanvasGroup>().alpha = 1f;
            m_questionContainer.GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
			GetComponent<CanvasGroup>().interactable = true;
            CardEnabledEvent();
		}

		/// <summary>
		/// The -180° Y turn here is undone by the +180° that animateIn adds, which brings the card
		/// back to its prefab rotation.
		/// </summary>
		private void SetInitialPosition()
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-250, 0);
			transform.DORotate(new Vector3(0, -180, 0), 0f, RotateMode.LocalAxisAdd);
            GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
        }

        /// <summary>
        /// Loads Resources/Questions/&lt;name&gt; into the question container and hides it (alpha
        /// 0, not interactable); EnablePanel shows it again when the card arrives.
        /// </summary>
        public virtual void AddQuestion(string QuestionPrefabName)
        {
            GameObject go = Instantiate(Resources.Load("Questions/" + QuestionPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
            go.name = QuestionPrefabName;
            go.transform.SetParent(m_questionContainer, false);
            m_questionContainer.GetComponent<CanvasGroup>().alpha = 0f;
            m_questionContainer.GetComponent<CanvasGroup>().interactable = false;
        }
 
 		/// <summary>
 		/// Same anchored position as the end of animateOut, (200,0). Adding a zero rotation leaves
 		/// the current turn as it is, and the complete image draws on top.
 		/// </summary>
 		public void SetCompleteState()
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 0);
			transform.DORotate(new Vector3(0, 0, 0), 0f, RotateMode.LocalAxisAdd);
			GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
			m_BackCompleteImage.SetAsLastSibling();
		}

		/// <summary>
		/// Back at the start spot (-250,0) with no rotation added. Both back images go behind the
		/// other children, with the complete image lowest at index 0 and the back image at index 1.
		/// </summary>
		public void SetEndState()
		{
			GetComponent<RectTransform>().anchoredPosition = new Vector2(-250, 0);
			transform.DORotate(new Vector3(0, 0, 0), 0f, RotateMode.LocalAxisAdd);
			GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
			m_BackImage.SetAsFirstSibling();
			m_BackCompleteImage.SetAsFirstSibling();
		}

		protected void CardEnabledEvent()
        {
            if (CardEnabled != null)
            {
                CardEnabled();
            }
        }

		protected void CardAnimOutDoneEvent()
		{
			if (CardAnimOutDone != null)
			{
                CardAnimOutDone();
			}
		}

		protected void CardAnimInDoneEvent()
		{
			if (CardAnimInDone != null)
			{
                CardAnimInDone();
			}
		}

        private void Awake()
        {
			DisablePanel();
		}
	}
}
