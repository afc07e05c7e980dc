using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The scene object output commands are played on. The last one to wake is the instance.
    /// </summary>
    public class View : MonoBehaviour
    {
        public static View instance { get; private set; }

        void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
