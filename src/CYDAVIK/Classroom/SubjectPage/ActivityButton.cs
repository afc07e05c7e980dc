/*
 * A tappable tile for one activity on the subject page. Create builds it from a Resources prefab,
 * and Initialize fills it from an ActivityGroupInfo. It shows a cleaned label, a 0–3 star count
 * beside the raw play count, and a preview image. The image is fetched over HTTP only while
 * SetVisible reports the tile visible, and hiding the tile cancels a fetch in progress. A short
 * tap raises activityPressed, while holding past MAX_TAP_DURATION raises activitySoundPlayed with
 * the sound URL instead. ClearActivity returns the tile to a blank state and destroys the
 * downloaded sprite and texture it owns.
 */
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.WebServices;
using Core.Localization.LinguaFranca.Runtime;
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.Classroom.SubjectPage
{
	// Displays activity open by tapping the subject
	public class ActivityButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        private const string VISIBILITY_BOX = "CullingArea";            // check whether the box in center to get the play count number
		/// <summary>
		/// Seconds a press must last to count as a hold: after this the rollover sound plays and
		/// the click that follows is ignored.
		/// </summary>
		private const float MAX_TAP_DURATION = 0.5f;

		// prefab instantiated by Create.
        private const string PREFAB_NAME = "SubjectPageActivityButton";

        public delegate void ActivityPressedDelegate(ActivityGroupInfo subjectPageActivityInfo);
		public delegate void ActivitySoundPlayDelegate(string url);
        public event ActivityPressedDelegate activityPressed;
		public event ActivitySoundPlayDelegate activitySoundPlayed;

        public delegate void IconLoadedDelegate(Texture2D icon);

		/// <summary>
		/// Activity kinds matched by name against ActivityGroupInfo.m_type in Initialize; the
		/// declared order is the match order, and OTHERS is the result when nothing matches.
		/// </summary>
		public enum ActivityIconType
		{
			BOOK = 0,
			SONG,
			CHANTS,
			OTHERS,
		};

		//图标 裁剪初始化信息
		[Serializable]
		public class ActivityIconTransformInfo
		{
			/// <summary>
			/// With the default OTHERS, an entry whose type was never set serves the fallback kind.
			/// </summary>
			public ActivityIconType Type = ActivityIconType.OTHERS;
			public Vector3 Position;
			public Vector2 Size;
		}

        private ActivityGroupInfo m_data;
		private int m_activityID;

        //图标根节点手机
        [SerializeField]
        private GameObject m_group;

        //代表一个Activity 图标    
        private Button m_button;
        [SerializeField]
        private Image m_starImage;

        // 人气 数值
        [SerializeField]
        private Text m_starLabel;
        
        //Activity 图标缩略图
        [SerializeField]
        private Image m_activityPreview;

		[TranslationKeyIsValueInInspector]
		[SerializeField]
		private Text m_activityLabel;

        //Activity Icon 的Star Count
        private int m_plays;

        //图标是否下载完毕
        private bool m_iconLoaded;
        /// <summary>
        /// Set when a request starts and cleared on completion or abort, so SetVisible never issues
        /// a second request while one is pending.
        /// </summary>
        private bool m_downloadingIcon;
        private bool m_hasPlaysCount; 

        private Sound playableSound; 

        private HTTPRequest m_iconRequest; 
        private bool m_initialized; 
		
		private ActivityButtonStarIconController m_starIcon; 
        
        [SerializeField]
        private List<Sprite> m_starSprites = new List<Sprite>(); 
		
		/// <summary>
		/// Consumed by the first SetVisible call that passes ignoreFirst and never reset, so at
		/// most one call per instance is skipped.
		/// </summary>
		private bool m_firstTimeSetVisible = true;	
		/// <summary>
		/// Enum names shared by all instances, built once in Awake and cleared in OnLevelWasLoaded
		/// so that the next Awake rebuilds them.
		/// </summary>
		private static string[] s_activityTypes;    //Activity 种类

		/// <summary>
		/// Becomes true in Start; AdjustImageTransform waits on it.
		/// </summary>
		private bool m_mayAdjustImage = false;

		/// <summary>
		/// Set on pointer down and cleared only when the hold delay elapses; OnPress uses it to
		/// tell a tap from a hold.
		/// </summary>
		private Coroutine m_rolloverCoroutine = null;
		private AudioPlayerController m_audioPlayer = null;
		
		public ActivityGroupInfo data
        {
            get { return m_data; }
        }

        /// <summary>
        /// Captured from the RectTransform in Awake; later layout changes do not update these.
        /// </summary>
        public float Height { get; private set; }
        public Rect Rect { get; private set; }
        public string iconRootUrl { get; set; }

		private void Awake()
        {
			if (s_activityTypes == null) 
			{
				var activityTypes = Enum.GetValues(typeof(ActivityIconType)) as ActivityIconType[];
				if (activityTypes.Length > 0)
				{
					s_activityTypes = new string[activityTypes.Length];
					for (int i = 0; i < activityTypes.Length; i++ )
					{
						s_activityTypes[i] = activityTypes[i].ToString();
					}
				}				
			}

            // m_button is not serialized, so it is null here and a Button is added to this object.
            if (m_button == null)
            {
                m_button = gameObject.AddComponent<Button>();
            }
            m_button.onClick.AddListener(OnPress);

            if (m_activityPreview != null)
            {
				// Clearing the sprite keeps ReleasePreviewSprite from destroying a sprite that
				// came with the prefab; Color.clear hides the empty image until an icon arrives.
				m_activityPreview.sprite = null;
                m_activityPreview.color = Color.clear;
            }
            m_starLabel.text = string.Empty;     

            Rect = ((RectTransform)transform).rect;
            Height = Rect.height;
            
            m_starIcon = GetComponentInChildren<ActivityButtonStarIconController>();
        }

        private void Start()
        {
            m_mayAdjustImage = true;
        }

		private void OnLevelWasLoaded(int level)
		{
			s_activityTypes = null;
		}

		private void OnDestroy()
		{
			if (m_button != null)
            {
                m_button.onClick.RemoveListener(OnPress); 
            }
			ReleasePreviewSprite();
		}

		/// <summary>
		/// Destroys both the sprite and its texture, which OnIconDownloadComplete creates at
		/// runtime; the Image reference is cleared first so it never points at a destroyed sprite.
		/// </summary>
		private void ReleasePreviewSprite()
		{
			if (m_activityPreview != null && m_activityPreview.sprite != null)
			{
				Sprite sprite = m_activityPreview.sprite;
				m_activityPreview.sprite = null;
				Destroy(sprite.texture);
				Destroy(sprite);
			}
		}

		public void SetLabelSize(int size)
		{
			m_activityLabel.fontSize = size;
		}

		/// <summary>
		/// Loads the prefab from Resources and instantiates it under parent with worldPositionStays
		/// false, so it keeps its prefab layout, then returns its ActivityButton; each failure logs
		/// an error and returns null.
		/// </summary>
		public static ActivityButton Create(Transform parent)
		{
			// will instantiate a prefab. so no need to keep reference.
            var originalPrefab = Resources.Load<GameObject>(PREFAB_NAME);
            if (originalPrefab == null)
            {
				Debug.LogError("Original prefab load failed!");
                return null;
            }

            var go = Instantiate(originalPrefab) as GameObject;
            if (go == null)
            {
				Debug.LogError("Instantiate GroupActivityIcon prefab failed!");
                return null;
            }

			go.transform.SetParent(parent, false);

            ActivityButton activityButton = null;
            activityButton = go.GetComponent<ActivityButton>();
            if (activityButton == null)
            {
				Debug.LogError("GroupActivityIcon prefab is corrupted");
                return null;
            }

			return activityButton;
           
		}

		/// <summary>
		/// Runs the plain Initialize, then picks the transform entry for this activity's kind,
		/// which is the first enum name found in m_type (case-sensitive). E.g. "SONG_BOOK" is
		/// checked for BOOK first and becomes BOOK; with no match the kind stays OTHERS. This
		/// relies on s_activityTypes having been built in Awake.
		/// </summary>
		public void Initialize(ActivityGroupInfo sourceData, ActivityIconTransformInfo[] infos)
		{
			Initialize(sourceData);
			if(sourceData != null && infos != null && !string.IsNullOrEmpty(sourceData.m_type))
			{
				var activityType = ActivityIconType.OTHERS;

				for(int i = 0; i < s_activityTypes.Length; i++)
				{
					if (sourceData.m_type.Contains(s_activityTypes[i]))
					{
						activityType = (ActivityIconType)Enum.Parse(typeof(ActivityIconType), s_activityTypes[i]);
						break;
					}
				}

				// Null entries are skipped and the first entry of the matching kind wins; with
				// none, no adjustment coroutine starts.
				var transformInfo = infos.FirstOrDefault(info => info != null && info.Type == activityType);
				if (transformInfo != null)
				{
					StartCoroutine(AdjustImageTransform(transformInfo));
				}
				
			}
		}

		/// <summary>
		/// Waits until Start has set m_mayAdjustImage before reading the preview RectTransform.
		/// </summary>
		private IEnumerator AdjustImageTransform(ActivityIconTransformInfo info)
		{
			// wait for status to be configured. Since we can override status with sorting.

			while(!m_mayAdjustImage)
			{
				yield return null;
			}

			RectTransform imageRect = (RectTransform)m_activityPreview.transform;

		}

        public void Initialize(ActivityGroupInfo sourceData)
        {
            m_data = sourceData;

            if (m_data != null)
            {
                // A play count of -1 or less means it is not yet known: the button subscribes to
                // receivedPlayCount and shows stars when the count arrives. Zero counts as known
                // and is shown at once.
                if (m_data.m_playCount > -1)
                {
                    SetStarCount(m_data.m_playCount);
                }
                else
                {
                    m_data.receivedPlayCount += OnPlayCountReceived;
                }

                if (m_activityLabel != null)
                {
                    m_activityLabel.text = PrepareTextLabel(m_data.m_iconLabel);
                }

				m_activityID = m_data.m_id;
            }

            // SetVisible starts no icon download until this is set.
            m_initialized = true;
        }

		// hide {...} (...) [...]
		private string PrepareTextLabel(string text)
		{
			// The first pass removes each {...}, (...) and [...] group using the shortest match;
			// e.g. "Cat (A) [B] Song" becomes "Cat   Song".
			var exp = @"(\{.*?\}|\(.*?\)|\[.*?\])";
			var retstring = text;
			retstring = Regex.Replace(retstring, exp, string.Empty);

			// Collapses any run of two or more spaces to one, so the example becomes "Cat Song";
			// the ends are not trimmed.
			exp = @"(\ )+\1";
			retstring = Regex.Replace(retstring, exp, " ");

			return retstring;
		}

        /// <summary>
        /// Stores the late play count back into the shared data, so a later SetVisible shows it
        /// too.
        /// </summary>
        private void OnPlayCountReceived(int count)
        {
            m_data.m_playCount = count;
            SetStarCount(m_data.m_playCount);
        }

        public void SetStarCount(int count)
        {
			// Stars are clamped to 0..3 while the label shows the raw count, left empty for zero
			// or less; e.g. 7 gives 3 stars and "7", and -1 gives no stars and an empty label.
			m_starIcon.StarsCount = Mathf.Clamp(count, 0, 3);
			m_starLabel.text = count > 0 ? count.ToString() : string.Empty;             
        }

		public void SetVisible(bool visible = true, bool ignoreFirst = false)
		{
			// 头一次不进行处理， 因为Status还没有被review， 大量的Button失活带来的性能问题	
			if (ignoreFirst && m_firstTimeSetVisible)
			{
				m_firstTimeSetVisible = false;
				return;
			}
            
			if (m_group != null && visible != m_group.activeSelf)
			{
				m_group.SetActive(visible);
			}

			// Refreshes stars from the data on every show, so m_data must be set here.
			if(visible)
			{
				SetStarCount(m_data.m_playCount);
			}
            
			// Icons load lazily: a visible, initialized button with no icon and no pending request
			// starts one, and hiding it before the icon arrives aborts that request. After an
			// abort or a failed download, the next show starts a new request.
			if (visible && !m_iconLoaded && !m_downloadingIcon && m_initialized)
			{
				m_downloadingIcon = true;
				DownloadIconViaHTTP();
			}
			else if (!visible && !m_iconLoaded && m_downloadingIcon && m_initialized)
			{
				AbortDownloadingIcon();
			}
		}

      
		private void DownloadIconViaHTTP()
        {
			if (m_data != null)
			{
				string url = iconRootUrl;
				// The URL is iconRootUrl, a slash, then m_iconUrl; e.g. root "r" and "a.png" give
				// "r/a.png".
				url += "/" + data.m_iconUrl;
                // Goes through the shared Client when one exists; otherwise it sends a BestHTTP
                // request directly.
                if (Client.instance != null)
                {
                    m_iconRequest = Client.instance.SendHTTPRequest(url, OnIconDownloadComplete);
                }
                else
                {
                    // standalone. 

                    m_iconRequest = new HTTPRequest(new Uri(url), OnIconDownloadComplete);
                    m_iconRequest.Send();
                }
				
			}
			
        }

		private void AbortDownloadingIcon()
		{
			if(m_iconRequest != null)
			{
				// Only requests still initial, processing or queued are aborted; the flag is
				// cleared either way, so a later SetVisible can restart the download.
				if(m_iconRequest.State == HTTPRequestStates.Initial || 
					m_iconRequest.State == HTTPRequestStates.Processing ||
					m_iconRequest.State == HTTPRequestStates.Queued)
				{
					m_iconRequest.Abort();
				}	
			}
			m_downloadingIcon = false;
		}

        private void OnIconDownloadComplete(HTTPRequest originalRequest, HTTPResponse response)
        {
			// destroyed
			if (this == null)
			{
				return;
			}
			
            m_downloadingIcon = false;

			// Any other state or a failed response leaves m_iconLoaded false, so the next show
			// retries.
			if (originalRequest.State == HTTPRequestStates.Finished && response.IsSuccess)
			{
				Texture2D texture = response.DataAsTexture2D;
				Texture2D decoded = texture;
                // tmp fix
                texture = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
                texture.LoadImage(response.Data);
				Destroy(decoded);
				if (texture != null && m_activityPreview != null)
				{
                    ReleasePreviewSprite();
					int w = texture.width;
					int h = texture.height;
					// The sprite covers the whole texture, with its pivot at the center and one
					// pixel per unit; setting the color to white makes the image visible again.
					m_activityPreview.sprite = Sprite.Create(texture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 1.0f);

					m_activityPreview.color = Color.white;
					m_iconLoaded = true;
				}
			}
           
        }

        /// <summary>
        /// Resets stars, handlers, the play-count subscription, the download and the sprite for
        /// reuse. m_data must be set, and it is nulled only at the end because the unsubscription
        /// reads it.
        /// </summary>
        public void ClearActivity()
        {
			SetStarCount(0);
            m_starIcon.Clear();

            activityPressed = null;
			activitySoundPlayed = null;

            m_data.receivedPlayCount -= OnPlayCountReceived;

            m_iconLoaded = false;
            AbortDownloadingIcon();

			if(m_activityPreview != null)
			{
				ReleasePreviewSprite();
				m_activityPreview.color = Color.clear;
			}

            if (m_activityLabel != null)
            {
				m_activityLabel.text = null;
            }

            m_data = null;
        }

        /// <summary>
        /// After a completed hold, PlayRollOverAudio has nulled the field, so the click is ignored.
        /// A quick tap stops the coroutine but leaves the field set, so the press goes through.
        /// </summary>
        private void OnPress()
        {
			if(m_rolloverCoroutine == null)
			{
				return;
			}

			if(activityPressed != null)
			{ 
				activityPressed(m_data);
			}
		}

		private IEnumerator PlayRollOverAudio()
		{		
			yield return new WaitForSeconds(MAX_TAP_DURATION);
			if (activitySoundPlayed != null)
			{
				activitySoundPlayed(m_data.m_soundUrl);
			}
			m_rolloverCoroutine = null;
		}

		private void StopRollOverAudioRoutine()
		{
			if(m_rolloverCoroutine != null)
			{
				StopCoroutine(m_rolloverCoroutine);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_rolloverCoroutine = StartCoroutine(PlayRollOverAudio());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}

		/// <summary>
		/// Dragging off the button cancels the pending hold sound as well.
		/// </summary>
		public void OnPointerExit(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}
    }
}
