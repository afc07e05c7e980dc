/*
 * Shows a one-shot hand-cursor hint. Awake stores the component in a static instance and hides the
 * object. Play reactivates it, waits one second, shows the cursor and plays its animation, then
 * checks every frame and hides the object once the animation stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
	public class StudentHomepageTutorial : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_cursor;

		[SerializeField]
		private Animation m_cursorAnimation;

		public static StudentHomepageTutorial instance { get; set; }

		private void Awake ()
		{
			instance = this;

			m_cursor.SetActive(false);
			gameObject.SetActive(false);
		}

		public void Play()
		{
			// The object is activated first because Unity cannot start coroutines on an inactive
			// GameObject.
			gameObject.SetActive(true);
			m_cursor.SetActive(false);
			StartCoroutine("CoHandAnimationDelay");
		}

		private IEnumerator CoHandAnimationDelay ()
		{
			yield return new WaitForSeconds(1);

			m_cursor.SetActive(true);
			m_cursorAnimation.Play();

			StartCoroutine("CoShutdownTimer");
		}

		private IEnumerator CoShutdownTimer ()
		{
			while (true)
			{
				if (!m_cursorAnimation.isPlaying)
				{
					gameObject.SetActive(false);
					break;
				}

				yield return null;
			}
		}
	}
}
