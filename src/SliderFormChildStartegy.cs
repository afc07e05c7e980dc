/*
 * Lays out one prefab instance per child model inside the parent view's ScrollRect. The instances
 * are spaced evenly on the line between two marker transforms named answer_first and answer_last.
 * Each instance can get a component added, and when that component is a BindedObject it is bound
 * to the child model. The callback receives the component, which is null when no type was given.
 */
using System;
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.UI;

public class SliderFormChildStartegy : FormChildBuildStartegy
{
	public SliderFormChildStartegy()
	{

	}

	public override void CreateAndAdjustChild(SerializableObject parentModel, BindedObject parentView, GameObject childPrefab, Type childComponet = null, Action<Component> callback = null)
	{
		ScrollRect scrollRect = parentView.gameObject.GetComponentInChildren<ScrollRect>();
		if (scrollRect == null)
		{
			Debug.LogError("You try detect child postion but  componrt not found type= 'ScrollRect'");
			return;
		}

		// Detect position markers
		Transform firstAnswer = ViewExtensions.FindInTwoLevelChild(parentView.transform, "answer_first");
		Transform lastAnswer = ViewExtensions.FindInTwoLevelChild(parentView.transform, "answer_last");

		// Create answer prefabs
		foreach (SerializableObject child in parentModel.children.Values)
		{
			GameObject childGO = GameObject.Instantiate(childPrefab) as GameObject;

			Component component = null;
			if (childComponet != null)
			{
				component = childGO.AddComponent(childComponet);
			}

			childGO.transform.SetParent(scrollRect.transform);
			// Placement uses the model's id, not loop order, so ids from 0 to count-1 span the
			// markers end to end.
			childGO.transform.localPosition = EvaluateChildPosition(child.id, parentModel.count, firstAnswer, lastAnswer);

			if (component != null && component is BindedObject)
			{
				  
				BindedObject obj = component as BindedObject;
				obj.InitViewByModelObject(child,null,true);
				obj.InitPropertyBySelfChildObject();
				obj.SubcribeButons(null, null, false);
			}

	
			childGO.name = "child_" + child.id;

			if (callback != null)
			{
				callback.Invoke(component);
			}
		}
	}

	private Vector3 EvaluateChildPosition(int answerIndex, int answerCount, Transform firstAnswer, Transform lastAnswer)
	{
		if (firstAnswer == null)
		{
			Debug.LogError("You try detect answer postion but marker object not found in card markerNane = 'answer_fist'");
			return Vector3.zero;
		}

		if (lastAnswer == null)
		{
			Debug.LogError("You try detect answer postion but marker object not found in card markerNane = 'answer_last'");
			return Vector3.zero;
		}

		// Only One Answer detect position by center of markers
		if (answerCount <= 1)
		{
			// A count of 0 or 1 would divide by zero below, so the midpoint of the markers is used
			// instead.
			Debug.LogError("Only One Answer in question card");
			return (lastAnswer.localPosition + firstAnswer.localPosition) / 2;
		}

		// Example: first at (0,0,0), last at (0,-300,0), 4 answers, index 2 gives 2*(0,-300,0)/3 =
		// (0,-200,0).
		return firstAnswer.localPosition + answerIndex * (lastAnswer.localPosition - firstAnswer.localPosition) / (answerCount - 1);
	}
}
