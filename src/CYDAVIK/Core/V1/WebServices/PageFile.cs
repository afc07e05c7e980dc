using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// A subject page's file: its url relative to the content root and its hash.
    /// </summary>
    public class PageFile
    {
        [JsonProperty("url")]
        public string m_pageUrl;

        [JsonProperty("hash")]
        public string m_pageHash;
    }
}
