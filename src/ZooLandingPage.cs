/*
 * Greets the user with a zookeeper voice-over and intro animation, then loops background music.
 * Two buttons open other scenes on click and play a spoken label on tap-and-hold.
 * m_isAnimationPlaying gates the greeting and the hold sounds. It is set when the voice-over is
 * requested and cleared when the intro ends, or when a timeout expires first. Touching the
 * zookeeper's meshes restarts the greeting, and every requested sound is stopped when the page is
 * disabled.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using GAF.Core;
using GAFInternal.Core;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Analytics;

public class ZooLandingPage : LandingPageBase, ISynapseListener<GateSC> {
  public string ANALYTICS_LINKCLICK_GAME_ID      = "native zoo main:native zoo games activities";
  public string ANALYTICS_LINKCLICK_TOUR_ID      = "native zoo main:native zoo tour";
  private const string ZOO_KEEPER_VO      = "/artwork/snd/nav/zoogirl/greeting_click_zoogirl.mp3";
  private const string ZOO_BGM            = "/artwork/html5/abc/zoo/zootour/zootheme.mp3";
  private const string ZOO_MAP_BUTTON_SOUND = "/artwork/html5/abc/zoo/zoo/zoomap1.mp3";
  private const string ZOO_ACTIVITIES_BUTTON_SOUND = "/artwork/html5/abc/zoo/zoo/zoogamesandactivities1.mp3";
  private const string ZOO_TOUR_URL = "/html5/abc/zoo/zootour";
  private const string ZOO_GAMES_URL = "/html5/abc/zoo/zooactivities";
  /// <summary>
  /// Seconds VOTimeout waits for the voice-over to become ready before it releases the animation
  /// flag.
  /// </summary>
  private const float VO_REQUEST_TIMEOUT = 3.0f;
  private Gate m_gate;
  /// <summary>
  /// One Sound per purpose so OnDisable can stop each by uniqueId; null means that sound was never
  /// requested.
  /// </summary>
  private Sound m_zookeeperVoSound = null;
  private Sound m_zooBgmSound      = null;
  private Sound m_zooMapSound      = null;
  private Sound m_zooGamesSound    = null;
  [SerializeField] private GAFMovieClip m_zookeperGafClip;
  /// <summary>
  /// JSON page description sent as-is by TrackAnalyticsEvent.
  /// </summary>
  [SerializeField] private string m_analyticsId = "{\"pageDetail\":\"native member::native zoo::native zoo::native zoo main\",\"pageArea\":\"native member::native zoo\"}";
  [SerializeField] private AnalyticsEventTypeEnum m_eventType;
  public Camera m_canvasCamera;
  private bool m_isAnimationPlaying;
  private bool m_isBGMPlaying;
  [SerializeField] private RolloverButton m_tourButton;
  [SerializeField] private RolloverButton m_gamesButton;
  /// <summary>
  /// The running timeout coroutine, kept so OnCharacterAudioReady can stop it; null when none is
  /// running.
  /// </summary>
  private IEnumerator m_timeOutRoutine = null;
  private bool available = true;

  public AnalyticsEventTypeEnum eventType {
    get { return m_eventType; }
  }

  public string analyticsId {
    get { return m_analyticsId; }
  }

  void Awake () {
    m_audioController = AudioPlayerController.instance;
    m_gate = CYDAVIK.Core.V1.Gate.Gate.Find();

    // The tag lets IsHit recognize a hit on any child mesh by checking that mesh's parent.
    m_zookeperGafClip.on_stop_play += OnCharacterAnimationStopped;
    m_zookeperGafClip.tag = "ZooKeeper";

    m_tourButton.OnButtonClicked += OnTourButtonPress;
    m_tourButton.OnTapAndHold    += OnTourButtonHold;
    m_gamesButton.OnButtonClicked += OnGamesButtonPress;
    m_gamesButton.OnTapAndHold    += OnGamesButtonHold;

    // Attach a mesh collider to all the meshes of the zookeeper.
    AttachColliders();

    Gate.Find().ToggleProgressIndicator(false);
    available = true;
  }
  protected override void OnEnable() {
    // Flags are reset on every enable so the greeting and the music can start again when the page
    // returns.
    m_isAnimationPlaying = false;
    m_isBGMPlaying = false;
    this.wasAlreadyLoaded = true;
    base.OnEnable();

    Gate.Find().ToggleProgressIndicator(false);
    if(this.available == true) {
      StartLoadVOAndPlay();
    }
    this.available = true;
  }

  public void HandleSC(GateSC command) {

  }
  protected override void Start() {
    base.Start();
    SetReady(true);
  }

  private void OnDisable() {
    m_isAnimationPlaying = false;

    // Stops the intro animation, then each sound this page has requested, so nothing keeps playing
    // off-page.
    if (m_zookeperGafClip != null) {
      m_zookeperGafClip.stop();
    }

    if (m_audioController != null) {
      if (m_zookeeperVoSound != null) {
        m_audioController.StopAudio(m_zookeeperVoSound.uniqueId);
      }
      if (m_zooMapSound != null) {
        m_audioController.StopAudio(m_zooMapSound.uniqueId);
      }
      if (m_zooGamesSound != null) {
        m_audioController.StopAudio(m_zooGamesSound.uniqueId);
      }
      if (m_zooBgmSound != null) {
        m_audioController.StopAudio(m_zooBgmSound.uniqueId);
      }
    }

  }

  /// <summary>
  /// Runs when the voice-over is ready. It cancels the timeout so the flag stays set through the
  /// intro, and it starts the intro sequence only while the page's parent is active.
  /// </summary>
  void OnCharacterAudioReady(string uniqueId) {
    if(m_timeOutRoutine != null) {
      StopCoroutine(m_timeOutRoutine);
      m_timeOutRoutine = null;
    }
    if (this.gameObject.transform.parent.active && this.available) {
      m_isAnimationPlaying = true;
      m_zookeperGafClip.setSequence("_zoogirl_intro", true);
    }
  }

  void OnCharacterAnimationStopped(IGAFMovieClip clip) {

    // Only the end of the intro matters here: the idle loop takes over and the hold sounds are
    // allowed again.
    if (clip.getCurrentSequenceIndex() == clip.sequenceNameToIndex("_zoogirl_intro")) {
      clip.setSequence("_zoogirl_idle", true);
      m_isAnimationPlaying = false;

      // Start the BGM.
      if (this.available && this.transform.parent.active && !m_isBGMPlaying) {
        LoadSoundAndPlay(ref m_zooBgmSound, ZOO_BGM, "CONTENT", true, true, true);
        m_isBGMPlaying = true;
      }
    }
  }

  /// <summary>
  /// Sends a link-click event if a reporter exists, then asks the transmitter to load the tour
  /// scene.
  /// </summary>
  void OnTourButtonPress () {
    if(AnalyticsReporter.instance != null) {
      Debug.Log("Analytics LinkClick: native zoo main:native zoo tour");
      AnalyticsReporter.instance.TrackLinkClick("@linkClick", "linkName", "native zoo main:native zoo tour");
    }
    Transmitter.instance.ReceiveCommand(new LoadSceneSC(ZOO_TOUR_URL));
  }

  void OnTourButtonHold () {
    // Play the button audio if the zookeeper isn't animating
    if (!m_isAnimationPlaying && this.gameObject.transform.parent.active && this.available) {
      // The Sound lands in m_zooMapSound so OnDisable can stop it later.
      LoadSoundAndPlay(ref m_zooMapSound,
                       ZOO_MAP_BUTTON_SOUND,
                       "CONTENT",
                       true, true, false);
    }
  }

  void OnGamesButtonPress () {
    if(AnalyticsReporter.instance != null) {
      Debug.Log("Analytics LinkClick: native zoo main:native zoo games activities");
      AnalyticsReporter.instance.TrackLinkClick("@linkClick", "linkName", "native zoo main:native zoo games activities");
    }
    Transmitter.instance.ReceiveCommand(new LoadSceneSC(ZOO_GAMES_URL));
  }

  void OnGamesButtonHold () {
    // Play the button audio if the zookeeper isn't animating
    if (!m_isAnimationPlaying && this.gameObject.transform.parent.active && this.available) {
      LoadSoundAndPlay(ref m_zooGamesSound,
                        ZOO_ACTIVITIES_BUTTON_SOUND,
                       "CONTENT",
                       true, true, false);
    }
  }

  void Update() {
    // We shouldn't be able to click while the Zookeeper is animating.
    if (m_zookeperGafClip.isPlaying()) {
      return;
    }

    // Only touches that began this frame count, so a held finger triggers at most once; the first
    // hit ends the search.
    Touch[] beganTouches = Input.touches.Where((t) => t.phase == TouchPhase.Began).ToArray();
    for (int i = 0; i < beganTouches.Length; ++i) {
      if (IsHit (beganTouches[i].position)) {
        StartLoadVOAndPlay();
        break;
      }
    }
  }

  /// <summary>
  /// The flag guard stops repeated touches or enables from stacking greetings; the timeout releases
  /// the flag if the audio never reports ready.
  /// </summary>
  void StartLoadVOAndPlay() {
    if(!m_isAnimationPlaying) {
      m_isAnimationPlaying = true;
      LoadSoundAndPlay(ref m_zookeeperVoSound, ZOO_KEEPER_VO, "CONTENT", true, true, false, OnCharacterAudioReady);

      m_timeOutRoutine = VOTimeout();
      StartCoroutine(m_timeOutRoutine);
    }
  }

  /// <summary>
  /// Counts frame time from after the first yield; at 30 fps the flag is cleared after roughly 90
  /// frames.
  /// </summary>
  IEnumerator VOTimeout() {
    float t = 0;

    while(t < VO_REQUEST_TIMEOUT) {
      yield return null;
      t += Time.deltaTime;
    }

    m_isAnimationPlaying = false;
    m_timeOutRoutine = null;
  }

  /// <summary>
  /// Casts from the canvas camera through the touch point and takes only the nearest collider,
  /// whose parent must carry the ZooKeeper tag.
  /// </summary>
  bool IsHit(Vector2 position) {
    Ray ray = m_canvasCamera.ScreenPointToRay(position);

    RaycastHit hit;
    if (Physics.Raycast(ray, out hit)) {
      return hit.transform.parent.tag == "ZooKeeper";
    }

    return false;
  }

  /// <summary>
  /// Gives each direct child with a MeshRenderer enabled at Awake a convex MeshCollider; children
  /// hidden at that moment get none.
  /// </summary>
  void AttachColliders() {
    foreach (Transform child in m_zookeperGafClip.transform) {
      MeshRenderer meshRenderer = child.GetComponent<MeshRenderer>();

      if (meshRenderer != null && meshRenderer.enabled) {
        MeshCollider meshCollider = child.gameObject.AddComponent<MeshCollider>();
        meshCollider.convex = true;
      }
    }
  }

  /// <summary>
  /// Sends a page-view event with m_analyticsId when a reporter exists.
  /// </summary>
  public override void TrackAnalyticsEvent () {
    if(AnalyticsReporter.instance != null) {
      Debug.Log("Analytics TrackView: "+m_analyticsId);
      AnalyticsReporter.instance.TrackView(m_analyticsId);
    }
  }
};
