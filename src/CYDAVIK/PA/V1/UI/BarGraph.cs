using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>One attempt as bars: a bar per skill, filled to its percentage, with its name.</summary>
	public class BarGraph : ResultGraph
	{
		public static readonly string PREFAB_NAME = "BarGraph";

		public static BarGraph Create(Transform parent)
		{
			return Create<BarGraph>(parent, PREFAB_NAME);
		}

		public override void FillGraph(Parameters parameters)
		{
			if (parameters == null)
				return;
			Clear();
			foreach (var skill in SkillResults(parameters))
			{
				Transform bar = AddItem(m_content, skill.Key);
				Image fill = AddItem(bar, "Bar").gameObject.AddComponent<Image>();
				fill.type = Image.Type.Filled;
				fill.fillAmount = skill.Value.m_percentage / 100f;
				AddText(bar, "Label", skill.Key);
			}
		}
	}
}
