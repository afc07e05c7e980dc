/*
 * Holds one skill's score for an assessment: answer counts, a numeric proficiency level mapped to
 * a state band, and a correct-answer ratio.
 */
namespace CYDAVIK.PA.V1
{
	public class ResultElement
	{
		public enum ResultElementState
		{
			NOT_BEGINNED,
			BEGINNED, 
			DEVELOPED,
			PROFICIENTED,
			EXCEEDED
		}

		public string m_label;
		public int m_totalAnswers;
		public int m_correctAnswers;
		public int m_proficiency_level;
		public System.DateTime m_date;
		public string m_id;

		public ResultElement ()
		{
		}

		public ResultElement (string id, string label, int totalAnswers, int correctAnswers)
		{
			m_id = id;
			m_label = label;
			m_totalAnswers = totalAnswers;
			m_correctAnswers = correctAnswers;
		}

		/// <summary>
		/// Levels 1 to 3 map to BEGINNED, DEVELOPED and PROFICIENTED; 4 and above map to EXCEEDED;
		/// 0 or negative maps to NOT_BEGINNED.
		/// </summary>
		public ResultElementState elementState
		{
			get
			{
				if(m_proficiency_level == 1)
				{
					return ResultElementState.BEGINNED;
				}
				
				if(m_proficiency_level == 2)
				{
					return ResultElementState.DEVELOPED;
				}
				
				if(m_proficiency_level == 3)
				{
					return ResultElementState.PROFICIENTED;
				}
				
				if(m_proficiency_level >= 4)
				{
					return ResultElementState.EXCEEDED;
				}
				
				return ResultElementState.NOT_BEGINNED;
			}
		}

		/// <summary>
		/// Correct over total, so 7 of 10 gives 0.7; with a zero total the float division yields
		/// NaN or infinity instead of throwing.
		/// </summary>
		public float normalizeValue
		{
			get
			{
				return m_correctAnswers / (float)m_totalAnswers;
			}
		}

		public override string ToString ()
		{
			string s = string.Empty;

			s += "Label: "+m_label;
			s += "\tTotal: "+m_totalAnswers;
			s += "\tCorrect: "+m_correctAnswers;
			s += "\tState: "+elementState;

			return s;
		}
	}
}
