/*
 * Exposes one UI Text label's content as a read/write string, passing gets and sets straight to
 * m_label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class AssignLessonConfirmLessonName : MonoBehaviour
    {
        #region Instance fields

        [SerializeField] private Text m_label;

        #endregion Instance Fields

        #region Instance properties

        public string text
        {
            get { return m_label.text; }
            set { m_label.text = value; }
        }

        #endregion
    }
}
