/*
 * A pair of next and previous buttons steps a text label through a list of strings. Create
 * instantiates the prefab with both buttons disabled, and Initialize wires the buttons, stores the
 * list and mode, and selects the current index, which enables them. Every selection passes through
 * SelectIndex, which resolves the index with the currentIndex setter, updates the buttons, shows
 * the text and raises OnItemSelected. In FINITE mode out-of-range indices are clamped to the ends
 * and the matching button is disabled; in INFINITE mode they wrap around.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class RotateList : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// The setter does not use modulo. With 3 items in INFINITE mode, 3 or 5 becomes 0 and -1
        /// becomes 2. In FINITE mode, 3 becomes 2 and -1 becomes 0.
        /// </summary>
        public int currentIndex
        {
            get
            {
                return m_currentIndex;
            }

            protected set
            {
                if (value >= m_content.Count)
                {
                    if (m_mode == RotateListMode.INFINITE)
                    {
                        m_currentIndex = 0;
                    }
                    else
                    {
                        m_currentIndex = m_content.Count - 1;
                    }
                }
                else if (value < 0)
                {
                    if (m_mode == RotateListMode.INFINITE)
                    {
                        m_currentIndex = m_content.Count - 1;
                    }
                    else
                    {
                        m_currentIndex = 0;
                    }
                }
                else
                {
                    m_currentIndex = value;
                }
            }
        }

        /// <summary>
        /// Returns an empty string instead of throwing when the list is empty or the index is out
        /// of range.
        /// </summary>
        public string selectedItem
        {
            get
            {
                if (m_content.Count == 0 || m_currentIndex < 0 || m_currentIndex >= m_content.Count)
                {
                    return string.Empty;
                }

                return m_content[m_currentIndex];
            }
        }

        public int Count
        {
            get
            {
                return m_content.Count;
            }
        }

        #endregion

        //--------------------
        // PRIVATE ATTRIBUTES
        //--------------------

        #region Attributes

        [SerializeField]
        private Button m_next;
        [SerializeField]
        private Button m_prev;
        [SerializeField]
        private Text m_current;

        private int m_currentIndex;
        [SerializeField]
        private RotateListMode m_mode;
        /// <summary>
        /// Initialize replaces this with the caller's list object, so Add and Clear then change
        /// that same list.
        /// </summary>
        private List<string> m_content = new List<string>();


        /// <summary>
        /// Raised with the resolved index after every selection that passes SelectIndex's guard,
        /// including reselecting the same index.
        /// </summary>
        public event RotateListItemSelectedDelegate OnItemSelected;
        public delegate void RotateListItemSelectedDelegate(int index);

        #endregion

        //----------------
        // PUBLIC METHODS
        //----------------

        #region API


        public enum RotateListMode
        {
            FINITE,
            INFINITE
        }

        public static RotateList Create(Transform parent, string path)
        {
            GameObject obj = Instantiate(ResultGraph.LoadFromResources(path)) as GameObject;
            RotateList result = obj.GetComponent<RotateList>();
            obj.transform.SetParent(parent, false);

            // Both buttons stay disabled until Initialize receives a non-empty list.
            result.m_next.interactable = result.m_prev.interactable = false;

            return result;
        }

        public void Initialize(List<string> listContent, RotateListMode mode)
        {
            // The listeners are added before the empty check, so an empty list still wires them,
            // but the buttons stay non-interactable.
            m_next.onClick.AddListener(() => SelectNext());
            m_prev.onClick.AddListener(() => SelectPrev());

            if ((listContent == null) || (listContent.Count == 0))
            {
                return;
            }

            m_next.interactable = m_prev.interactable = true;   //Init buttons properties

            m_content = listContent;
            m_mode = mode;

            //First Instance
            SelectIndex(m_currentIndex);
        }

        public void SelectIndex(int index)
        {
            // An index equal to Count passes the guard and the setter then wraps or clamps it; for
            // example, with 3 items in FINITE mode, 3 becomes 2. Larger indices return without any
            // change.
            if ((m_content == null) || (index > m_content.Count))
            {
                return;
            }

            currentIndex = index;
            // Must come after currentIndex is set, because SetState reads the resolved
            // m_currentIndex.
            SetState();
            m_current.text = m_content[m_currentIndex];

            if (OnItemSelected != null)
            {
                OnItemSelected(m_currentIndex);
            }
        }

        public void SelectNext()
        {
            // From the last item, currentIndex + 1 equals Count, which the setter wraps to 0 or
            // clamps to the end.
            SelectIndex(currentIndex + 1);
        }

        public void SelectPrev()
        {
            // From the first item, -1 becomes the last index in INFINITE mode and stays 0 in
            // FINITE mode.
            SelectIndex(currentIndex - 1);
        }

        /// <summary>
        /// Neither the label nor the buttons refresh here; UpdateCurrentIndexList applies the
        /// stored index again.
        /// </summary>
        public void Add(string item)
        {
            m_content.Add(item);
        }

        public void Clear()
        {
            m_content.Clear();
        }

        //setar disabled botoes next e previous
        public void OffRotateList()
        {
            m_next.interactable = false;
            m_prev.interactable = false;
        }

        /// <summary>
        /// Select current Item List from content
        /// </summary>
        public void UpdateCurrentIndexList()
        {
            // Does nothing on an empty list; otherwise it reselects the stored index, which also
            // raises OnItemSelected again.
            if (m_content.Count != 0)
            {
                SelectIndex(currentIndex);
            }
        }

        /// <summary>
        /// Set text RotateList if content is not empty
        /// </summary>
        public void SetTextRotateList(string text)
        {
            // Changes only the displayed text, which may then differ from selectedItem.
            if (m_content.Count > 0)
            {
                m_current.text = text;
            }
        }

        /// <summary>
        /// Enables both buttons, then FINITE mode disables prev at index 0 and next at the last
        /// index. A single-item FINITE list disables both, while INFINITE mode keeps both enabled.
        /// </summary>
        private void SetState()
        {
            m_next.interactable = true;
            m_prev.interactable = true;

            if ((m_mode == RotateListMode.FINITE) && (m_currentIndex == 0))
            {
                m_prev.interactable = false;
            }

            if ((m_mode == RotateListMode.FINITE) && (m_currentIndex == m_content.Count - 1))
            {
                m_next.interactable = false;
            }
        }

        #endregion
    }
}
