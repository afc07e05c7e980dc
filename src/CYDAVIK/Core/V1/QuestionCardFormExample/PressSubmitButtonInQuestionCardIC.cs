/*
 * Declares an input command type that adds nothing to InputCommand.
 */
namespace CYDAVIK.Core.V1.QuestionCardFormExample
{
    public class PressSubmitButtonInQuestionCardIC : Frameworks.MonoMVC.InputCommand
    {

    }
}
