/*
 * Gathers the user's answers from the current question card views and sends them to the facade
 * when Submit is pressed, and manages the no-response toggle. It reads shared state from the
 * QuestionCardViewBuilder singleton: currentQuestionCardView for the single card and
 * currentQuestionCardViewList for multi-question cards. Submitting first fades out and locks the
 * card. It then builds one UserAnswer for the card and a container of per-question answers, and
 * passes both in a PressAPISubmitButtonInQuestionCardIC command.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CYDAVIK.PA.V1
{
	public class QuestionCardController : BindedObject
	{
		[SerializeField]
		private Toggle m_noResponseToggle;
		[SerializeField]
		public AudioControl m_AudioControl;
		[SerializeField]
		public Transform m_LoadingMessage;

		private bool submitButtonClicked;

		/// <summary>
		/// Looks up the toggle among the children when none is assigned in the inspector, then
		/// clears the child views through ClearChild.
		/// </summary>
		public void Reset()
		{
			if (m_noResponseToggle == null)
				m_noResponseToggle = GetComponentInChildren<Toggle>();
			ClearChild();
		}

		public void __binded_handler_button_Submit()
		{
			submitButtonClicked = true;
			QuestionCardViewBuilder.instance.FadeOut();
			QuestionCardViewBuilder.instance.DisableQuestion();
			QuestionCardViewBuilder.instance.DisableSubmitButton();

			UserAnswer userAnswer = GrabQuestionCardData();
			UserAnswerContainer userChirldAnswers = GrabAnswersData(QuestionCardViewBuilder.instance.currentQuestionCardView);
			UserAnswerContainer userListAnswers = GrabAnswersListData(QuestionCardViewBuilder.instance.currentQuestionCardViewList);

			Facade.instance.Run(new PressAPISubmitButtonInQuestionCardIC(userAnswer, userListAnswers));
		}

		/// <summary>
		/// Turning the toggle on enables Submit directly; turning it off leaves the button's state
		/// unchanged.
		/// </summary>
		public void __binded_handler_toggle_isNoResponse(bool value)
		{
			SetNoResponseToggleOn(value);
			if (value)
				QuestionCardViewBuilder.instance.EnableSubmitButton();
		}

		public void SetNoResponseToggleVisiblity(bool isVisible)
		{
			m_noResponseToggle.gameObject.SetActive(isVisible);
		}

		/// <summary>
		/// Switch-off is allowed only while isOn is assigned, so the grouped toggle can be set to
		/// false; afterwards the group goes back to disallowing switch-off. If the toggle ends up
		/// on, any selected answer has its values cleared, so no response and a chosen answer
		/// cannot both be held.
		/// </summary>
		public void SetNoResponseToggleOn(bool value)
		{
			m_noResponseToggle.group.allowSwitchOff = true;
			m_noResponseToggle.isOn = value;
			m_noResponseToggle.group.allowSwitchOff = false;
			if (m_noResponseToggle.isOn && QuestionCardViewBuilder.instance.currentQuestionCardView.selectedAnswer != null)
				QuestionCardViewBuilder.instance.currentQuestionCardView.selectedAnswer.ClearAnswerValues();
		}

		/// <summary>
		/// The id, no-response flag and question id are filled only when an answer is selected;
		/// otherwise the UserAnswer keeps its defaults. Bound fields are then read into the model,
		/// first from this controller's transform and then from the current card's transform.
		/// </summary>
		public UserAnswer GrabQuestionCardData()
		{
			var userAnswer = new UserAnswer();
			if (QuestionCardViewBuilder.instance.currentQuestionCardView.selectedAnswer != null)
			{
				userAnswer.id = QuestionCardViewBuilder.instance.currentQuestionCardView.selectedAnswer.id;
				userAnswer.isNoResponse = m_noResponseToggle.isOn;
				userAnswer.questionID = QuestionCardViewBuilder.instance.currentQuestionCardView.id;
			}
			base.InitModelByViewObject(userAnswer, transform, true);
			base.InitModelByViewObject(userAnswer, QuestionCardViewBuilder.instance.currentQuestionCardView.transform, false);
			return userAnswer;
		}

		/// <summary>
		/// Returns null for a container with no form children. Otherwise it builds one UserAnswer
		/// per child, holding the child's selected state and the id of the question the answer
		/// belongs to.
		/// </summary>
		private UserAnswerContainer GrabAnswersData(BindedObject answerContainer)
		{
			if (answerContainer.formChildren == null || answerContainer.formChildren.Count == 0)
				return null;

			var userAnswerScope = new UserAnswerContainer();
			foreach (BindedObject childAnswer in answerContainer.formChildren) {

				var choosed = childAnswer as AnswerView;
				var userAnswer = new UserAnswer();
				userAnswer.id = choosed.id;
				userAnswer.boolUserInput = choosed.isSelected;
				userAnswer.questionID = choosed.answerQuestion.id;
				// The text field is copied only when the answer view has one.
				if (choosed.stringUserInput != null)
					userAnswer.stringUserInput = choosed.stringUserInput.text;
				base.InitModelByViewObject(userAnswer, choosed.transform, false);

				userAnswerScope.Add(userAnswer);
			}
			return userAnswerScope;
		}

		/// <summary>
		/// Returns null when the list is empty, and also when any question has no selected answer,
		/// so a partly answered set gives no container rather than a partial one.
		/// </summary>
		private UserAnswerContainer GrabAnswersListData(List<QuestionCardView> questionContainer)
		{
			if (questionContainer == null || questionContainer.Count == 0)
				return null;

			var userAnswerScope = new UserAnswerContainer();
			foreach (QuestionCardView question in questionContainer) {
				if (question.selectedAnswer == null)
					return null;

				var userAnswer = new UserAnswer();
				userAnswer.id = question.selectedAnswer.id;
				userAnswer.questionID = question.id;
				userAnswer.boolUserInput = question.selectedAnswer.boolUserInput;
				base.InitModelByViewObject(userAnswer, question.selectedAnswer.transform, false);

				userAnswerScope.Add(userAnswer);
			}
			return userAnswerScope;

		}
	}
}
