using CYDAVIK.Core.V1.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.Lists.Results
{
    /// <summary>
    /// Results version of the comprehensive assessment: it chooses take, resume or retake and shows
    /// the state of the recommended lessons. Button clicks are wired by the owning list element.
    /// </summary>
    public class ResultComprehensiveAssessment : ComprehensiveAssessment
    {

        [SerializeField]
        private Button m_assignLessonsButton;

        [SerializeField]
        private Button m_detailedViewButton;

        [SerializeField]
        private Button m_lessonProgressButton;

        [SerializeField]
        private Text m_lessonProgressValue;

        [SerializeField]
        private Slider m_lessonProgress;

        [SerializeField]
        private GameObject m_lessonCompleted;

        [SerializeField]
        private Color m_completedColor;

        [SerializeField]
        private ResultsBarControl m_resultsControl;

        public Button assignLessonsButton
        {
            get { return m_assignLessonsButton; }
        }

        public Button detailedViewButton
        {
            get { return m_detailedViewButton; }
        }

        public Button lessonProgressButton
        {
            get { return m_lessonProgressButton; }
        }

        public Color completedColor
        {
            get { return m_completedColor; }
        }

        public ResultsBarControl resultsControl
        {
            get { return m_resultsControl; }
        }

        public void Initialize(AssessmentInfoData data, List<InstanceInfoPayload> results, RecommendLessonPayload lessonsPayload)
        {

            base.Initialize(data);

            resultsControl.Initialize(results);

            bool lessonsInstances = false;
            // A positive assigned timestamp marks a lesson as assigned; null or zero counts as
            // unassigned.
            foreach (LessonActivityInfoPayload lessonActivity in lessonsPayload.m_lessonActivityInfo.Values.ToList())
            {
                if (lessonActivity.m_assignedTimestamp != null && lessonActivity.m_assignedTimestamp > 0)
                {
                    lessonsInstances = true;
                    break;
                }

            }

            //show the lessons button only if there are any lessonss available
            bool shouldLessonsBeShown = false;
            // Every skill id listed for the assessment must also be a key in m_skillLessons, or
            // the lookup throws.
            if (lessonsPayload.m_assessmentSkills.ContainsKey(data.m_id.ToString()) && lessonsPayload.m_assessmentSkills[data.m_id.ToString()].Length > 0)
            { //if we have skills go through them
                foreach (int skillId in lessonsPayload.m_assessmentSkills[data.m_id.ToString()])
                {
                    //and check if the lessons assigned to skills make any sense or if they are n/a
                    if (lessonsPayload.m_skillLessons[skillId.ToString()].Length > 0)
                    {
                        //if even one has then we can show the lessons button
                        shouldLessonsBeShown = true;
                        break;
                    }
                }
            }

            //our custom button logic
            bool lessonsCompleted = lessonsPayload.m_lessonProgress.Values.ToList().Where(i => i == 100).Count() == lessonsPayload.m_lessonProgress.Values.ToList().Count();

            //now we need to soirt a bit
            if (results.Where(r => r.m_assessmentStatus == AssessmentStatus.COMPLETED).ToList().Count == 0)
            { // this means that the user has completed 0 times for this assessment
                // Every status other than STOP counts as in progress and shows Resume.
                if (data.m_assessmentStatus == AssessmentStatus.STOP)
                {//the assessment is stopped, it can be taken
                    takeAssessmentButton.gameObject.SetActive(true);
                }
                else
                {//the assessment is in progress, we need to resume
                    resumeAssessmentButton.gameObject.SetActive(true);
                }
                assessmentLabel.alignment = TextAnchor.MiddleLeft;
            }
            else
            {//at least one completed
                if (data.m_assessmentStatus == AssessmentStatus.COMPLETED)
                {//the assessment is completed, it can be retaken
                    retakeAssessmentButton.gameObject.SetActive(true);
                }
                else
                {//we can show the Resume button
                    resumeAssessmentButton.gameObject.SetActive(true);
                }

                //we need to make sure that lesson instances are there if not show the assign button
                if (lessonsInstances == false)
                {
                    assignLessonsButton.gameObject.SetActive(true);

                }
                else
                {//we have assigned lessons already

                    if (lessonsCompleted == true)
                    {//if the lesson progress at 100 progress then the lessons are completed
                        m_lessonCompleted.SetActive(true);
                    }
                    else
                    {
                        m_lessonProgressButton.gameObject.SetActive(true);
                        //go through the instances and calculate the progress CI
                        List<float> progressList = new List<float>();
                        foreach (LessonActivityInfoPayload lessonActivity in lessonsPayload.m_lessonActivityInfo.Values.ToList())
                        {
                            if (lessonActivity.m_assignedTimestamp != null && lessonActivity.m_assignedTimestamp > 0)
                            {
                                // Each assigned lesson id must have a progress entry, or the
                                // lookup throws.
                                progressList.Add(lessonsPayload.m_lessonProgress[lessonActivity.m_lessonId.ToString()]);
                            }
                        }
                        // Turns percent into the slider's 0 to 1 range; for example 25 and 75 give
                        // 0.5 and the text "50%".
                        var average = progressList.Average()/100;
                        m_lessonProgress.value = average;
                        // The text is not capped here, so an average over 100 shows above 100%.
                        m_lessonProgressValue.text = ((int)(average*100)).ToString()+"%";
                    }
                }
            }

            // This runs last, so it hides the assign button even where the code above turned it
            // on.
            if (!shouldLessonsBeShown)
            {//disable the lessons button due to the lack of Lessons for Skills recommendation
                assignLessonsButton.gameObject.SetActive(false);
            }
        }
    }
}
