/*
 * Holds a project name and an ordered list of scene names, serialized to JSON as projectName and
 * scenes.
 */
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.Build
{
    public class BuildData
    {
        [JsonProperty("projectName")]
        public string m_projectName = string.Empty;

        [JsonProperty("scenes")]
        public List<string> m_scenes = new List<string>();

        public BuildData()
        {

        }

        /// <summary>
        /// A null scenes argument keeps the current list. Otherwise the caller's list object is
        /// used directly, so later changes the caller makes to it show here.
        /// </summary>
        public void Initialize(string projectName, List<string> scenes = null)
        {
            m_projectName = projectName;

            if(scenes != null)
            {
                m_scenes = scenes;
            }
        }

        /// <summary>
        /// A name already present is rejected with a logged error, so names added through this
        /// method appear once.
        /// </summary>
        public void AddScene(string sceneName)
        {
            if(m_scenes.Contains(sceneName))
            {
                Debug.LogError("Already contains scene '" + sceneName + "'");
                return;
            }

            m_scenes.Add(sceneName);
        }
    }
}
