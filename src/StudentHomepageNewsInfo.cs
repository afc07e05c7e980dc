using Newtonsoft.Json;

/// <summary>
/// A part of the homepage payload (StudentHomepageInfoPayload).
/// </summary>
public class StudentHomepageNewsInfo
{
    [JsonProperty("link")]
    public string m_link;

    [JsonProperty("title")]
    public string m_title;

    [JsonProperty("html_image")]
    public string m_htmlImage;

    [JsonProperty("activity_id")]
    public int m_activityId;
}
