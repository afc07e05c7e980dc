using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using Newtonsoft.Json;

/// <summary>
/// Asks for a scene by name, with the navigation parameters that go with it.
/// </summary>
public class LoadSceneSC : SynapseCommand
{
    [JsonProperty("scene")]
    public string m_scene;

    [JsonProperty("parameters")]
    public Dictionary<string, string> m_parameters;

    public LoadSceneSC()
    {
    }

    public LoadSceneSC(string scene, Dictionary<string, string> parameters = null)
    {
        m_scene = scene;
        m_parameters = parameters;
    }
}
