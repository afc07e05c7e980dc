using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Holds the prototype views under it and finds them by id. The last one to wake is the
    /// instance.
    /// </summary>
    public class ProtoViewFactory : MonoBehaviour
    {
        public static ProtoViewFactory instance { get; private set; }

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The prototype with this id, or null.
        /// </summary>
        public ProtoView GetProtoById(int protoId)
        {
            foreach (ProtoView proto in GetComponentsInChildren<ProtoView>(true))
            {
                if (proto.id == protoId)
                {
                    return proto;
                }
            }
            return null;
        }
    }
}
