/*
 * Cookie fields read from JSON: expire as an int, a secure flag, and name, value, path and domain
 * strings that start empty rather than null.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class TrackerCookie
	{
		[JsonProperty("expire")]
		public int m_expire;
		
		[JsonProperty("secure")]
		public bool m_secure;
		
		[JsonProperty("name")]
		public string m_name = string.Empty;
		
		[JsonProperty("value")]
		public string m_value = string.Empty;
		
		[JsonProperty("path")]
		public string m_path = string.Empty;
		
		[JsonProperty("domain")]
		public string m_domain = string.Empty;
	}
}
