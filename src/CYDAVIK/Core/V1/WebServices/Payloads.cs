using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.Bundles.V1B;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// Generic over the level type so one payload shape serves every art engine; the level subclass
    /// decides which extra level fields are read from JSON.
    /// </summary>
    public class StartArtActivityPayload<T> : Payload where T : Level
    {
        [JsonProperty("log_id")]
        public long m_logID;
        [JsonProperty("rating")]
        public int m_rating;
        [JsonProperty("activity_info")]
        public ActivityInfo m_activityInfo; // info about activity
        [JsonProperty("engine_info")]
        public ArtEngineInfo<T> m_engineInfo = new ArtEngineInfo<T>(); // info about activity engine
        /// <summary>
        /// Keyed by the level's JSON object key as a string, so a numeric level id arrives as text
        /// such as "1", not as an int.
        /// </summary>
        [JsonProperty("level_info")]
        public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>(); // info about levels
        [JsonProperty("art_info")]
        public ArtInfo m_artInfo = new ArtInfo(); // info about data used in the activity
    }

    /// <summary>
    /// Outer key groups assets, inner dictionary maps an asset name to its path; both are strings
    /// exactly as sent.
    /// </summary>
    public class ExperienceAssetsPayload : Payload
    {
        [JsonProperty("asset_info")]
        public Dictionary<string, Dictionary<string, string>> m_assets = new Dictionary<string, Dictionary<string,string>>();
    }
}
