using UnityEngine;

namespace CYDAVIK.SubjectPage
{
	/// <summary>
	/// Alter the size of the Activities Area to occupy the space taken 
	/// by the Subcategories Area when that is hidden.
	/// </summary>
	public class ActivitiesAreaFitter : MonoBehaviour
	{
		[SerializeField] private RectTransform m_SubcategoryContainer;
        [SerializeField] private RectTransform m_ActivitiesContainer;

		private float m_originalHeight;

		private void Awake()
		{
			// Captured once in Awake, before any resize, as the baseline height.
			m_originalHeight = m_ActivitiesContainer.rect.height;
		}

		private void Update()
		{
			// Recomputed from the baseline every frame so heights never accumulate. For example,
			// 400 plus a hidden area of 120 gives 520.
			float height = m_originalHeight;

			if (!m_SubcategoryContainer.gameObject.activeSelf)
            {
                height += m_SubcategoryContainer.rect.height;
            }

            m_ActivitiesContainer.sizeDelta = new Vector2(1, height);
		}
	}
}
