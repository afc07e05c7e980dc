/*
 * Subject page payload with grade-level strings, a flat array of navigation nodes and page files
 * by key. None of the three has a default value, so a missing key leaves it null.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
	public class SubjectPagesPayload : Payload
	{
		[JsonProperty("navigation_grade_level_info")]
		public string[] m_gradeLevelInfo;

		[JsonProperty("navigation_nodes")]
		public NavigationNode[] m_navigationNodes;

		[JsonProperty("page_files")]
		public Dictionary<string, PageFile> m_pageFiles;
	}
}
