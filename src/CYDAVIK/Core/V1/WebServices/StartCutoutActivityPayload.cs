using CYDAVIK.Core.V1.Data;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// This is the main payload to send which should receive the cutout activity; this is sent to the START-CUTOUT-ACTIVITY.
    /// </summary>
    public class StartCutoutActivityPayload<T> : Payload where T : Level
    {
        /// <summary>
        /// Read as long, so ids past the int range still load.
        /// </summary>
        [JsonProperty("log_id")]
        public long m_logID;

        [JsonProperty("rating")]
        public int m_rating;

        [JsonProperty("engine_info")]
        public CutoutLevelInfo<T> m_engineInfo = new CutoutLevelInfo<T>(); // info about activity engine
    }
}
