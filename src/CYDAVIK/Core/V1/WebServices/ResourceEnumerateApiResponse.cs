/*
 * Adds nothing to ApiResponse<T>, but accepts only Payload subclasses as T.
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
	public class ResourceEnumerateApiResponse<T> : ApiResponse<T> where T : Payload
	{
	}
}
