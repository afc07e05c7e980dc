/*
 * Plain data records describe an assessment question and an assessment answer. Each has a
 * parameterless constructor and settable properties, and nullable ints mark values that may be
 * absent.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.PA.V1
{
    public class AssessmentExperienceQuestion
    {
        public AssessmentExperienceQuestion() { }

        public int ID { get; set; } 
        public int ScreenID { get; set; }
        public string Name { get; set; }
        public string Prefab { get; set; }
        public string Image { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// IDs of the answers offered for this question.
        /// </summary>
        public int[] AnswerIDs { get; set; }
        public int? Position { get; set; }
        public int? Validation { get; set; }
    }

}

namespace CYDAVIK.PA.V1
{
    public class AssessmentExperienceAnswer
    {
        public AssessmentExperienceAnswer() { }

        public int ID { get; set; }
        /// <summary>
        /// ID of the question this answer belongs to.
        /// </summary>
        public int QuestionID { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string Image { get; set; }
        public int? Value { get; set; }
        public int? isNoResponse { get; set; }
        public int? Type { get; set; }
        public int? Position { get; set; }
    }
}
