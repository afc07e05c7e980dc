using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    /// <summary>
    /// Shows a table: TableViewBuilder builds its view.
    /// </summary>
    public class ShowTableOC : OutputCommand
    {
        public ShowTableOC(Table questionCard)
        {
            this.questionCard = questionCard;
        }

        public Table questionCard { get; private set; }
    }
}
