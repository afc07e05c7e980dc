/*
 * Holds the data for one activity: its server id, its icon URL and the file name taken from that
 * URL, a page id, a hash and a play count. The icon texture is left out of JSON serialization.
 */
using CYDAVIK.Core.V1.WebServices;
using System;
using System.IO;
using UnityEngine;

namespace CYDAVIK.SubjectPage.ActivityGroup
{
    [Serializable]
    public class Activity
    {
        public Activity(ActivityGroupInfo info, string pageID, string hash, Texture2D icon = null)
        {
            // A null info gives placeholder values: ID -1 and empty icon strings.
            if (info != null)
            {
                ID = info.m_id;
                IconURL = info.m_iconUrl;
                // GetFileName keeps the text after the last slash. For example, icons/a.png gives
                // a.png, which names the saved icon file.
                IconFileName = Path.GetFileName(IconURL);
            }
            else
            {
                ID = -1;
                IconFileName = string.Empty;
                IconURL = string.Empty;
            }
            
            playsCount = -1;
            Icon = icon;

            PageID = pageID;
            Hash = hash;
        }

        public int ID { get; set; }

        public string Hash { get; set; }

        public string PageID { get; set; }

        public string IconFileName { get; set; }

        public string IconURL { get; set; }

        public int playsCount { get; set; }
        
        [Newtonsoft.Json.JsonIgnore]
        public Texture2D Icon { get; set; }
    }
}
