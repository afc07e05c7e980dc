/*
 * Carries one token string, which stays null when the response omits "token".
 */
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
    public class LoginAsPayload : Payload
    {
        [JsonProperty("token")]
        public string m_token = null;
    }
}
