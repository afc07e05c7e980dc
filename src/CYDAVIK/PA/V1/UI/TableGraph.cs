using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
	/// <summary>One attempt as a table: a row per skill with its correct answers and percentage.</summary>
	public class TableGraph : ResultGraph
	{
		public static readonly string PREFAB_NAME = "TableGraph";

		public static TableGraph Create(Transform parent)
		{
			return Create<TableGraph>(parent, PREFAB_NAME);
		}

		public override void FillGraph(Parameters parameters)
		{
			if (parameters == null)
				return;
			Clear();
			foreach (var skill in SkillResults(parameters))
			{
				Transform row = AddItem(m_content, skill.Key);
				AddText(row, "Skill", skill.Key);
				AddText(row, "Correct", skill.Value.m_totalCorrectResponses + " of " + skill.Value.m_totalQuestions);
				AddText(row, "Score", (int)skill.Value.m_percentage + "%");
			}
		}
	}
}
