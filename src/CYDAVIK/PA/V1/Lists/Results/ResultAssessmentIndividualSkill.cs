using CYDAVIK.Core.V1;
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
    /// Skill row in the results list: picks the assessment button, shows the lessons state and
    /// raises events carrying the assessment id.
    /// </summary>
    public class ResultAssessmentIndividualSkill : IndividualSkill
    {

        public event ButtonPressedDelegate StartAssessmentButtonPressed;
        public event ButtonPressedDelegate ResultsAssessmentButtonPressed;
        public event ButtonPressedDelegate LessonsButtonPressed;

        public const string PREFAB_NAME = "Assessments/Results/ResultSubListElement";

        [SerializeField]
        private Button m_assignLessonsButton;

        [SerializeField]
        private Button m_detailedViewButton;

        [SerializeField]
        private ResultsBarControl m_resultsControl;

        [SerializeField]
        private Color m_completedColor;

        [SerializeField]
        private Slider m_lessonProgress;

        [SerializeField]
        private Text m_lessonProgressValue;

        [SerializeField]
        private Button m_lessonProgressButton;

        [SerializeField]
        private GameObject m_lessonCompleted;

        public Button assignLessonsButton
        {
            get { return m_assignLessonsButton; }
        }

        public Button lessonProgressButton
        {
            get { return m_lessonProgressButton; }
        }

        public Button detailedViewButton
        {
            get { return m_detailedViewButton; }
        }

        public ResultsBarControl resultsControl
        {
            get { return m_resultsControl; }
        }

        public Color completedColor
        {
            get { return m_completedColor; }
        }

        public static ResultAssessmentIndividualSkill Create(Transform parent)
        {
            // Loads the prefab from Resources by PREFAB_NAME; the prefab must carry this
            // component, or the result is null.
            GameObject obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            // Passing false keeps the prefab's local layout instead of its world position under
            // the new parent.
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<ResultAssessmentIndividualSkill>();
        }

        public void Initialize(AssessmentInfoData data, List<InstanceInfoPayload> results, RecommendLessonPayload lessonsPayload)
        {
            //do the basic initialization
            base.Initialize(data);
            //fill out the results bar 
            resultsControl.Initialize(results);
            //react to the expansion of the results bar
            resultsControl.ExpandButtonPressed += ExpandResults;

            //check if any lessons have been assigned already
            bool lessonsInstances = false;
            // Any activity with a positive assigned timestamp counts as assigned lessons; a null
            // or zero timestamp means not assigned.
            foreach (LessonActivityInfoPayload lessonActivity in lessonsPayload.m_lessonActivityInfo.Values.ToList())
            {
                if (lessonActivity.m_assignedTimestamp != null && lessonActivity.m_assignedTimestamp > 0)
                {
                    lessonsInstances = true;
                    break;
                }
            }

            //show the lessons button only if there are any lessons available
            bool shouldLessonsBeShown = false;
            // Lessons are offered only if at least one of this assessment's skills has a non-empty
            // lesson list. Every listed skill id must be a key in m_skillLessons, or the lookup
            // throws.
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

            //now we need to sort a bit
            if (results.Where(r => r.m_assessmentStatus == AssessmentStatus.COMPLETED).ToList().Count == 0)
            { // this means that the user has completed 0 times for this assessment
                // With no completed result, any status other than STOP is treated as in progress.
                if (data.m_assessmentStatus == AssessmentStatus.STOP)
                {//the assessment is stopped, it can be taken
                    takeAssessmentButton.gameObject.SetActive(true);
                }
                else
                {//the assessment is in progress, we need to resume
                    resumeAssessmentButton.gameObject.SetActive(true);
                }
                skillNameLabel.alignment = TextAnchor.MiddleLeft;
            }
            else
            {//at least one completed
                if (data.m_assessmentStatus == AssessmentStatus.COMPLETED)
                {//the assessment is completed, it can be retaken
                    retakeAssessmentButton.gameObject.SetActive(true);
                    // The label changes only when there is more than one result, counting results
                    // of any status.
                    if (results.Count > 1)
                    {
                        var retakeText = retakeAssessmentButton.GetComponentInChildren<Text>();
                        if (retakeText != null)
                        {
                            retakeText.text = "Reassess\nSkill";
                        }
                    }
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
                        lessonProgressButton.gameObject.SetActive(true);
                        //go through the instances and calculate the progress CI
                        List<float> progressList = new List<float>();
                        foreach (LessonActivityInfoPayload lessonActivity in lessonsPayload.m_lessonActivityInfo.Values.ToList())
                        {
                            if (lessonActivity.m_assignedTimestamp != null && lessonActivity.m_assignedTimestamp > 0)
                            {
                                // Each assigned lesson must have an entry in m_lessonProgress, or
                                // the lookup throws.
                                progressList.Add(lessonsPayload.m_lessonProgress[lessonActivity.m_lessonId.ToString()]);
                            }
                        }
                        // Progress values are in percent and the slider uses 0 to 1; for example
                        // 40 and 80 average to 60, giving 0.6 and "60%".
                        var average = progressList.Average() / 100;
                        m_lessonProgress.value = average;
                        // The text is capped at 100% even if the average goes above it.
                        m_lessonProgressValue.text = ((int)Mathf.Min(average * 100, 100)).ToString() + "%";
                    }
                }
            }

            // This runs after the branches above, so it hides the assign button even where they
            // turned it on.
            if (!shouldLessonsBeShown)
            {//disable the lessons button due to the lack of Lessons for Skills recommendation
                assignLessonsButton.gameObject.SetActive(false);
            }

            //add events to the buttons
            retakeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            resumeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            takeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);
            detailedViewButton.onClick.AddListener(OnResetButtonPressed);
            assignLessonsButton.onClick.AddListener(OnLessonsButtonPressed);
            lessonProgressButton.onClick.AddListener(OnLessonsButtonPressed);
        }

        public void SetBackgroundColor(Color color)
        {
            skillBackgroundPanel.color = color;
        }

        /// <summary>
        /// Changes the row's minimum height by deltaSize for each bar beyond the first two; for
        /// example 5 bars with deltaSize 20 gives 60. Expanding subtracts and collapsing adds, so
        /// the calls must alternate to come back to the start height.
        /// </summary>
        private void ExpandResults(bool expand)
        {

            if (expand == false)
            {
                gameObject.GetComponent<LayoutElement>().minHeight += resultsControl.deltaSize * (resultsControl.bars.Count - 2);
            }
            else
            {
                gameObject.GetComponent<LayoutElement>().minHeight -= resultsControl.deltaSize * (resultsControl.bars.Count - 2);
            }
        }

        private void OnTakeAssessmentButtonClicked()
        {
            if (StartAssessmentButtonPressed != null)
            {
                StartAssessmentButtonPressed(assessmentId);
            }
        }

        private void OnResetButtonPressed()
        {
            if (ResultsAssessmentButtonPressed != null)
            {
                ResultsAssessmentButtonPressed(assessmentId);
            }
        }

        private void OnLessonsButtonPressed()
        {
            if (LessonsButtonPressed != null)
            {
                LessonsButtonPressed(assessmentId);
            }
        }
    }
}
