using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    /// <summary>
    /// The example table: its rows are the children; protoId names the table's prototype view
    /// and -protoId the rows'.
    /// </summary>
    public class Table : SerializableContainer<Row>
    {
    }
}
