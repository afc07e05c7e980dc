using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// One persistent scene under the container, known by its scene name (its object may be
    /// renamed by the scene's control); its page reports when it is ready to show.
    /// </summary>
    public class PersistentContainerChild : MonoBehaviour
    {
        public string sceneName;

        public bool isReady { get; private set; }

        public bool isSuccess { get; private set; }

        public void SetReady(bool isSuccess)
        {
            this.isSuccess = isSuccess;
            isReady = true;
        }
    }
}
