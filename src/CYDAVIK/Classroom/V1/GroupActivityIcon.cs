/*
 * Shows one group activity as an icon in a scrolling list and opens it on click. Create
 * instantiates the Resources prefab under a parent, and Initialize stores the activity data and
 * sets the bottom label. The caller must assign iconManager before the first Update. Each frame,
 * Update checks whether the icon is inside its grandparent's screen bounds, and the first time it
 * is, asks the IconManager for the texture; OnIconLoaded turns that texture into the sprite. The
 * m_isLoading and m_isLoaded flags keep the fetch from starting more than once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using CYDAVIK.Core.V1.Gate;
using System.Text.RegularExpressions;
using CYDAVIK.Classroom.SubjectPage;

namespace CYDAVIK.Classroom.V1 {
	public class GroupActivityIcon : MonoBehaviour {
		public static readonly string PREFAB_NAME = "GroupActivityIcon";

		[SerializeField]
		private Image m_iconImage;
		[SerializeField]
		private Text m_bottomLabelText;

		//Icon Star prefab
		private static readonly string STAR_PREFAB_NAME = "Star_";
		private static readonly Vector2 STAR_POS = new Vector2(58, 0);

		private string m_activityID;
		private string m_url;
		private string m_iconText;
		private string m_sound;
		private int m_plays;
		private string m_iconTextureUrl;
		private bool m_isLoaded;
		private bool m_isLoading;

		private IconManager m_iconManager;
		public IconManager iconManager { get { return m_iconManager; } set { m_iconManager = value; } }

	    /// <summary>
	    /// Only stores the texture URL; the download waits until Update finds the icon visible.
	    /// </summary>
	    public void Initialize(string iconTexture, string activityId, string url, string iconText, string sound, int plays) {
			m_activityID = activityId;
			m_url = url;
			m_iconText = iconText;
			m_plays = plays;

			PrepareTextLabel();
			m_iconTextureUrl = iconTexture;
			return;
		}

	    /// <summary>
	    /// Logs an error and returns null if the prefab cannot be loaded or instantiated, or if it
	    /// lacks this component. SetParent with false keeps the prefab's local layout instead of
	    /// its world position.
	    /// </summary>
	    public static GroupActivityIcon Create(Transform parent) {
			Object instance = Resources.Load(PREFAB_NAME) as GameObject;
			if (instance == null) {
				Debug.LogError("Original prefab load failed!");
				return null;
			}
			GameObject iconGO = Instantiate(instance) as GameObject;
			if (iconGO == null) {
				Debug.LogError("Instantiate GroupActivityIcon prefab failed!");
				return null;
			}
			iconGO.transform.SetParent(parent, false);

			GroupActivityIcon activityIcon = null;
			activityIcon = iconGO.GetComponent<GroupActivityIcon>();
			if (activityIcon == null) {
				Debug.LogError("GroupActivityIcon prefab is corrupted");
				return null;
			}
			return activityIcon;
		}

		private void LoadActivityIcon(string url) {
			m_iconManager.LoadIcons( new string[] {url.Replace(@"\/",Path.AltDirectorySeparatorChar.ToString()) }, OnIconLoaded);
		}

		private void PrepareStars() {
			//Dynamic creation of icon's stask
			Object starPrefab = Resources.Load(STAR_PREFAB_NAME + m_plays.ToString());
			if (starPrefab == null) {
				Debug.LogError("Star prefab loading error!");
				return;
			}
			GameObject starGO = Instantiate(starPrefab) as GameObject;
			starGO.name = STAR_PREFAB_NAME + m_plays.ToString();
			starGO.transform.SetParent(this.transform, false);
			starGO.transform.localPosition = STAR_POS;
		}

		/// <summary>
		/// The greedy pattern removes everything from the first "{" to the last "}" on a line, and
		/// each three-backslash sequence becomes a newline. Example: "Shapes {id}\\\Game" becomes
		/// "Shapes ", then a newline, then "Game".
		/// </summary>
		private void PrepareTextLabel() {
			string pattern = @"(\{.*\})";
			string result = m_iconText;
			result = Regex.Replace(result, pattern, string.Empty);
			result = result.Replace(@"\\\", "\n");
			m_bottomLabelText.text = result;
		}

		/// <summary>
		/// Wraps the whole texture in a centre-pivot sprite and sets m_isLoaded, so Update never
		/// requests this icon again.
		/// </summary>
		public void OnIconLoaded(Texture2D icon) {
			m_isLoading = false;
			m_iconImage.sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(0.5f,0.5f));
			m_isLoaded = true;
		}

		/// <summary>
		/// Reuses an existing Gate or creates one. The object destroyed afterwards is the icon's
		/// parent, so its sibling icons are removed along with it.
		/// </summary>
		public void OnGroupActivityIconClick() {
			Gate gate = Gate.Find();
			if (gate == null) {
				gate = Gate.Create();
			}
			gate.Navigate(m_url, false);

			//Destroy popup
			Object.Destroy(transform.parent.gameObject);
		}

		private void Update() {
			//Check visibility
			if (CheckVisibility() && (!m_isLoaded) && (!m_isLoading)) {
				m_isLoading = true;
				// Escaped "\/" sequences in the URL become plain forward slashes before the
				// request is made.
				m_iconManager.LoadIcons(new string[] {m_iconTextureUrl.Replace(@"\/",Path.AltDirectorySeparatorChar.ToString()) }, OnIconLoaded);
			}
		}

		/// <summary>
		/// Takes the axis-aligned bounds of the grandparent's four world corners, then widens them
		/// by the icon's own size, half on each side, so an icon that only partly overlaps still
		/// counts. Example: a viewport spanning x 0 to 800 and an icon 100 wide give x from −50 to
		/// 850, so an icon centred at x 840 is treated as visible.
		/// </summary>
		private bool CheckVisibility() {
			// calculate screen rect position
			RectTransform rt = transform.parent.parent.gameObject.GetComponent<RectTransform>();
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			Rect scrollRect = new Rect();
			scrollRect.x = Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x);
			scrollRect.y = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
			scrollRect.width = Mathf.Max(corners[0].x, corners[1].x, corners[2].x, corners[3].x) - Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x);
			scrollRect.height = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y) - Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);
			RectTransform rt2 = gameObject.GetComponent<RectTransform>();

			scrollRect.height += rt2.rect.height;
			scrollRect.width += rt2.rect.width;
			scrollRect.x -= rt2.rect.width / 2;
			scrollRect.y -= rt2.rect.height / 2;

			// check if the element has any part within the visible rect
			Vector3 pos = transform.position;
			if (scrollRect.Contains(pos)) {
				return true;
			}
			return false;
		}
	}
}
