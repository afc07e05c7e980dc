/*
 * Input command tied to a card ID. Execute looks up the QuestionCardDocument from the
 * QuestionCardModel but changes nothing and returns an empty command list, and cardId is read only
 * by ToString.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.PA.V1
{
    public class ShowQuestionCardIC : InputCommand
    {
        public ShowQuestionCardIC()
        {
        }

        public ShowQuestionCardIC(int cardId)
        {
            this.cardId = cardId;
        }

        public int cardId { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, cardId);
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            QuestionCardModel questionCardModel = model as QuestionCardModel;
            QuestionCardDocument document = questionCardModel.GetQuestionCardDocument();

            List<OutputCommand> result = new List<OutputCommand>();
            return result;
        }
    }
}
