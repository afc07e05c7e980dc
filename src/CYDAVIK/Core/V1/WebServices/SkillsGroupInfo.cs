/*
 * Named group of string-keyed Info entries; T is limited to Info subclasses such as SkillsInfo.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
	public class SkillsGroupInfo<T> where T : Info
	{
		[JsonProperty("name")]
		public string m_name;

		[JsonProperty("info")]
		public Dictionary<string, T> m_skillsInfo= new Dictionary<string, T>();
	}
}
