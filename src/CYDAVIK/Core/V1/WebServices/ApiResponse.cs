/*
 * Generic JSON envelope holding a success flag and a typed payload; Client's login handler reads
 * m_success before it uses m_payload.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class ApiResponse<T>
	{
		[JsonProperty("success")]
		public bool m_success;

		[JsonProperty("payload")]
		public T m_payload;
	}
}
