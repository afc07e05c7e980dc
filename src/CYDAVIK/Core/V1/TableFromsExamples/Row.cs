using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    /// <summary>
    /// One row of the example table; its id is its position, from zero.
    /// </summary>
    public class Row : SerializableObject
    {
        public string text { get; set; }
    }
}
