/*
 * Shows assessment progress and listens for ChangeProgressBarOC. HandleOC writes the "x of y" text
 * and slider, then recolors the skill bullets. Create instantiates the "ProgressBar" prefab from
 * Resources and renames it, so that Find can locate it by that name. Initialize clones one bullet
 * per skill from a template and then marks progress. Bullets must exist before HandleOC runs,
 * because SetBullets indexes the container's children by the current skill.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.MonoMVC.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace CYDAVIK.PA.V1
{
    public class ProgressBar : BindedObject, IMonoListener<ChangeProgressBarOC>
    {
        //We Need IMonoListener to run update and routines in MonoBehaviour with Host Application UNITY ENV

        #region Generic_Behaviour_Elements

        //Class Content

        public Text progressNumberIncorrectAnswer { get; set; }
        /// <summary>
        /// These text and slider references are filled on the first HandleOC call by
        /// InitPropertyBySelfChildObject.
        /// </summary>
        public Text progressNumberCorrectAnswer { get; set; }
        public Text progressNumber { get; set; }
        public Slider progressSlider { get; set; }

        //OC HANDLER

        public float HandleOC(ChangeProgressBarOC cmd)
        {
            // A null progressNumber is the sign that the references have not been bound yet.
            if (progressNumber == null)
            {
                InitPropertyBySelfChildObject();
            }
            // A count above the total leaves the old text in place, e.g. 11 of 10. The slider is
            // still updated.
            if (cmd.responsedQuestions <= cmd.totalQuestions)
            {
                progressNumber.text = cmd.responsedQuestions.ToString() + " of " + cmd.totalQuestions.ToString();
            }

            progressSlider.minValue = 0;
            progressSlider.value = cmd.responsedQuestions;
            progressSlider.maxValue = cmd.totalQuestions;

            SetBullets();
            return (0);
        }

        #endregion

        #region CHANGE_THIS_CONTENT

        //Class Content PROPERTIES

        [SerializeField]
        private RectTransform m_bullet;

        [SerializeField]
        private RectTransform m_bulletContainer;

        [SerializeField]
        private int m_sectionsNumber;

        [SerializeField]
        private int m_currentSection;

        [SerializeField]
        private int m_questionsNumber;

        [SerializeField]
        private int m_currentQuestion;

        public RectTransform Bullet
        {
            get { return m_bullet; }
            set { m_bullet = value; }
        }

        public RectTransform BulletContainer
        {
            get { return m_bulletContainer; }
            set { m_bulletContainer = value; }
        }

        //PROGRESS BAR PROPERTIES (NO TOUCH) USED FOR UNITY COMPONENTS CREATION
        private const string PREFAB_NAME = "ProgressBar";

        /// <summary>
        /// Create gives the object this name and Find searches for it; GameObject.Find only returns
        /// active objects.
        /// </summary>
        private const string CONTAINER_NAME = "QuestionCardProgressPanel";

        //CLASS CONTENT

        public static ProgressBar Create(Transform parent)
        {
            GameObject temp = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            temp.name = CONTAINER_NAME;
            temp.transform.SetParent(parent, false);

            // A component added at runtime starts with null m_bullet and m_bulletContainer. Assign
            // Bullet and BulletContainer before calling Initialize.
            ProgressBar progressBar = temp.AddComponent<ProgressBar>();

            return progressBar;
        }

        public static ProgressBar Find()
        {
            GameObject temp = GameObject.Find(CONTAINER_NAME);
            ProgressBar progressBar = null;

            if (temp != null)
            {
                progressBar = temp.GetComponent<ProgressBar>();
            }
            return progressBar;
        }

        //CUSTOM CLASS FUNCTIONS

        #region DEPRECATED

        private void SetCurrentQuestion(int questionNumber)
        {
        }

        #endregion

        /// <summary>
        /// Bullets before CurrentSkill get the fixed RGB 115,184,0 colour with both markers hidden.
        /// The bullet at CurrentSkill gets that colour with its Current marker shown. For example,
        /// CurrentSkill 2 colours bullets 0 and 1 and marks bullet 2. CurrentSkill must be below
        /// the child count, or GetChild throws.
        /// </summary>
        private void SetBullets()
        {
            Color temp = new Color32(115, 184, 0, 255);

            for (int i = 0; i < AssessmentPayloadData.Instance.CurrentSkill; i++)
            {
                Transform child = m_bulletContainer.GetChild(i);
                child.GetComponent<Image>().color = temp;
                child.FindChild("Done").gameObject.SetActive(false);
                child.FindChild("Current").gameObject.SetActive(false);
            }

            Transform currentBullet = m_bulletContainer.GetChild(AssessmentPayloadData.Instance.CurrentSkill);
            currentBullet.GetComponent<Image>().color = temp;
            currentBullet.FindChild("Current").GetComponent<Image>().color = temp;
            currentBullet.FindChild("Current").gameObject.SetActive(true);
        }

        private void InitializeBullets()
        {
            //Generate all bullets from
            for (int i = 0; i < AssessmentPayloadData.Instance.SkillsNumber; i++)
            {
                // Each clone starts with both markers hidden; SetBullets then marks passed and
                // current skills.
                GameObject bullet = Instantiate(m_bullet.gameObject) as GameObject;
                bullet.transform.SetParent(m_bulletContainer, false);
                bullet.transform.FindChild("Current").gameObject.SetActive(false);
                bullet.transform.FindChild("Done").gameObject.SetActive(false);
            }
            SetBullets();
        }



        public void Initialize()
        {
            InitializeBullets();
        }

        #endregion
    }
}
