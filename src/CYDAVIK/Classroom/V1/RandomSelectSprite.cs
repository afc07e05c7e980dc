/*
 * Assigns a random sprite from a list to an image each time the component is enabled. A missing
 * image or an empty list leaves the image unchanged.
 */
using UnityEngine;
using UnityEngine.UI;


namespace CYDAVIK.Classroom.V1 {
    public class RandomSelectSprite : MonoBehaviour {
        #region MEMBER VARIABLES
        [SerializeField] private Sprite[] m_selectableSprites;
        [SerializeField] private Image m_targetImage;
        #endregion

        #region MONOBEHAVIOUR METHODS
        private void OnEnable() {
            if(m_targetImage != null && m_selectableSprites != null && m_selectableSprites.Length > 0) {
                m_targetImage.sprite = m_selectableSprites[Random.Range(0, m_selectableSprites.Length)];
            }
        }
        #endregion
    }
}
