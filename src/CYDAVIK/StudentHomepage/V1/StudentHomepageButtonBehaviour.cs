/*
 * Carries the data and actions behind one homepage button. Its read-only virtual properties pass
 * through to a StudentHomepageItemPropetries asset, and StudentHomepageButtonView.Init subscribes
 * OnClickHandler and TapAndHoldHandler to the view's pointer callbacks. A click records analytics
 * and then routes by link type: it either sends a LoadSceneSC command to the Synapse transmitter
 * or, for activity groups, makes an API request whose JSON reply fills a CategoryPopUp. A
 * tap-and-hold resolves the audio ID to a CDN URL and queues it on the AudioPlayerController,
 * which calls back to play it. Subclasses can download background art, and each request's target
 * Image is tracked by URI until the response arrives.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.Audio;

/// <summary>
/// StudentHomepageButtonBehaviour
/// Shows the CENTER composite of the carousel behaviors.
/// You can call ChangeSprites through this path
/// </summary>
namespace CYDAVIK.StudentHomepage.V1
{
	public class StudentHomepageButtonBehaviour : MonoBehaviour, IAnalyticsItem
	{
		#region Variables

		protected const string LOCALIZATION_CONTEXT = "student_homepage";

		private const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";

		[SerializeField]
		protected StudentHomepageItemPropetries m_propetries;

		[SerializeField]
		protected Image m_backgroundImage;

		[SerializeField]
		protected Image m_characterImage;

		protected CategoryPopUp m_activityGroupPopup;
		/// <summary>
		/// Maps each in-flight image request URI to the Image that should receive the picture.
		/// DownloadBackgroundImage fills it, and OnImageDownloadComplete removes the entry when the
		/// response succeeds.
		/// </summary>
		protected Dictionary<Uri, Image> m_pendingImages = new Dictionary<Uri, Image>();
		#endregion

		#region Properties

		public virtual List<Sprite> backgroundSprites { get { return m_propetries.m_backgroundSprites; } }

		public virtual List<Sprite> characterSprites { get { return m_propetries.m_characterSprites; } }

		public virtual List<Sprite> additionalBackgrounds { get { return m_propetries.m_additionalBackdrounds; } }

		public virtual List<CharacterSpriteWithOffset> additionalCharacters { get { return m_propetries.m_additionalCharacters; } }

		public virtual bool isTapAnimated { get { return m_propetries.m_animateTap; } }

		public virtual int carouselDotNumber { get { return m_propetries.m_carouselDotNumber; } }

		/// <summary>
		/// True only with two or more dots: 1 gives false, 3 gives true.
		/// </summary>
		public virtual bool enabledArrows { get { return m_propetries.m_carouselDotNumber > 1; } }

		public virtual string ticketText { get { return m_propetries.m_ticketText; } }

		public virtual string audioID { get { return m_propetries.m_audioID; } }

		public virtual string analyticsId { get { return m_propetries.m_analyticsId; } }

		public virtual string navigationId { get { return m_propetries.m_navigationId; } }

		public virtual string groupActivityName { get { return m_propetries.m_groupActivityName; } }

		public virtual string navPendingId { get { return m_propetries.m_navPendingId; } }

		public virtual string jsonParams { get { return m_propetries.m_jsonParams; } }

		public virtual string gateNavigationURL { get { return m_propetries.m_gateNavigationURL; } }

		public virtual AnalyticsEventTypeEnum eventType { get { return m_propetries.m_eventType; } }

		public virtual LinkType linkType { get { return m_propetries.m_linkType; } }

		/// <summary>
		/// Static and shared by all buttons, so every instance sees the same payload.
		/// </summary>
		public StudentHomepageInfoPayload payload { get { return StudentHomepageControl.homepagePayload; } }

		public virtual bool isPayloadValid {
			get { return false; }
		}

		public StudentHomepageButtonView view { get; set; }

		#endregion

		#region Methods

		public virtual void Init(MarketLocation location) { }
		
		public virtual void ChangeSprites(KeyValuePair<string, string> spriteNames) { }

		/// <summary>
		/// Analytics is recorded before navigation, so the event is logged even when navigation
		/// does nothing. The view's m_OnButtonClicked calls this after a short tap that is not a
		/// swipe.
		/// </summary>
		public virtual void OnClickHandler()
		{
			Debug.Log("StudentHomepageButtonBehaviour.OnClickHandler()");
			TrackAnalyticsEvent();
			ProcessNavigation();
		}

		public void TrackAnalyticsEvent()
		{
			AnalyticsReporter.TrackItem(this);
		}

		public void TapAndHoldHandler()
		{
			PlayAudio();
		}

		void OnAudioReady(string audioID)
		{
			GetAudioPlayerContoller().PlayAudio(audioID);
		}

		protected virtual void ProcessNavigation()
		{
			// A null or empty navigationId means a click only records analytics.
			if (!String.IsNullOrEmpty(navigationId))
			{
				switch (linkType)
				{
					// NATIVE and UNITY links take the same path: both send a scene-load command
					// for the ID.
					case LinkType.NATIVE:
						Navigate(navigationId);
						break;
					case LinkType.UNITY:
						Navigate(navigationId);
						break;
					case LinkType.ACTIVITY_GROUP:
						NavigateActivityGroup(navigationId);
						break;
					default:
						Debug.LogError("Link type is wrong!");
						break;
				}
			}
		}

		void Navigate (string navigationID)
		{
			Core.Synapse.V1.Transmitter.instance.ReceiveCommand(new LoadSceneSC(navigationID, null));
		}

		/// <summary>
		/// The order of steps matters. The popup is created before the API request, so
		/// OnGroupInfoRequestComplete has a target when the reply arrives. The pending ID and JSON
		/// params are stored on the gate before the request goes out.
		/// </summary>
		void NavigateActivityGroup(string navigationID)
		{
			const string NAV_URL = "/html5/abc/student_home";

			var gate = GetGate();
			if (gate != null)
			{
				gate.SetCookie("continueTo", NAV_URL);
			}

			if (Client.instance == null)
			{
				Client.Create();
			}

			// Unity's overloaded bool check treats a destroyed popup as missing, so a new one is
			// created once the old one is gone.
			if (!m_activityGroupPopup)
			{
				m_activityGroupPopup = CategoryPopUp.Create(StudentHomepageControl.homepageInstance.transform);
				m_activityGroupPopup.transform.localPosition = Vector3.zero;
			}
			gate.pendingId = navPendingId;
			gate.pendingJsonParams = jsonParams;
			Client.instance.ApiRequest(GET_ACTIVITYGROUP_INFO, OnGroupInfoRequestComplete);
		}

		public void OnGroupInfoRequestComplete(string jsonPayload)
		{
			Debug.Log("OnGroupInfoRequestComplete ==> " + jsonPayload);
			// The reply is URL-escaped, so it is unescaped before Json.NET parses it into a gate
			// package whose response payload feeds the popup.
			var json = WWW.UnEscapeURL(jsonPayload);
			var deserialized = Newtonsoft.Json.JsonConvert.DeserializeObject<GatePackage<ApiResponse<ActivityGroupInfoPayload>, ActivityGroupInfoPayload>>(json);

			ActivityGroupInfoPayload infoPayload;
			// A null deserialization result stops here, and no popup is initialized.
			if (deserialized != null)
			{
				infoPayload = deserialized.m_response.m_payload;
			}
			else
			{
				Debug.Log("OnGroupInfoRequestComplete ==> DeserializeObject failed");
				return;
			}

			// Initialize runs as a coroutine on this button, so it stops if this GameObject is
			// disabled or destroyed.
			StartCoroutine(m_activityGroupPopup.Initialize(infoPayload, groupActivityName));
			m_activityGroupPopup.transform.localPosition = Vector3.zero;
		}

		private void PlayAudio()
		{
			Debug.Log("> Play Audio : StudentHomepageButtonBehaviour.OnPointerUp()");
			if (!String.IsNullOrEmpty(audioID))
			{
				// IDs beginning with '/' are ignored, and nothing plays for them.
				if (audioID[0] != '/')
				{
					StudentHomepageControl studentHomepageControl = StudentHomepageControl.Find();
					if (studentHomepageControl != null)
					{
						Debug.Log("[SHPButtonBehaviour]Audio ID: " + m_propetries.m_audioID);
						// GetAsset maps the ID to a relative path. That path is appended to
						// cdnContentRootUrl by plain string concatenation, so any separator
						// between the two must come from one of the strings.
						string path = StudentHomepageControl.Find().GetAsset(m_propetries.m_audioID);
						if (!String.IsNullOrEmpty(path))
						{
							string fullPath = Client.instance.cdnContentRootUrl + path;
							Debug.Log("[SHPButtonBehaviour]Audio path: " + fullPath);
							AudioPlayerController controller = GetAudioPlayerContoller();
							// The sound loads asynchronously; when it is ready, OnAudioReady is
							// called with its ID and plays it.
							controller.AddAudio(new Sound(OnAudioReady, fullPath, "CONTENT", false, false));
						}
						else
						{
							Debug.Log("The request audio ID did not exist in the paths collection");
						}
					}
					else
					{
						Debug.Log("No StudentHomepage Control was found");
					}
				}
			}
		}

		/// <summary>
		/// Tries Find first and uses Create as the fallback, so repeated calls share one gate once
		/// it exists.
		/// </summary>
		protected CYDAVIK.Core.V1.Gate.Gate GetGate()
		{
			return CYDAVIK.Core.V1.Gate.Gate.Find() ?? CYDAVIK.Core.V1.Gate.Gate.Create();
		}

		private AudioPlayerController GetAudioPlayerContoller()
		{
			return AudioPlayerController.Find() ?? AudioPlayerController.Create();
		}

		/// <summary>
		/// Coroutine that starts an HTTP download for an artwork path and records which Image gets
		/// the result. It ends right after sending and does not wait for the response.
		/// </summary>
		protected IEnumerator DownloadBackgroundImage(string iconUrl, Image targetImage)
		{
			// An empty URL clears the image instead of downloading.
			if (string.IsNullOrEmpty(iconUrl))
			{
				targetImage.sprite = null;
				yield break;
			}

			// Strips a leading prefix so the path is relative to the CDN root: artwork/icons/a.png
			// and /icons/a.png both become icons/a.png. Dropping the '/' also keeps Path.Combine
			// from treating the path as rooted and discarding the CDN root.
			if (iconUrl.StartsWith("artwork"))
				iconUrl = iconUrl.Substring("artwork/".Length);
			else if (iconUrl.StartsWith("/"))
				iconUrl = iconUrl.Substring("/".Length);

			string webPath = "http://www.cdn.example/artwork";
			// The CDN root is read from the gate's api_domains resources.
			webPath = Gate.Find().GetResource("api_domains", "real_cdn_root_url");

			if (!string.IsNullOrEmpty(iconUrl) && targetImage != null)
			{
				var httpRequest = Client.instance.SendHTTPRequest(Path.Combine(webPath, iconUrl), OnImageDownloadComplete);
				Uri imageDownloadUrl = httpRequest.Uri;
				// A second request for the same URI redirects the pending result to the newest
				// Image, and the earlier Image receives nothing.
				if (m_pendingImages.ContainsKey(imageDownloadUrl))
				{
					m_pendingImages[imageDownloadUrl] = targetImage;
				}
				else
				{
					m_pendingImages.Add(imageDownloadUrl, targetImage);
				}
			}
		}

		public void OnImageDownloadComplete(HTTPRequest originalRequest, HTTPResponse response)
		{
			// Failed or unfinished requests leave their dictionary entry and their Image
			// untouched.
			if (originalRequest.State == HTTPRequestStates.Finished && response.IsSuccess)
			{
				Image targetImage = null;
				// A response whose URI has no entry still decodes the texture but assigns it
				// nowhere.
				if (m_pendingImages.ContainsKey(originalRequest.Uri))
				{
					targetImage = m_pendingImages[originalRequest.Uri];
					m_pendingImages.Remove(originalRequest.Uri);
				}

				Texture2D backgroundTexture = response.DataAsTexture2D;
				backgroundTexture = new Texture2D(backgroundTexture.width, backgroundTexture.height, TextureFormat.RGBA32, false);
				// LoadImage decodes the PNG or JPG bytes and resizes the texture to the image's
				// own dimensions.
				backgroundTexture.LoadImage(response.Data);
				if (backgroundTexture != null && targetImage != null)
				{
					targetImage.sprite = null;
					// The sprite spans the whole texture, pivots at its centre and uses one pixel
					// per unit.
					targetImage.sprite = Sprite.Create(backgroundTexture, new Rect(0, 0, backgroundTexture.width, backgroundTexture.height), new Vector2(0.5f, 0.5f), 1f);
					targetImage.color = Color.white;
				}
			}
		}
		#endregion
	}
}
