/*
 * Output command that carries a question card to the view. Execute returns 0 without touching the
 * view, and ToString appends the card's own ToString to the type name.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.PA.V1
{
    public class ShowQuestionCardOC : OutputCommand
    {
        public ShowQuestionCardOC(QuestionCard questionCard)
        {
            this.questionCard = questionCard;
        }

        public QuestionCard questionCard { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name}:{questionCard.ToString()}";
        }

        protected override float Execute(View view)
        {
            return 0.0f;
        }
    }
}
