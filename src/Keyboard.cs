using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Class for instantiating and grabbing the reference to the Keyboard.
/// </summary>
public class Keyboard : MonoBehaviour
{
	/// <summary>
	/// Resource load path for the Keyboard prefab.
	/// </summary>
	private const string PREFAB_NAME = "Prefabs/Keyboard";

	/// <summary>
	/// Name we use for instances of the Keyboard.
	/// </summary>
	private const string INSTANCE_NAME = "Keyboard";

	/// <summary>
	/// Name of the keyboard's bundle.
	/// </summary>
	private const string BUNDLE_NAME = "sp_keyboard";
	/// <summary>
	/// Prefab cached by LoadBundle. Create depends on it, so it has to be called only after the
	/// bundle callback has run.
	/// </summary>
	public static GameObject KeyboardObject;
	/// <summary>
	/// Static because the analytics code in the label and song views reads it to pick the subject
	/// hub label.
	/// </summary>
	public static string CURRENT_GATE_KEY;
	[SerializeField]
	private Transform m_container; //the UI container used to display the keyboard

	[SerializeField]
	private Transform m_containerMoveFrom; //element to move keyboard from
	[SerializeField]
	private Transform m_containerMoveTo; //element to move keyboard to


	/// <summary>
	/// Time to tween from top position to bottom.
	/// </summary>
	[SerializeField]
	private float m_keyboardTweenTime = 1.2f;


	/// <summary>
	/// Creates a new instance of the keyboard prefab. Includes all MVC, MVP, and App bundled code.
	/// Implemented on Subject pages to that users can use the keyboard on subject pages.
	/// </summary>
	/// <returns>The instantiated GameObject</returns>
	public static Keyboard Create(string gateKey)
	{
		// Set before anything else, so analytics read the key for the newest instance even when
		// the tween setup fails.
		CURRENT_GATE_KEY = gateKey;
		Debug.Log ("Creating prefab...");
		GameObject go = (GameObject)Instantiate (KeyboardObject);
		go.name = INSTANCE_NAME;
		Keyboard keyboard = go.GetComponent<Keyboard> ();
		RectTransform container = keyboard.m_container.GetComponent<RectTransform>();
		RectTransform containerMoveFrom = keyboard.m_containerMoveFrom.GetComponent<RectTransform> ();
		RectTransform containerMoveTo = keyboard.m_containerMoveTo.GetComponent<RectTransform> ();

		if (container != null && containerMoveFrom != null && containerMoveTo != null) {
			// Starts at the "from" position and tweens only Y to the "to" position over
			// m_keyboardTweenTime seconds.
			container.localPosition = containerMoveFrom.localPosition;
			ShortcutExtensions.DOLocalMoveY (keyboard.m_container, containerMoveTo.localPosition.y, keyboard.m_keyboardTweenTime);
		} else {
			Debug.LogError ("Could not tween keyboard position.");
		}

		return keyboard;
	}

	public void Delete()
	{
		// Stops the playing tune before destroying the object, so no audio keeps going after the
		// keyboard is gone.
		this.GetComponentInChildren<AudioPlayer> ().Stop ();
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Get all the bundle keys for preloading.
	/// </summary>
	/// <returns>The bundle keys.</returns>
	public static string[] GetBundleKeys()
	{
		return new string[] { BUNDLE_NAME };
	}

	/// <summary>
	/// Loads the keyboard bundle and caches the prefab for instantiating later (in the create method).
	/// </summary>
	/// <param name="response">Response.</param>
	public static void LoadBundle(ApiResponse<MultiBundlePathPayload> response = null)
	{
		Debug.Log("Loading Keyboard Prefab and Assets...");
		string bundlePath = string.Empty;
		BundledSystemContainer bundledSystemContainer = new BundledSystemContainer();
		// Without a payload there is no bundle path, so the method returns without loading
		// anything.
		if (response != null && response.m_payload != null)
		{			
			//We use the cdn content location in case content was updated within the current version of the built app.
			bundlePath = (Client.instance.cdnContentRootUrl + "/" + response.m_payload.m_bundlePaths[BUNDLE_NAME]);
			bundledSystemContainer = response.m_payload.m_bundleInfo[BUNDLE_NAME];
		}
		else
		{
			Debug.LogError("Mutli bundle path payload was null.");
			return;
		}

		BundleLoadTool.instance.LoadBundle(bundledSystemContainer, bundlePath,
			delegate {
				// Looks up the bundle under the name "sp_keyboard.unity3d", which is BUNDLE_NAME
				// plus a file extension.
				BundlePackage bundlePackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>("sp_keyboard.unity3d");
				Debug.Log("Bundle = " + bundlePackage);

				string bundleContent = "";
				bundleContent += "\nBundleDownloaded = " + bundlePackage.name;
				bundleContent += "\nTotal Of Files = " + bundlePackage.fileCount;

				bundleContent +="\nFiles list:  " + bundlePackage.fileCount;

				//get the content
				foreach( BundlePackage.BundleObject auxBundle in bundlePackage.bundle ) 
				{   
					bundleContent += "\n\tauxBundle = "+ auxBundle.m_name  + " type = " + auxBundle.m_object.GetType().ToString();
				}
				Debug.Log("BundleContent = " + bundleContent);

				// The prefab is cached only when the asset loads; if it fails, only the error is
				// logged and KeyboardObject is left as it was.
				bundlePackage.GetAsset<GameObject>(INSTANCE_NAME, delegate(GameObject go) {
					Debug.Log("Keyboard = " + go);
					Keyboard.KeyboardObject = go;
				}, delegate(string p_error) {
					Debug.Log("Keyboard prefab, p_error = " + p_error);
				});
			}, null,
			delegate {
				Debug.Log("Fail to load bundle");
			});


	}
}
