/*
 * Draws one result bar and one label per assessment instance, in the order given, labelling the
 * first "Latest:" and the rest "Previous:". A multi-skill instance shows how many skills reached
 * proficiency level 3 or higher; a single-skill instance shows its percentage. Only the first two
 * bars start visible. When there are more, a label button toggles the rest and swaps their labels
 * for text taken from m_lastUpdate. ExpandButtonPressed reports the state before each toggle, and
 * deltaSize gives the height of one bar plus its gap.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.WebServices;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

namespace CYDAVIK.PA.V1.Lists.Results
{
    public class ResultsBarControl : MonoBehaviour
    {
        #region Fields

        public const string BAR_PREFAB_NAME = "Assessments/Results/ResultProgressbar";

        public const string LABEL_PREFAB_NAME = "Assessments/Results/ResultLabel";

        [SerializeField]
        private Transform m_labelsParent;

        [SerializeField]
        private Transform m_barsParent;

        /// <summary>
        /// Colour bands indexed by SetProgressBarColor from lowest to highest result; all four
        /// share alpha 175, and the array must keep four entries.
        /// </summary>
        public readonly Color32[] RESULT_BAR_COLORS = new Color32[4] {new Color32(253,227,168,175),
                                                                      new Color32(254,207,103,175),
                                                                      new Color32(208,250,178,175),
                                                                      new Color32(95 ,144,52 ,175)};

        #endregion
        #region Delegates and events

        public delegate void ButtonPressedDelegate(bool isExpanded);

        public event ButtonPressedDelegate ExpandButtonPressed;

        #endregion

        #region Instance Methods

        private List<GameObject> m_bars = new List<GameObject>();

        private List<GameObject> m_labels = new List<GameObject>(); 

        /// <summary>
        /// Kept parallel to m_bars and m_labels: the same index refers to the same result, which
        /// OnMoreButtonClicked relies on to read dates.
        /// </summary>
        private List<InstanceInfoPayload> m_payload = new List<InstanceInfoPayload>();

        /// <summary>
        /// False until the first toggle; OnMoreButtonClicked flips it at the end of each click.
        /// </summary>
        private bool m_isExpanded;

        private float m_deltaSize;

        public List<GameObject> bars
        {
            get { return m_bars; }
        }

        public List<GameObject> labels
        {
            get { return m_labels; }
        }

        public float deltaSize
        {
            get { return m_deltaSize; }
        }

        public void Initialize(List<InstanceInfoPayload> results)
        {
            // Empty input hides the whole control and builds nothing, leaving deltaSize at 0.
            if (results.Count == 0)
            {
                gameObject.SetActive(false);
                return;
            }

            // Counts COMPLETED instances. Below, the label whose position equals this count gets a
            // toggle button if more than two are completed: with 5 results of which 4 are
            // completed, the label at index 3 gets it.
            int completedCount = results.Where(r => r.m_assessmentStatus == AssessmentStatus.COMPLETED).ToList().Count; 

            foreach (InstanceInfoPayload result in results)
            {
                GameObject newBar = (GameObject)Instantiate(Resources.Load(BAR_PREFAB_NAME));
                newBar.transform.SetParent(m_barsParent, false);

                GameObject newLabel = (GameObject)Instantiate(Resources.Load(LABEL_PREFAB_NAME));
                newLabel.transform.SetParent(m_labelsParent, false);

                ResultSkillProgressBar progressBar = newBar.GetComponent<ResultSkillProgressBar>();

                // For several skills the fill is proficient over total. For example, 3 of 4 skills
                // at level 3 or higher shows "3 of 4", a fill of 0.75 and colour index 3. Zero
                // proficient still fills 0.01 so the bar stays visible.
                if (result.m_skillResults.Count > 1)
                {
                    int proficientSkills = result.m_skillResults.Values.ToList().Where(v => v.m_proficiencyLevel >= 3).Count();
                    int skillsCount = result.m_skillResults.Count;

                    progressBar.skillProgressLabel.text = proficientSkills.ToString() +" of " + skillsCount.ToString();
                    progressBar.fill.value = Mathf.Max((float)proficientSkills / (float)skillsCount, 0.01f);
                    SetProgressBarColor(progressBar, (float)proficientSkills / (float)skillsCount);
                }
                else
                {
                    // For one skill the percentage is truncated to an int and the text is capped
                    // at 100, so 87.9 gives "87%", a fill of 0.87 and colour index 2. An empty
                    // m_skillResults falls into this branch and throws on the [0] index.
                    int value = (int)result.m_skillResults[result.m_skillResults.Keys.ToList()[0]].m_percentage;
                    progressBar.skillProgressLabel.text = Mathf.Min(value, 100) + "%";
                    progressBar.fill.value = Mathf.Max(value / 100f, 0.01f);
                    SetProgressBarColor(progressBar, value / 100f);
                }

                // m_labels is empty only before the first Add, so only the first result is
                // labelled "Latest:".
                newLabel.GetComponent<Text>().text = m_labels.Count == 0 ? "Latest:" : "Previous:";

                m_bars.Add(newBar);
                m_labels.Add(newLabel);
                m_payload.Add(result);

                if (m_labels.Count == completedCount && completedCount > 2)
                {
                    newLabel.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(OnMoreButtonClicked);
                    newLabel.GetComponent<Text>().alignment = TextAnchor.UpperRight;
                }
                else
                {
                    newLabel.transform.GetChild(0).gameObject.SetActive(false);
                    newLabel.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
                }

                // Bars from the third onward start hidden and are revealed by the toggle.
                if (m_bars.Count > 2)
                {
                    newBar.SetActive(false);
                    newLabel.SetActive(false);
                }
            }

            // A lone result hides its "Latest:" label.
            if (m_bars.Count == 1)
            {
                m_labels[0].gameObject.SetActive(false);
            }

            // With more than two bars, the second label's button is shown and wired as the toggle.
            if (m_bars.Count > 2)
            {
                m_labels[1].transform.GetChild(0).gameObject.SetActive(true);
                m_labels[1].GetComponent<Text>().alignment = TextAnchor.UpperRight;
                m_labels[1].transform.GetChild(0).GetComponent<Button>().onClick.AddListener(OnMoreButtonClicked);

                // deltaSize is one bar's fill minimum height plus the layout spacing; for example,
                // 20 + 4 = 24.
                m_deltaSize = m_bars[0].GetComponent<ResultSkillProgressBar>().fill.GetComponent<LayoutElement>().minHeight +
                    m_barsParent.GetComponent<VerticalLayoutGroup>().spacing;
            }
            
        }

        /// <summary>
        /// Walks from the last label down to index 1, leaving "Latest:" at index 0 untouched. When
        /// expanding, bars from index 2 up are shown and each label takes the text before the first
        /// whitespace in its m_lastUpdate. When collapsing, those bars are hidden and the labels go
        /// back to "Previous:". m_isExpanded flips last, so the event receives false on the first
        /// click.
        /// </summary>
        private void OnMoreButtonClicked()
        {
            for (int i = m_bars.Count - 1; i > 0; i--)
            {
                if (i > 1)
                {
                    m_bars[i].SetActive(m_isExpanded ? false : true);
                    m_labels[i].SetActive(m_isExpanded ? false : true);
                }

                m_labels[i].GetComponent<Text>().text = !m_isExpanded ?
                    m_payload[i].m_lastUpdate.Split()[0] : "Previous:";
            }

            // The second label's button is hidden while expanded and shown again on collapse; the
            // last label's button text reads "(less)" once expanded and "(more)" after collapsing.
            m_labels[1].transform.GetChild(0).gameObject.SetActive(m_isExpanded ? true : false);
            m_labels[m_labels.Count - 1].transform.GetChild(0).GetComponent<Text>().text = m_isExpanded ? "(more)" : "(less)";

            if(ExpandButtonPressed != null)
            {
                ExpandButtonPressed(m_isExpanded);
            }

            m_isExpanded = !m_isExpanded;
        }

        /// <summary>
        /// Picks a colour by quarter: below 0.25 gives index 0, below 0.5 index 1, below 0.75 index
        /// 2, otherwise index 3. So 0.5 gives index 2 and exactly 0.75 gives index 3.
        /// </summary>
        private void SetProgressBarColor(ResultSkillProgressBar progressBar, float result)
        {
            Image image = progressBar.fill.fillRect.GetComponent<Image>();

            if (result < 0.25f)
            {
                image.color = RESULT_BAR_COLORS[0];
            }else if (result < 0.5f)
            {
                image.color = RESULT_BAR_COLORS[1];
            }
            else if (result < 0.75f)
            {
                image.color = RESULT_BAR_COLORS[2];
            }
            else
            {
                image.color = RESULT_BAR_COLORS[3];
            }

        }

        #endregion

    }
}
