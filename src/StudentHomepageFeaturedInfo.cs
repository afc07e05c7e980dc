using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A part of the homepage payload (StudentHomepageInfoPayload).
/// </summary>
public class StudentHomepageFeaturedInfo
{
    [JsonProperty("featured_activities")]
    public Dictionary<string, StudentHomepageFeaturedActivityInfo> m_featuredActivities;

    [JsonProperty("prize_points")]
    public int m_prizePoints;
}
