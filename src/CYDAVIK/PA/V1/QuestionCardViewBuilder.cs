/*
 * Builds question card views from ShowQuestionCardOC commands and controls their visibility,
 * interactivity, fades and Submit button. HandleOC tears down the previous card. It then builds
 * either a single card, with answers laid out by VerticalLayoutChildStrategy, or, for a
 * multi-question container, one sub-card per question with its own answer views. Built views are
 * kept in currentQuestionCardView and currentQuestionCardViewList, which the controller and card
 * views read through the static instance. DOTween fades on the controller's CanvasGroup raise the
 * fade events when they complete, and a finished fade-in also unlocks the question.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SpecialEffects;
using UnityEngine.SpecialEffects.UI;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1
{
	public class QuestionCardViewBuilder : ViewBuilder, IMonoListener<ShowQuestionCardOC>
	{
		public delegate void QuestionFadeOutDelegate();
		/// <summary>
		/// Raised from the DOTween completion callback once FadeOut's tween ends.
		/// </summary>
		public event QuestionFadeOutDelegate QuestionFadeOutDone;

		public delegate void QuestionFadeInDelegate();
		/// <summary>
		/// Raised when FadeIn's tween ends, just before the question is unlocked.
		/// </summary>
		public event QuestionFadeInDelegate QuestionFadeInDone;

		/// <summary>
		/// Set in Awake; every static caller reaches the builder that woke last.
		/// </summary>
		private static QuestionCardViewBuilder m_instance;
		public static QuestionCardViewBuilder instance {
			get {
				return m_instance;
			}
		}

		public bool isMultiChioseAllowed { get; set; }
		public QuestionCardController questionCardController { get;  set; }
		private GameObject m_currentQuestionCard;
		public GameObject CurrentQuestionCard { get { return m_currentQuestionCard; } }
		private QuestionCard m_currentCard;
		private List<QuestionCard> m_currentCardList;

		public QuestionCardView currentQuestionCardView { get; set; }
		public List<QuestionCardView> currentQuestionCardViewList { get; set; }

		// Use this for initialization
		private void Awake()
		{
			// The QuestionCardController must be a child of this builder, because every later
			// method reaches it through questionCardController. The card starts fully transparent
			// and locked, so it only appears after a FadeIn.
			m_instance = this;
			questionCardController = GetComponentInChildren<QuestionCardController>();
			// Subscriptions are made once here rather than per card, because the controller object
			// stays while the card objects under it are rebuilt.
			questionCardController.SubcribeButons(null, null, true);
			questionCardController.SubcribeToggles(null, null, true);

            currentQuestionCardViewList = new List<QuestionCardView>();
			questionCardController.gameObject.GetComponent<CanvasGroup>().alpha = 0;
			DisableQuestion();
		}

		/// <summary>
		/// Always returns 0. A fresh view list is created before building, so
		/// CheckAnswersAndEnableSubmitButton sees only the new card's views. The old card object is
		/// destroyed before the new one is instantiated under the controller.
		/// </summary>
		public float HandleOC(ShowQuestionCardOC command)
		{
			QuestionCard card = command.questionCard;
            currentQuestionCardViewList = new List<QuestionCardView>();
            m_currentCard = command.questionCard;

			if(questionCardController!=null)
				questionCardController.ClearChild();
			
			if(m_currentQuestionCard!=null)
				UnityEngine.Object.DestroyObject(m_currentQuestionCard);
			
			// Multi-question containers return right after building. They skip the answer
			// creation, answer linking, toggle setup and layout tuning below;
			// BuildMultiQuestionCard sets up the toggle itself.
			if (card is QuestionCardMultiQuestionContainer) {
				BuildMultiQuestionCard(card, questionCardController.gameObject.transform);
				return 0;
			}
			BuildOnlyCard(card, questionCardController.gameObject.transform);
			// Answers are built only when the single card was created and has children. The answer
			// prototype id is the negative of the card's protoId: a card with protoId 12 looks up
			// answer prototype -12.
			if(m_currentQuestionCard!=null && card.count != 0)
			{
				ProtoView answerProto = ProtoViewFactory.instance.GetProtoById(-card.protoId);
				if (answerProto == null) {
					Debug.LogError ("try buil answer in QuestionCard but proto answer  not found protoId=" + card.protoId);
					return 0;
				}
				if(card.count != 0)
					DetectStrategyAndCreateAndAdjustChild(card,currentQuestionCardView, answerProto.gameObject, typeof(AnswerView),null);
			}
            // Links each answer back to its card view, whose id GrabAnswersData reads as the
            // questionID, and regroups mask children inside each answer.
            if (currentQuestionCardView.formChildren != null && currentQuestionCardView.formChildren.Count > 0)
            {
                foreach (var item in currentQuestionCardView.formChildren)
                {
                    AnswerView choosed = item as AnswerView;
                    choosed.answerQuestion = currentQuestionCardView;
                    this.CheckMasks(item.transform);
                }
            }

            // Shows the toggle unless the card hides it, and resets it to off for the new card.
            questionCardController.SetNoResponseToggleVisiblity(!card.isNoRsponseHided);
			questionCardController.SetNoResponseToggleOn(false);


            QuestionCardLayoutFineTunning(card, m_currentQuestionCard);
			return 0;
		}

        /// <summary>
        /// Only cards with protoId 12 are tuned. The width-to-height ratio of the sprite on a child
        /// named "image" is copied to every AspectRatioFitter in the card. An 800x400 texture gives
        /// 2, and without such an image the fitters get 1. If several children are named "image",
        /// the last one found wins.
        /// </summary>
        private void QuestionCardLayoutFineTunning(QuestionCard card, GameObject cardObject)
        {

            if (card.protoId == 12)
            {
                float aspectRatio = 1;

                foreach (var item in cardObject.GetComponentsInChildren<Image>())
                {
                    if(string.Equals(item.transform.name,"image"))
                    {
                        aspectRatio = item.sprite.texture.width;
                        aspectRatio = aspectRatio / (float)item.sprite.texture.height;
                    }
                    
                    
                }

                foreach (var item in cardObject.GetComponentsInChildren<AspectRatioFitter>())
                {
                    item.aspectRatio = aspectRatio;
                }

               
            }

        }

		/// <summary>
		/// Locks the card and disables Submit before instantiating the prototype under parent
		/// without keeping world position. The new view gets the card's id and model and subscribes
		/// its fields, then it is appended to currentQuestionCardViewList. Masks are regrouped on
		/// the card root and on each direct child. If no prototype has card.protoId, it logs an
		/// error and returns null.
		/// </summary>
		public GameObject BuildOnlyCard(QuestionCard card, Transform parent = null)
		{
			DisableQuestion();
			isMultiChioseAllowed = false;

			var protoView = ProtoViewFactory.instance.GetProtoById(card.protoId);
			if(protoView == null)
			{
				Debug.LogError("try build QuestionCard but proto not found protoId = " + card.protoId);
				return null;
			}
			m_currentQuestionCard = UnityEngine.Object.Instantiate(protoView.gameObject)as GameObject;
			m_currentQuestionCard.name ="questionCard_"+card.id + " snd_"+ card.sound;
			m_currentQuestionCard.transform.SetParent(parent, false);
		
			currentQuestionCardView = m_currentQuestionCard.AddComponent<QuestionCardView>();
			currentQuestionCardView.id = card.id;
			currentQuestionCardView.InitViewByModelObject(card);
			currentQuestionCardView.SubcribeFields();
			currentQuestionCardViewList.Add(currentQuestionCardView);

			CheckMasks(m_currentQuestionCard.transform);
			for(int i = 0; i < m_currentQuestionCard.transform.childCount; i++)
				CheckMasks(m_currentQuestionCard.transform.GetChild(i));
			
			return m_currentQuestionCard;
		}

		/// <summary>
		/// Unlike BuildOnlyCard, this method does not add the root view to the list or set its id.
		/// Only the sub-cards enter currentQuestionCardViewList, so Submit waits until each of them
		/// has an answer.
		/// </summary>
		public GameObject BuildMultiQuestionCard(QuestionCard card, Transform parent = null)
		{
			DisableQuestion();
			isMultiChioseAllowed = false;
			var protoView = ProtoViewFactory.instance.GetProtoById(card.protoId);
			if(protoView == null)
			{
				Debug.LogError("try build QuestionCard but proto not found protoId = " + card.protoId);
				return null;
			}
			m_currentQuestionCard = UnityEngine.Object.Instantiate(protoView.gameObject)as GameObject;
			m_currentQuestionCard.name ="questionCard_"+card.id + " snd_" + (card).sound;
			m_currentQuestionCard.transform.SetParent(parent, false);

			currentQuestionCardView = m_currentQuestionCard.AddComponent<QuestionCardView>();
			currentQuestionCardView.InitViewByModelObject(card);

			questionCardController.SetNoResponseToggleVisiblity(!card.isNoRsponseHided);
			questionCardController.SetNoResponseToggleOn(false);

			// The number of sub-cards comes from AssessmentPayloadData.QuestionsNumber, not from
			// the container. Each sub-card takes its id from the payload question at the same
			// index, so the payload and optionsContainer must line up index by index.
			for (int i = 0; i <AssessmentPayloadData.Instance.QuestionsNumber;i++)
			{
				var dragContainer = ((QuestionCardMultiQuestionContainer)(card)).optionsContainer[i] as QuestionCardOptionsContainer;
				ProtoView protoSubQuestionCardView = ProtoViewFactory.instance.GetProtoById( dragContainer.protoId);

				var mSubQuestionCard = UnityEngine.Object.Instantiate(protoSubQuestionCardView.gameObject)as GameObject;
				mSubQuestionCard.name ="subQuestion_"+dragContainer.id;
                
				// Sub-cards go into the first LayoutGroup found under the card root.
				LayoutGroup answerBuilderParent = m_currentQuestionCard.GetComponentInChildren<LayoutGroup>();

				mSubQuestionCard.transform.SetParent(answerBuilderParent.transform, false);


				var subQuestionCardView = mSubQuestionCard.AddComponent<QuestionCardView>();
				subQuestionCardView.InitViewByModelObject(dragContainer);
				subQuestionCardView.SubcribeDragDrop();
                subQuestionCardView.id = AssessmentPayloadData.Instance.Questions[i].ID;
				currentQuestionCardViewList.Add(subQuestionCardView);

				for (int j = 0; j < dragContainer.optionsContainer.Count; j++) {

					var answer = dragContainer.optionsContainer[j] as AnswerVariant;

					// detect proto and build    
					var protoAnswerView = ProtoViewFactory.instance.GetProtoById(-dragContainer.protoId);

					// The loop keeps the result from the last direct child of the sub-card, not
					// the first child that has a LayoutGroup.
					LayoutGroup answerViewParent = null;
					for (int k = 0; k < mSubQuestionCard.transform.childCount; k++) {
						answerViewParent = mSubQuestionCard.transform.GetChild (k).GetComponent<LayoutGroup> ();
					}

					var answerObject = UnityEngine.Object.Instantiate(protoAnswerView.gameObject)as GameObject;
					// Answers receive the sub-card's ToggleGroup, which in Unity lets at most one
					// toggle in the group be on at a time.
					Component answerComponent = answerObject.AddComponent<AnswerView>();
					(answerComponent as AnswerView).answerQuestion = subQuestionCardView;

					(answerComponent as AnswerView).AddToggleGroupToChildren(mSubQuestionCard.GetComponent<ToggleGroup>());

					answerObject.transform.SetParent(answerViewParent.transform, false);

					// Follows the same steps as VerticalLayoutChildStrategy: bind the model,
					// resolve child properties, subscribe every input kind, then set the id and
					// register the answer with the sub-card.
					if(answerComponent != null && answerComponent is BindedObject)
					{
						var answerView = (BindedObject)(answerComponent as BindedObject);
						answerView.InitViewByModelObject(answer);
						answerView.InitPropertyBySelfChildObject();

						answerView.SubcribeButons();
						answerView.SubcribeToggles();
						answerView.SubcribeFields();
						answerView.SubcribeDragDrop();

						answerView.id = answer.id;
						subQuestionCardView.AddChild(answerView);
					}
					answerObject.name = "child_" + answer.id;
					CheckMasks(answerObject.transform);
				}
					

				if (subQuestionCardView.formChildren != null && subQuestionCardView.formChildren.Count > 0) {
					foreach (var item in subQuestionCardView.formChildren) {
						AnswerView choosed = item as AnswerView;
						choosed.answerQuestion = subQuestionCardView;
					}
				}	
				CheckMasks(mSubQuestionCard.transform);
			}							
			return m_currentQuestionCard;
		}

		/// <summary>
		/// Moves each child X under a sibling named "mask_X" and keeps its world position. The
		/// moved child leaves obj, so later children shift down one index; i is stepped back to
		/// visit the child that now sits in that slot. For example, children [icon, mask_icon]
		/// become [mask_icon] with icon nested inside it. Only the direct children of obj are
		/// checked.
		/// </summary>
		private void CheckMasks(Transform obj)
		{
			for (int i = 0; i < obj.childCount; i++) {
				
				string childName = obj.GetChild(i).name;
				for (int j = 0; j < obj.childCount; j++) {

					string masckChildName = "mask_" + childName;

					if (string.Equals(obj.GetChild(j).name, masckChildName)) {
						obj.GetChild (i).SetParent(obj.GetChild (j), true);
						i--;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Shows the card, unlocks input and resets the no-response toggle. When ScreenContinued is
		/// 1, the button reads "Next" and is enabled at once. Otherwise it reads "Submit" and keeps
		/// whatever state it had, which is disabled after DisableQuestion.
		/// </summary>
		public void EnableQuestion()
		{
			questionCardController.gameObject.GetComponent<CanvasGroup>().alpha = 1;
			questionCardController.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
			questionCardController.gameObject.GetComponent<CanvasGroup>().interactable = true;
			questionCardController.SetNoResponseToggleOn(false);

			if (AssessmentPayloadData.Instance.ScreenContinued == 1) {
				// Expects a child named "Submit" whose first child holds the Text label.
				questionCardController.gameObject.transform.FindChild("Submit").GetChild(0)
									 .GetComponent<Text>().text = "Next";
				EnableSubmitButton();		
			}
			else
			{
				questionCardController.gameObject.transform.FindChild("Submit").GetChild(0)
									 .GetComponent<Text>().text = "Submit";
			}

		}

		/// <summary>
		/// Blocks raycasts and interaction but does not change alpha, so a locked card stays
		/// visible.
		/// </summary>
		public void DisableQuestion()
		{
			questionCardController.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
			questionCardController.gameObject.GetComponent<CanvasGroup>().interactable = false;
			DisableSubmitButton();
		}
		
		/// <summary>
		/// Enables Submit only when every view in currentQuestionCardViewList has a selected
		/// answer. An empty list also enables it.
		/// </summary>
		public void CheckAnswersAndEnableSubmitButton()
		{
			int i = 0;
			foreach(var item in currentQuestionCardViewList)
			{
				i++;
				if (item.selectedAnswer == null) { 
				DisableSubmitButton();
				return;
				}
			}
			EnableSubmitButton();

		}

		/// <summary>
		/// Fades alpha to 0 over half a second and stops the audio at once, without waiting for the
		/// fade to end.
		/// </summary>
		public void FadeOut()
		{
			questionCardController.gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(QuestionFadeOutDoneEvent);
			questionCardController.m_AudioControl.StopAudio ();
		}

		/// <summary>
		/// Switches the controller off and on around a forced canvas update, initializes the audio,
		/// then tweens alpha to 1 over half a second.
		/// </summary>
		public void FadeIn()
		{
			questionCardController.transform.gameObject.SetActive (false);
			Canvas.ForceUpdateCanvases ();

			questionCardController.transform.gameObject.SetActive (true);
			questionCardController.m_AudioControl.Initialize();
			questionCardController.gameObject.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(QuestionFadeInDoneEvent);
		}

		protected void QuestionFadeOutDoneEvent()
		{
			if (QuestionFadeOutDone!=null)
				QuestionFadeOutDone();
		}

		/// <summary>
		/// Subscribers run before EnableQuestion, so they see the card still locked.
		/// </summary>
		protected void QuestionFadeInDoneEvent()
		{
			if (QuestionFadeInDone!=null)
				QuestionFadeInDone();

			EnableQuestion();
		}

		public void EnableSubmitButton()
		{
			questionCardController.gameObject.transform.FindChild("Submit").GetComponent<Button>().interactable = true;
		}

		/// <summary>
		/// Disabling Submit also stops any audio playing on the controller's AudioControl, so every
		/// lock of the card silences it.
		/// </summary>
		public void DisableSubmitButton()
		{
			questionCardController.gameObject.transform.FindChild("Submit").GetComponent<Button>().interactable = false;
			if (questionCardController.m_AudioControl.audio.isPlaying) {
				questionCardController.m_AudioControl.audio.Stop();
			}
		}

		/// <summary>
		/// Always uses VerticalLayoutChildStrategy and does not read any strategy attribute from
		/// the parent view.
		/// </summary>
		public void DetectStrategyAndCreateAndAdjustChild(SerializableObject parentModel,BindedObject parentView, GameObject childPrefab, Type childComponet = null, Action<Component> callback = null )
		{
			FormChildBuildStartegy formChildBuildStartegy = new VerticalLayoutChildStrategy();
			formChildBuildStartegy.CreateAndAdjustChild(parentModel,parentView, childPrefab, childComponet,callback);
		}


	}
}
