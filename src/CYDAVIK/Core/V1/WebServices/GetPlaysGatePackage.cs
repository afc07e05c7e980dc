using CYDAVIK.Core.V1.WebServices;

using Newtonsoft.Json;


using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices {
	/// <summary>
	/// Gate envelope that matches the response to its request through requestId.
	/// </summary>
	public class GetPlaysGatePackage {
		/// <summary>
		/// id used to associate a Gate request with a Gate response
		/// </summary>
		[JsonProperty("requestId")]
		public string m_requestId;
		
		[JsonProperty("message")]
		public GetPlaysApiResponse<Payload> m_response;
	}
}
