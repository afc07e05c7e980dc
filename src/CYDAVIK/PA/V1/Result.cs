/*
 * Collects assessment results grouped by timestamp in a sorted dictionary, so enumeration and
 * positional indexing both run in ascending date order. Entries come from AddElement, the date
 * indexer, GetMockData, or the explicit conversion from InstanceInfoPayload arrays, whose empty
 * labels SetSkillNames fills in afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.V1.WebServices;

namespace CYDAVIK.PA.V1
{
	public class Result : IEnumerable
	{
		private SortedDictionary<System.DateTime, List<ResultElement>> m_data = new SortedDictionary<System.DateTime, List<ResultElement>>();

		public Result()
		{
		}

		/// <summary>
		/// The getter returns an array copy, or null for an unknown date; the setter replaces an
		/// existing group's contents in place.
		/// </summary>
		public ResultElement[] this[System.DateTime index]
		{
			get
			{
				if(m_data.ContainsKey(index))
				{
					return m_data[index].ToArray();
				}

				return null;
			}
			set
			{
				if(m_data.ContainsKey(index))
				{
					m_data[index].Clear();
					m_data[index].AddRange(value);
				}
				else
				{
					List<ResultElement> tempList = new List<ResultElement>();
					tempList.AddRange(value);
					m_data.Add(index, tempList);
				}
			}
		}

		/// <summary>
		/// Walks the sorted groups in order, so index 0 is the earliest date; an out-of-range index
		/// returns null.
		/// </summary>
		public ResultElement[] this[int index]
		{
			get
			{
				if(index < m_data.Count && index >= 0)
				{
					int counter = 0;
					foreach(KeyValuePair<System.DateTime, List<ResultElement>> item in m_data)
					{
						if(counter++ == index)
						{
							return item.Value.ToArray();
						}
					}
				}
				
				return null;
			}
		}

		public int count
		{
			get
			{
				return m_data.Count;
			}
		}

		public void AddElement(System.DateTime date, ResultElement element)
		{
			if(m_data.ContainsKey(date))
			{
				if(m_data[date] == null)
				{
					m_data[date] = new List<ResultElement>();
				}
				m_data[date].Add(element);
			}
			else
			{
				m_data.Add(date, new List<ResultElement> {element});
			}
		}

		/// <summary>
		/// Starting eleven months back and stepping monthly while not past now gives twelve dates.
		/// Each date gets the same 3 to 6 elements, since Unity's integer Random.Range excludes the
		/// upper bound. Each element has 10 to 20 answers and anywhere from 0 to all of them
		/// correct.
		/// </summary>
		public static Result GetMockData()
		{
			Result returnValue = new Result();

			System.DateTime endDate = System.DateTime.Now;
			System.DateTime tempDate = endDate.AddMonths(-11);

			int countAssessments = Random.Range(3, 7);

			do
			{
				for(int i = 0; i < countAssessments; ++i)
				{
					int totalAnswers = Random.Range(10, 21);
					int correctAnswers = Random.Range(0, totalAnswers+1);
					returnValue.AddElement(tempDate, new ResultElement(i.ToString(), "Text for entry "+i, totalAnswers, correctAnswers));
				}
				
				tempDate = tempDate.AddMonths(1);
			}
			while(tempDate <= endDate);
			
			return returnValue;
		}

		public override string ToString ()
		{
			string s = string.Empty;
			string separator = string.Empty;

			foreach(KeyValuePair<System.DateTime, List<ResultElement>> data in m_data)
			{
				s += separator + data.Key.ToShortDateString() + " " + data.Key.ToShortTimeString();
				foreach(ResultElement element in data.Value)
				{
					s += "\n\t" + element.ToString();
				}
				separator = "\n";
			}

			return s;
		}

		#region IEnumerable implementation

		/// <summary>
		/// Yields the DateTime keys, not the elements; SetSkillNames iterates this way.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator ()
		{
			return m_data.Keys.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// The indexer's array is a copy, but its entries are the stored objects, so label changes
		/// persist; ids absent from skillsInfo keep their label.
		/// </summary>
		public void SetSkillNames(Dictionary<string,SkillInfoPayload> skillsInfo)
		{
			foreach(System.DateTime date in this)
			{
				foreach(ResultElement element in this[date])
				{
					if(element.m_id != null && skillsInfo.ContainsKey(element.m_id))
					{
						element.m_label = skillsInfo[element.m_id].m_skillName;
					}
				}
			}
		}

		/// <summary>
		/// Only COMPLETED instances count, with one element per skill result under the parsed
		/// last-update time. Instances sharing a timestamp merge into one group, and DateTime.Parse
		/// throws on unreadable text.
		/// </summary>
		public static explicit operator Result(InstanceInfoPayload[] items)
		{
			Result returnValue = new Result();

			foreach(InstanceInfoPayload i in items)
			{
				if(i.m_assessmentStatus == AssessmentStatus.COMPLETED)
				{
					System.DateTime lastUpdate = System.DateTime.Parse(i.m_lastUpdate);

					foreach(KeyValuePair<System.String, SkillResultInfoPayload> item in i.m_skillResults)
					{
						ResultElement tempElement = new ResultElement();
						tempElement.m_id = item.Key;
						tempElement.m_label = string.Empty;
						tempElement.m_totalAnswers = item.Value.m_totalQuestions;
						tempElement.m_correctAnswers = item.Value.m_totalCorrectResponses;
						tempElement.m_proficiency_level = item.Value.m_proficiencyLevel;

						returnValue.AddElement(lastUpdate, tempElement);
					}
				}
			}

			return returnValue;
		}
	}
}
