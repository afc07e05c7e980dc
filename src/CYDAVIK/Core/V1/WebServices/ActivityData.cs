/*
 * Declares JSON shapes shared by activity responses: ActivityInfo identifies an activity,
 * EngineInfo wraps one, and Level is the base that level types such as CutoutLevel extend.
 */
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Data;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
    public class ActivityInfo
    {
        [JsonProperty("id")]
        public int m_ID = -1;

        [JsonProperty("type")]
        public string m_type = string.Empty;

        [JsonProperty("name")]
        public string m_name = string.Empty;
    }

    /// <summary>
    /// Definition for single Activity piece.
    /// </summary>
    public class EngineInfo
    {
        [JsonProperty("activity_info")]
        public ActivityInfo m_activityInfo = null;
    }

    public class Layout
    {
    }

    public class Level
    {
        [JsonProperty("center_hotspot")]
        public bool m_centerHotspot = false;

        [JsonProperty("tickets_to_reward")]
        public int m_ticketsToReward;
    }
}
