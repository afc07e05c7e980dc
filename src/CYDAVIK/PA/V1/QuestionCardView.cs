/*
 * Card view that records which answer was dropped onto it and asks the builder to check again
 * whether Submit can be enabled.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Forms;
using UnityEngine.EventSystems;

namespace CYDAVIK.PA.V1
{
	[AlternativeFormChildStrategy (typeof(VerticalLayoutChildStrategy))]
	public class QuestionCardView : BindedObject
	{
		public int index { get; set; }

		public AnswerView selectedAnswer { get; set; }


		private void Awake()
		{
		}

		public void OnPointerDown(PointerEventData data)
		{
		}

		public void OnDrag(PointerEventData data)
		{
		}

		public void OnPointerUp(PointerEventData data)
		{
		}

		/// <summary>
		/// selectedAnswer changes only when the dropped object carries a DragHandler, but the
		/// submit check runs on every drop.
		/// </summary>
		public void __binded_handler_drop_image(bool value, Transform obj)
		{
			if (obj.GetComponent<DragHandler>() != null)
				selectedAnswer = obj.GetComponent<DragHandler>().itemAnswer;
			QuestionCardViewBuilder.instance.CheckAnswersAndEnableSubmitButton();
		}

	}
}
