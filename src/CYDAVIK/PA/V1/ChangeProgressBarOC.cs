/*
 * Carries answered and total question counts, plus optional correct and incorrect counts, to
 * ProgressBar.HandleOC. Its own Execute does nothing and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.PA.V1
{
    public class ChangeProgressBarOC : OutputCommand
    {
        public int correctAnswers { get; set; }
        public int incorrectAnswers { get; set; }
        public int responsedQuestions { get; set; }
        public int totalQuestions { get; set; }

        public ChangeProgressBarOC(int responsedQuestions, int totalQuestions, int correctAnswers = 0, int incorrectAnswers = 0)
        {
            this.responsedQuestions = responsedQuestions;
            this.totalQuestions = totalQuestions;
            this.correctAnswers = correctAnswers;
            this.incorrectAnswers = incorrectAnswers;
        }

        public override string ToString()
        {
            // Reads, for example, "ChangeProgressBarOC:3 from 10".
            return string.Format("{0}:{1} from {2}", new object[] { GetType().Name, responsedQuestions, totalQuestions });
        }

        protected override float Execute(View view)
        {
            return (0);
        }
    }
}
