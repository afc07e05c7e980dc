/*
 * Resource tables as four string maps. Client builds its login URLs from
 * api_domains["api_root_url"] plus an api_endpoints entry, and SetResource fills two entries of
 * each map when no enumeration supplied them.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
	public class ResourceEnumeratePayload : Payload
	{
		[JsonProperty("api_endpoints")]
		public Dictionary<string, string> m_apiEndpoints = new Dictionary<string, string>();

		[JsonProperty("api_domains")]
		public Dictionary<string, string> m_apiDomains = new Dictionary<string, string>();

		[JsonProperty("action")]
		public Dictionary<string, string> m_action = new Dictionary<string, string>();

		[JsonProperty("store")]
		public Dictionary<string, string> m_store = new Dictionary<string, string>();
	}
}
