/*
 * Shows one activity row. Create instantiates the tablet prefab under a parent. Initialize fills
 * in the activity name, either the completion date or "Not started", the done checkmark, and the
 * icon address. Each OnEnable then starts a download of that icon into the raw image. Because
 * loading is tied to enabling, rows that a scrolling list keeps inactive fetch their icon only
 * when they are shown, and a successful load is never repeated.
 */
using CYDAVIK.Core.V1.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1;

namespace CYDAVIK.PA.V1.UI
{
	public class ActivityLesson : MonoBehaviour
	{
		public const string PREFAB_NAME_TABLET = "Tablet/ActivityLessonTablet";

		[SerializeField] private Text m_dateActivity;
		public Text dateActivity
		{
			get { return m_dateActivity; }
		}

		[SerializeField] private TextMeshProUGUI m_labelActivity;
		public TextMeshProUGUI labelActivity
		{
			get { return m_labelActivity; }
		}

		[SerializeField] private Image m_imageDoneActivity;
		public Image imageDoneActivity
		{
			get { return m_imageDoneActivity; }
		}

		[SerializeField]
		private Sprite m_spriteCheckmark;
		[SerializeField]
		private RawImage m_activityImage;
		private bool isImageLoaded = false;
		private string imagePath = string.Empty;

		public static ActivityLesson Create(Transform parent)
		{
			string prefabName = PREFAB_NAME_TABLET;
			GameObject go = (GameObject)Instantiate(Resources.Load(prefabName));
			ActivityLesson component = go.GetComponent<ActivityLesson>();
			go.GetComponent<RectTransform>().SetParent(parent, false);
			return component;
		}

		public void Initialize(AssignActivityInfo assignActivity)
		{
			m_labelActivity.text = assignActivity.m_activityName;
			if (assignActivity.m_isCompleted)
			{
				m_dateActivity.text = "Completed " + assignActivity.completedDate.ToString("MM/dd/yyyy");
				m_imageDoneActivity.gameObject.SetActive(true);
			}
			else
			{
				m_dateActivity.text = "Not started";
				m_imageDoneActivity.gameObject.SetActive(false);
			}
			// The icon address is the gate's "userart_root_url" resource with every "/userart"
			// removed, then a slash, then the activity's icon path. A root ending in /userart
			// therefore points one level higher.
			imagePath = CYDAVIK.Core.V1.Gate.Gate.Find().GetResource("api_domains", "userart_root_url").Replace("/userart", string.Empty) + "/" + assignActivity.m_iconPath;
			name = assignActivity.m_activityName;
		}

		private IEnumerator LoadImage(string imagePath)
		{
			// Once a texture has been applied, later enables exit here. After an error or a null
			// texture the flag stays false, so the next enable tries the download again.
			if (isImageLoaded)
				yield break;
			WWW imageLoader = new WWW(imagePath);
			yield return imageLoader;
			if (!string.IsNullOrEmpty(imageLoader.error))
			{
				Debug.LogError(imageLoader.error);
				yield break;
			}
			if (imageLoader.texture != null)
			{
				m_activityImage.texture = imageLoader.texture;
				isImageLoaded = true;
			}
			else
			{
				Debug.LogError("can't load texture from " + imagePath);
			}
		}
		void OnEnable()
		{
			StartCoroutine(LoadImage(imagePath));
		}
	}
}
