using Newtonsoft.Json;

/// <summary>
/// A part of the homepage payload (StudentHomepageInfoPayload).
/// </summary>
public class StudentHomepageFeaturedActivityInfo
{
    [JsonProperty("id")]
    public int m_id;

    [JsonProperty("navigation_url")]
    public string m_navigationUrl;

    [JsonProperty("icon_url")]
    public string m_iconUrl;
}
