using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// A view of the detailed results window: it draws the skill results it is given into the
	/// content area its prefab holds.
	/// </summary>
	public abstract class ResultGraph : MonoBehaviour
	{
		public class Parameters
		{
			public Dictionary<string, SkillInfoPayload> m_skillsInfo;
			public InstanceInfoPayload instanceInfo;
			public Dictionary<string, int[]> m_assessmentsSkills;
		}

		[SerializeField] protected RectTransform m_content;

		public static UnityEngine.Object LoadFromResources(string path)
		{
			return Resources.Load(path);
		}

		protected static T Create<T>(Transform parent, string prefabName) where T : ResultGraph
		{
			GameObject graph = Instantiate(LoadFromResources(prefabName)) as GameObject;
			graph.transform.SetParent(parent, false);
			return graph.GetComponent<T>();
		}

		/// <summary>Draws the parameters' attempt; null leaves the graph as it is.</summary>
		public virtual void FillGraph(Parameters parameters)
		{
		}

		/// <summary>
		/// The attempt's skill results in the assessment's skill order (then any others), each with
		/// its skill's name.
		/// </summary>
		protected static List<KeyValuePair<string, SkillResultInfoPayload>> SkillResults(Parameters parameters)
		{
			InstanceInfoPayload instance = parameters.instanceInfo;
			int[] order;
			List<string> skills = parameters.m_assessmentsSkills != null && parameters.m_assessmentsSkills.TryGetValue(instance.m_assessmentId.ToString(), out order)
				? order.Select(id => id.ToString()).Where(instance.m_skillResults.ContainsKey).ToList() : new List<string>();
			skills.AddRange(instance.m_skillResults.Keys.Except(skills));
			return skills.Select(id => new KeyValuePair<string, SkillResultInfoPayload>(SkillName(parameters, id), instance.m_skillResults[id])).ToList();
		}

		static string SkillName(Parameters parameters, string skillId)
		{
			SkillInfoPayload info;
			return parameters.m_skillsInfo != null && parameters.m_skillsInfo.TryGetValue(skillId, out info) ? info.m_skillName : skillId;
		}

		protected void Clear()
		{
			while (m_content.childCount > 0)
				DestroyImmediate(m_content.GetChild(0).gameObject);
		}

		protected RectTransform AddItem(Transform parent, string name)
		{
			RectTransform item = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
			item.SetParent(parent, false);
			return item;
		}

		protected Text AddText(Transform parent, string name, string text)
		{
			Text label = AddItem(parent, name).gameObject.AddComponent<Text>();
			label.text = text;
			return label;
		}
	}
}
