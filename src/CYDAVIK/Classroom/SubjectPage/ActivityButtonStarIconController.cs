/*
 * Drives the star display through the Animator's integer parameter "ID", which holds the star
 * count. The count is kept in a field so that OnEnable can apply it again after the object was
 * inactive. Clear resets it to zero.
 */
using UnityEngine;
using System;
using System.Collections;

namespace CYDAVIK.Classroom.SubjectPage
{
    [RequireComponent(typeof(Animator))]

    public class ActivityButtonStarIconController : MonoBehaviour
    {
		private Animator m_animator; 
		private bool awakeCalled;
		private bool animatorGot;
        private int m_starsCount;

		/// <summary>
		/// Fetches the Animator lazily, so calls that arrive before Awake still find it.
		/// </summary>
		private Animator Animator
		{
			get
			{
				if (m_animator == null)
				{
					m_animator = GetComponent<Animator>();
				}		
				return m_animator;
			}
		}

        private void Awake()  
		{
			awakeCalled = true;
			var animators = GetComponents<Animator>();
			m_animator = animators[0];	
			if (m_animator != null)
			{
				animatorGot = true;
			}
		}

		private void OnEnable()
		{
			Animator.SetInteger("ID", m_starsCount);
		}

		public void Clear()
		{
			m_starsCount = 0;
			Animator.SetInteger("ID", m_starsCount);
		}

		public int StarsCount
		{
			get { return m_starsCount; }
			set
			{
				try
				{
				m_starsCount = value;
				// While inactive, only the value is stored. The animator receives it when the
				// object is enabled.
				if (isActiveAndEnabled)
				{
					Animator.SetInteger("ID", m_starsCount);
				}
				}
				catch(Exception)
				{
				}				
			}
		}

        private IEnumerator UpdateCount()
        {
            yield return new WaitForSeconds(0.1f);
        }
    }
}
