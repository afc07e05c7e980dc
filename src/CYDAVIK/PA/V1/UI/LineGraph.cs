using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>
	/// All attempts over time: a point per attempt at the mean of its skills' percentages, from the
	/// left in the order they were added, the height of the content at 100%.
	/// </summary>
	public class LineGraph : ResultGraph
	{
		public static readonly string PREFAB_NAME = "LineGraph";

		List<Parameters> m_items = new List<Parameters>();

		public static LineGraph Create(Transform parent)
		{
			return Create<LineGraph>(parent, PREFAB_NAME);
		}

		public void AddItem(Parameters parameters)
		{
			m_items.Add(parameters);
		}

		public override void FillGraph(Parameters parameters)
		{
			Clear();
			Rect area = m_content.rect;
			for (int i = 0; i < m_items.Count; i++)
			{
				var skills = SkillResults(m_items[i]);
				float mean = skills.Count > 0 ? skills.Average(s => s.Value.m_percentage) : 0f;
				RectTransform point = AddItem(m_content, m_items[i].instanceInfo.m_lastUpdate);
				point.anchoredPosition = new Vector2(area.xMin + area.width * (i + 1) / (m_items.Count + 1), area.yMin + area.height * mean / 100f);
				AddText(point, "Label", (int)mean + "%");
			}
		}
	}
}
