using CYDAVIK.Core.V1.Gate;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
	public class GetPlaysApiResponse<T> : ApiResponse<T>
	{
		/// <summary>
		/// Returns null when the package is null; a parse error throws to the caller.
		/// </summary>
		public static GetPlaysApiResponse<T> Deserialize(string json)
		{
            // Gate itself uses two layers of JSON -- outer packaging, and then the message layer
            // which is the subpayload.

            GetPlaysApiResponse<T> r = null;
            GatePackage<GetPlaysApiResponse<T>, T> package = JsonConvert.DeserializeObject<GatePackage<GetPlaysApiResponse<T>, T>>(WWW.UnEscapeURL(json));
			
			if( package != null ) {
				r = package.m_response;
			} else {
				Debug.LogError("unable to deserialize payload into package");
			}
			
			return r;
		}
	}
}
