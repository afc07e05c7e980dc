/*
 * Payload with two string-keyed maps, one for children info and one for lessons info. Both start
 * empty, so missing keys leave them empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
	public class StartParentAssessmentActivityPayload : Payload
	{
		[JsonProperty("children_info")]
		public Dictionary<string, ChildrenInfo> m_childrenInfo = new Dictionary<string, ChildrenInfo>();

		[JsonProperty("lessons_info")]
		public Dictionary<string, LessonInfo> m_lessonsInfo = new Dictionary<string, LessonInfo>();
	}
}
