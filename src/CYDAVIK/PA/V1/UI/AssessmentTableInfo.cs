/*
 * Lays out a grid of text cells, each paired with an underline text, so that every cell in a row
 * takes the tallest cell's height. InitializeAssessmentTable copies the strings in and re-measures
 * once. Start runs a coroutine that re-measures after one frame end and sets isInit after the
 * next. Update re-measures every frame, and each pass also sets the panel height from the first
 * child.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class AssessmentTableInfo : MonoBehaviour
    {
        #region Class fields

        private static readonly string PREFAB_NAME = "AssessmentTableInfo";

        #endregion
        #region Instance fields

        [SerializeField]
        private Text[] m_cellTextArray;

        [SerializeField]
        private Text[] m_cellUnderlineTextArray;
        
        [SerializeField]
        private float m_textTopOffset = 3;

        [SerializeField]
        private float m_extraHeightOfScrollPanel = 3;

        private bool m_isInit;

        #endregion

        #region Factory Methods

        public static AssessmentTableInfo Create(Transform parent)
        {
            GameObject obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            AssessmentTableInfo table = obj.GetComponent<AssessmentTableInfo>();
            obj.transform.SetParent(parent, false);
            return table;
        }

        #endregion

        #region Instance methods

        public void InitializeAssessmentTable(string[] tableText, string[] underlineTableText)
        {
            // Both cell arrays must match tableText's length; on a mismatch the method logs and
            // changes nothing. underlineTableText's own length is not compared, so it must be at
            // least as long as the cell arrays.
            if (tableText.Length != m_cellTextArray.Length)
            {
                Debug.LogError("Different count text elements between parameters and cells in the table");
                return;
            }

            if (tableText.Length != m_cellUnderlineTextArray.Length)
            {
                Debug.LogError("Different count text elements between parameters and cells in the table");
                return;
            }

            for (int i = 0; i < m_cellTextArray.Length; i++)
            {
                m_cellTextArray[i].text = tableText[i];
                m_cellUnderlineTextArray[i].text = underlineTableText[i];
            }

            InitTableScale();
        }

        /// <summary>
        /// isInit stays false until two frame ends have passed, letting callers wait until the
        /// measured layout has settled.
        /// </summary>
        private IEnumerator InitTable()
        {
            m_isInit = false;
            yield return new WaitForEndOfFrame();
            InitTableScale();
            yield return new WaitForEndOfFrame();
            m_isInit = true;
        }

        private void InitTableScale()
        {
            // Cells are read row-major at row * columnsCount + column, with rowsCount fixed at
            // half the cell count. This covers each cell exactly once when there are two child
            // columns: 8 cells and 2 children give 4 rows of 2.
            int columnsCount = transform.childCount;
            int rowsCount = m_cellTextArray.Length / 2;

            for (int row = 0; row < rowsCount; row++)
            {
                float maxHeight = 0;

                for (int column = 0; column < columnsCount; column++)
                {
                    if (m_cellTextArray[row * columnsCount + column].rectTransform.rect.height > maxHeight)
                    {
                        maxHeight = m_cellTextArray[row * columnsCount + column].rectTransform.rect.height;
                    }
                }

                for (int column = 0; column < columnsCount; column++)
                {
                    Text text = m_cellTextArray[row * columnsCount + column];
                    Text underline = m_cellUnderlineTextArray[row * columnsCount + column];

                    text.transform.parent.GetComponent<LayoutElement>().minHeight = maxHeight;
                    underline.transform.parent.GetComponent<LayoutElement>().minHeight = maxHeight;

                    // Each text is moved down by half its own height plus m_textTopOffset, so a
                    // 20-high text with an offset of 3 sits at y -13.
                    text.rectTransform.anchoredPosition = new Vector2(text.rectTransform.anchoredPosition.x,
                        -text.rectTransform.rect.height / 2 - m_textTopOffset);

                    underline.rectTransform.anchoredPosition = new Vector2(underline.rectTransform.anchoredPosition.x,
                        -underline.rectTransform.rect.height / 2 - m_textTopOffset);
                }
            }

            RectTransform rt = GetComponent<RectTransform>();
            RectTransform mask = transform.GetChild(0).GetComponent<RectTransform>();

            float haightOfMask = mask.sizeDelta.y;

            // Only the height changes: it becomes the first child's sizeDelta height plus the
            // extra margin, for example 200 + 3 = 203.
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, haightOfMask + m_extraHeightOfScrollPanel);
        }

        private void Start()
        {
            StartCoroutine(InitTable());
        }

        private void Update()
        {
            // Re-measuring every frame keeps row heights in step with text whose size changes
            // after layout rebuilds.
            InitTableScale();
        }

        #endregion

        public bool isInit { get { return m_isInit; } }
    }
}
