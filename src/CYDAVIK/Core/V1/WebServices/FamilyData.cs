using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// Represents the primary payload for the FamilyInfo API order
    /// This class is present in the Payload property of the response
    /// </summary>
    public class FamilyInfoPayload : Payload
    {
        // a dictionary (username->MemberInfoPayload), where the key is the username of the account and value is the information about that profile
        [JsonProperty("member_info")]
        public Dictionary<string, MemberInfoPayload> m_memberInfo = new Dictionary<string, MemberInfoPayload>();
    }

    /// <summary>
    /// Represents each member's data, such as name, image, and account type
    /// </summary>
    public class MemberInfoPayload
    {
        [JsonProperty("username")]
        public string m_username;

        [JsonProperty("firstname")]
        public string m_firstname;

        [JsonProperty("lastname")]
        public string m_lastname;

        [JsonProperty("avatar")]
        public string m_avatarURL;

        [JsonProperty("type_of_account")]
        public string m_accountType;
    }
}
