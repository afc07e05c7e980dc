namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public partial class ActivitySceneInfoContainer
    {
        /// <summary>
        /// The scene that opens an activity of the type; the map is filled on first use. An
        /// unknown type gives null.
        /// </summary>
        public static string GetSceneNameByType(string type)
        {
            if (sceneNameMap.Count == 0)
            {
                InitSceneMap();
            }
            string sceneName;
            return sceneNameMap.TryGetValue(type, out sceneName) ? sceneName : null;
        }
    }
}
