using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A prototype view that builders clone; a model's protoId names it.
    /// </summary>
    public class ProtoView : MonoBehaviour
    {
        public int id;
    }
}
