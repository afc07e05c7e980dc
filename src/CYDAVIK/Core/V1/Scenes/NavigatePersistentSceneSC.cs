/*
 * Carries a persistent scene's name and optional string parameters. PersistentContainer activates
 * only the child whose sceneName equals scene.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// Shows the persistent scene of that name.
    /// </summary>
    public class NavigatePersistentSceneSC : SynapseCommand
    {
        public string scene { get; set; }

        public Dictionary<string, string> parameters { get; set; }

        public NavigatePersistentSceneSC()
        {
        }

        /// <summary>
        /// The parameters may be null. PersistentContainer keeps the whole command without reading
        /// them.
        /// </summary>
        public NavigatePersistentSceneSC(string scene, Dictionary<string, string> parameters)
        {
            this.scene = scene;
            this.parameters = parameters;
        }
    }
}
