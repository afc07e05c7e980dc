/*
 * A full-screen colour overlay that fades in, stays, fades out and destroys itself. Create builds
 * the object in code, stretches an Image over its parent and copies the parameters; Initialize
 * starts the sequence. Each phase ends in a DOTween or coroutine callback: fade-in done starts the
 * stay timer and calls the optional in callback, and fade-out done calls the optional out callback
 * and then destroys the object. With fade-in 0.2, stay 1 and fade-out 0.3, the overlay is gone
 * about 1.5 s after Initialize.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class FadeTransition : MonoBehaviour
	{
		[SerializeField]
		protected Color m_myInColor;
		[SerializeField]
		protected Color m_myOutColor;
		[SerializeField]
		protected float m_myFadeInDuration;
		[SerializeField]
		protected float m_myFadeOutDuration;
		[SerializeField]
		protected float m_myStayDuration;
		[SerializeField]
		protected Action m_myFadeInDoneCallback;
		[SerializeField]
		protected Action m_myFadeOutDoneCallback;

		public class Parameters
		{
			public Color m_inColor;
			public Color m_outColor;
			public float m_fadeInDuration;
			public float m_fadeOutDuration;
			public float m_stayDuration;
			public Action m_fadeInDoneCallback;
			public Action m_fadeOutDoneCallback;
		}

		/// <summary>
		/// parameters must be a Parameters instance. When it is null, every duration stays 0 and
		/// the image gets the default Color (all channels 0).
		/// </summary>
		public static FadeTransition Create(Transform parent, object parameters = null)
		{
			GameObject go = new GameObject("FadeTransition");
			go.AddComponent<RectTransform>();
			go.AddComponent<CanvasGroup>();
			Image innerImage = go.AddComponent<Image>();
			innerImage.rectTransform.anchorMin = new Vector2(0f, 0f);
			innerImage.rectTransform.anchorMax = new Vector2(1f, 1f);
			FadeTransition transition = go.AddComponent<FadeTransition>();

			go.transform.SetParent(parent, false);
			// As the last sibling, the overlay draws over everything else under the parent.
			go.transform.SetAsLastSibling();

			if (parameters != null)
			{
				Parameters parametersValue = parameters as Parameters;
				transition.m_myInColor = parametersValue.m_inColor;
				transition.m_myOutColor = parametersValue.m_outColor;
				transition.m_myFadeInDuration = parametersValue.m_fadeInDuration;
				transition.m_myFadeOutDuration = parametersValue.m_fadeOutDuration;
				transition.m_myStayDuration = parametersValue.m_stayDuration;

				if (parametersValue.m_fadeInDoneCallback != null)
				{
					transition.m_myFadeInDoneCallback = parametersValue.m_fadeInDoneCallback;
				}

				if (parametersValue.m_fadeOutDoneCallback != null)
				{
					transition.m_myFadeOutDoneCallback = parametersValue.m_fadeOutDoneCallback;
				}
			}

			// Only the in colour is applied to the image.
			innerImage.color = transition.m_myInColor;

			return transition;
		}
		
		/// <summary>
		/// Runs during AddComponent in Create, so the overlay is already invisible and blocking
		/// clicks before the parameters are applied.
		/// </summary>
		private void Awake()
		{
			GetComponent<CanvasGroup>().blocksRaycasts = true;
			GetComponent<CanvasGroup>().interactable = false;
			GetComponent<CanvasGroup>().alpha = 0f;
		}

		public void Initialize()
		{
			AnimateIn();
		}

		void DestroyPanel()
		{
			Destroy(gameObject);
		}

		IEnumerator WaitToFadeOut()
		{
			yield return new WaitForSeconds(m_myStayDuration);
			AnimateOut();
		}

		/// <summary>
		/// The stay timer starts before the caller's fade-in callback runs.
		/// </summary>
		void AnimationInDone()
		{
			StartCoroutine("WaitToFadeOut");

			if (m_myFadeInDoneCallback != null)
			{
				m_myFadeInDoneCallback();
			}
		}

		/// <summary>
		/// The out callback runs before the object is destroyed.
		/// </summary>
		void AnimationOutDone()
		{
			if (m_myFadeOutDoneCallback != null)
			{
				m_myFadeOutDoneCallback();
			}
			DestroyPanel();
		}

		public virtual void AnimateIn()
		{
			GetComponent<CanvasGroup>().DOFade(1f, m_myFadeInDuration).OnComplete(AnimationInDone);
		}

		public virtual void AnimateOut()
		{
			GetComponent<CanvasGroup>().DOFade(0f, m_myFadeOutDuration).OnComplete(AnimationOutDone);
		}
	}
}
