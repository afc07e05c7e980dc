using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A part of the homepage payload (StudentHomepageInfoPayload).
/// </summary>
public class StudentHomepageWhatsNewInfo
{
    [JsonProperty("news_ids")]
    public int[] m_newsIds;

    [JsonProperty("news_info_records")]
    public Dictionary<string, StudentHomepageNewsInfo> m_newsInfoRecords;
}
