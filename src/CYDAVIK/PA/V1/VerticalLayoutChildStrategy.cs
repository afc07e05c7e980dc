/*
 * Creates one child view per entry in a model's children and places each under a LayoutGroup of
 * the parent view. Each child is instantiated from the prefab and given the optional component. It
 * is then bound to its model, subscribed to input, registered with the parent, named after its id
 * and passed to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using DG.Tweening;
using CYDAVIK.Core.V1.Forms;
namespace CYDAVIK.PA.V1
{
	public class VerticalLayoutChildStrategy : FormChildBuildStartegy
	{

		public VerticalLayoutChildStrategy()
		{
			
		}


		/// <summary>
		/// The LayoutGroup is first looked up among all descendants, then on each direct child. The
		/// second pass also finds a group on an inactive child, which GetComponentInChildren skips.
		/// If neither pass finds one, an error is logged and no child is created.
		/// </summary>
		public override void CreateAndAdjustChild(SerializableObject parentModel, BindedObject parentView, GameObject childPrefab, Type childComponet = null, Action<Component> callback = null)
		{
			LayoutGroup answerBuilderParent = parentView.gameObject.GetComponentInChildren<LayoutGroup>();
			if(answerBuilderParent == null)
			{

				for (int i = 0; i < parentView.transform.childCount; i++) {
					answerBuilderParent = parentView.transform.GetChild (i).GetComponent<LayoutGroup> ();
					if (answerBuilderParent != null)
						break;
				}

				if(answerBuilderParent == null)
				{
					Debug.LogError("You try detect child position but  componrt not found type= 'LayoutGroup' parentView = " + parentView.gameObject.name);
					return;
				}
			}
			//create child
			foreach (var childMod in parentModel.children.Values)
			{
				GameObject mAnswerObject = UnityEngine.Object.Instantiate(childPrefab)as GameObject;
				Component component = null;
				// With no childComponet, or with a component that is not a BindedObject, the
				// object is only parented and named. The callback then receives null or the plain
				// component.
				if(childComponet != null)
					component = mAnswerObject.AddComponent(childComponet);

				mAnswerObject.transform.SetParent(answerBuilderParent.transform, false);

				if(component != null && component is BindedObject)
				{
					var bindedChild = (BindedObject)(component as BindedObject);
					bindedChild.InitViewByModelObject((SerializableObject)childMod);
					bindedChild.InitPropertyBySelfChildObject();

					bindedChild.SubcribeButons();
					bindedChild.SubcribeToggles();
					bindedChild.SubcribeFields();
					bindedChild.SubcribeDragDrop();

					bindedChild.id = ((SerializableObject)childMod).id;
					parentView.AddChild(bindedChild);
				}
				mAnswerObject.name = "child_" + ((SerializableObject)childMod).id;

				// The callback runs once per child, after the child has been named.
				if(callback!=null)
					callback(component);
			}
		}

		private Vector3 EvaluateChildPosition(int answerIndex, int answerCount, Transform firstAnswer, Transform lastAnswer)
		{
			if(answerCount <= 1)
				return (lastAnswer.localPosition - firstAnswer.localPosition) / 2;

			return firstAnswer.localPosition + answerIndex * (lastAnswer.localPosition - firstAnswer.localPosition) / (answerCount - 1);
		}
	}
}
