using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Base of the scene objects that build views from models.
    /// </summary>
    public class ViewBuilder : MonoBehaviour
    {
    }
}
