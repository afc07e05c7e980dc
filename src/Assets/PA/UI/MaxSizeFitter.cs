using UnityEngine;
using UnityEngine.UI;

namespace Assets.PA.UI
{
    /// <summary>
    /// Extends ContentSizeFitter by clamping the fitted size after the base layout pass, so the box
    /// grows with content only up to m_MaxWidth and m_maxHeight.
    /// </summary>
    public class MaxSizeFitter : ContentSizeFitter
    {

        //////////////////////////////////////////////////////////////
        //  private section

        [SerializeField]
        private float m_MaxWidth;

        [SerializeField]
        private float m_maxHeight;

        [SerializeField]
        private bool m_isMaxSizeUse;

        // True while the layout pass of this fitter sets and clamps the size.
        private bool m_isFitting;

        //////////////////////////////////////////////////////////////
        //  public section

        /// <summary>
        /// Get/Set MaxWidth of this object
        /// </summary>
        public float maxWidth
        {
            get
            {
                return m_MaxWidth;
            }
            set
            {
                m_MaxWidth = value;
                // Re-runs the clamp at once so the new limit takes effect without waiting for a
                // layout change.
                OnRectTransformDimensionsChange();
            }
        }

        /// <summary>
        /// Get/Set MaxHeight of this object
        /// </summary>
        public float maxHeight
        {

            get
            {
                return m_maxHeight;
            }
            set
            {
                m_maxHeight = value;
                // Re-runs the clamp at once so the new limit takes effect without waiting for a
                // layout change.
                OnRectTransformDimensionsChange();
            }

        }

        /// <summary>
        /// Get/Set the control of the usage of the max height of width or height
        /// </summary>
        public bool isMaxSizeUse
        {

            get
            {
                return m_isMaxSizeUse;
            }
            set
            {
                m_isMaxSizeUse = value;
                // Re-runs the clamp so switching the limit on or off takes effect immediately.
                OnRectTransformDimensionsChange();
            }

        }

        //////////////////////////////////////////////////////////////
        //  override section

        public override void SetLayoutHorizontal()
        {
            m_isFitting = true;
            try
            {
                base.SetLayoutHorizontal();
                ClampToMaxSize();
            }
            finally
            {
                m_isFitting = false;
            }
        }

        public override void SetLayoutVertical()
        {
            m_isFitting = true;
            try
            {
                base.SetLayoutVertical();
                ClampToMaxSize();
            }
            finally
            {
                m_isFitting = false;
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            if (m_isFitting)
            {
                return;
            }
            // The base fitter must set its size first; clamping before it would be overwritten by
            // the fitted size.
            base.OnRectTransformDimensionsChange();
            ClampToMaxSize();
        }

        private void ClampToMaxSize()
        {
            //now set the new size (what ever it could be)
            RectTransform rt = (RectTransform)transform;
            Vector2 size = rt.sizeDelta;

            //change the x value if it already exceeded the max value
            if (isMaxSizeUse == true && m_MaxWidth != 0)
            {
                // A limit of zero means no limit on that axis; for example with m_MaxWidth 300 a
                // fitted width of 420 becomes 300, while 250 stays as it is.
                if (rt.sizeDelta.x > m_MaxWidth)
                {
                    size.x = m_MaxWidth;
                }
            }

            //change the y value if it already exceed the max value
            if (isMaxSizeUse == true && m_maxHeight != 0)
            {
                // Same rule for height: zero disables the clamp, and only sizes above the limit
                // are reduced.
                if (rt.sizeDelta.y > m_maxHeight)
                {
                    size.y = m_maxHeight;
                }
            }

            //apply the changes in the end
            rt.sizeDelta = size;
        }
    }
}
