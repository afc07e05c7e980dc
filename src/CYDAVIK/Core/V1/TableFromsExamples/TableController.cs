using UnityEngine;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    /// <summary>
    /// The example table's controller object.
    /// </summary>
    public class TableController : MonoBehaviour
    {
    }
}
