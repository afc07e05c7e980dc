using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.Synapse.V1;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.Core.V1.Scenes
{
  public class SceneLoader : MonoBehaviour, ISynapseListener<LoadSceneSC>
    {
        private const string TRANSITION_OVERLAY_PREFAB_NAME = "LoadingScreenOverlayCanvas";
        public static readonly string CONTAINER_NAME = "SceneLoaderContainer";
        public static readonly string SCENES_FILENAME = "scenes";

        /// <summary>
        /// Each URL is listed with and without the leading slash so both spellings map to the same
        /// scene.
        /// </summary>
        private static readonly Dictionary<string, string> UrlToEditorScene = new Dictionary<string,string>{ 
            {"/html5/abc/basics_homepage", "BasicsLandingMain"}, 
            {"html5/abc/basics_homepage", "BasicsLandingMain"},
            {"/html5/abc/subject_pages", "SubjectPageMain"}, 
            {"html5/abc/subject_pages", "SubjectPageMain"}
        };

        

        private Dictionary<string, string> m_sceneArgs = new Dictionary<string, string>();

        #region backHistoryNavigation using Stack in Gate

        private AsyncOperation m_asyncLoading;
        private GameObject m_loadingScreen;
        private List<string> m_unityScenes;
        private TransitionScreen m_transitionScreen;
        private Coroutine m_loadRoutine;
        private StackAction m_lastStackAction;
        private string m_lastSceneName;
        private const string SCENE_KEY = "scene";
        private const string IS_BACK_EVENT_KEY = "isBackEvent";
        private static Dictionary<string, string> m_navigateParameters;

        public static SceneLoader instance { get; private set; }
        public Dictionary<string, string> navigateParameters { get { return m_navigateParameters; } private set { m_navigateParameters = value; } }
        public bool isBackEvent { get; private set; }

        /// <summary>
        /// Retrieve SceneLoader from Scene.
        /// </summary>
        public static SceneLoader Find()
        {
            SceneLoader loader = FindObjectOfType<SceneLoader>();
            return loader;
        }

        /// <summary>
        /// Determine if parameter is in list of scene names.
        /// </summary>
        public bool IsUnitySceneName(string sceneName)
        {
            // Throws if Awake has not run yet, because the list is only filled there.
            return m_unityScenes.Contains(sceneName);
        }

        /// <summary>
        /// Called when a scene is popped off stack scene history and is recycled
        /// </summary>
        public void HandleLastAction(StackAction lastAction)
        {
            // Restores the last scene name first, so the next AddLastSceneToStack compares against
            // the scene being returned to.
            if (lastAction != null)
            {
                m_lastSceneName = lastAction.lastActionName;

                // resend the previous event in stack history.
                if (lastAction.lastActionParameters != null && lastAction.lastActionParameters.ContainsKey(SCENE_KEY) && lastAction.lastActionName != "Native")
                {
                    // Parameters are dropped on replay; only the scene name is sent again through
                    // the bus.
                    Transmitter.instance.ReceiveCommand(new LoadSceneSC(lastAction.lastActionName, null));
                }
            }
        }

        /// <summary>
        /// Called when a LoadSceneSC Event is fired (this is the main handler to load scenes).
        /// </summary>
        public void HandleSC(LoadSceneSC parameters)
        {
            if (parameters == null) return;

            // The language is switched before the scene loads, so the new scene starts in the
            // user's language.
            if (parameters.m_parameters != null && parameters.m_parameters.ContainsKey("user_language"))
            {
                Language userLanguage;
                // Unknown language codes are skipped and the current language is kept.
                if (NativeToLanguage.mapping.TryGetValue(parameters.m_parameters["user_language"], out userLanguage))
                {
                    TranslationManager.instance.SelectLanguage(userLanguage);
                }
            }


            // An empty scene name still goes on to LoadScene below; only the bookkeeping is
            // skipped.
            if (String.IsNullOrEmpty(parameters.m_scene))
            {
                Debug.Log("Empty Scene Name (AppInitMain)");
            }
            else
            {
                AddLastSceneToStack(parameters.m_scene);
                m_lastSceneName = parameters.m_scene;
                // A persistent scene returns early (the container shows it), so
                // navigateParameters keep their previous value and nothing else loads.
                if (PersistentContainer.instance != null && PersistentContainer.instance.IsPersistantScene(parameters.m_scene)) { return; }

            }

            // Stored in a static field, so these parameters stay visible to the next scene after
            // this loader is gone.
            navigateParameters = parameters.m_parameters;

            LoadScene(parameters.m_scene);
        }

        #endregion

        /// <summary>
        /// Maps a scene name for the Unity Editor; on device it returns the name unchanged.
        /// </summary>
        private static string EditorMapSceneName(string scene)
        {
            Debug.LogError("Calling EditorMapSceneName from device code.");
            return scene;
        }

        

        /// <summary>
        /// Called to navigate to a given level in game.
        /// </summary>
        public bool LoadScene(string sceneName, OnLoadEventDelegate completeDelegate = null, OnLoadEventDelegate failureDelegate = null)
        {
            if (completeDelegate != null) {
                // The delegate is added and never removed here, so it stays attached for every
                // later load.
                OnLoadCompleteEvent += completeDelegate;
            }

            if (Transmitter.instance != null)
            {
                // Persistent objects are hidden before every kind of navigation, including a
                // native screen.
                Transmitter.instance.ReceiveCommand(new HidePersistentObjectsSC());
            }

            Debug.Log("Attempting to load scene " + sceneName);

            // Order matters: persistent scenes are checked first, then Unity scenes from the
            // scenes file, and anything else goes to the Gate as a native screen.
            if (PersistentContainer.instance != null && PersistentContainer.instance.IsPersistantScene(sceneName))
            {
                Transmitter.instance.ReceiveCommand(new NavigatePersistentSceneSC(sceneName, null));
            } else if (IsUnitySceneName(sceneName)) 
            {
              Application.LoadLevel(sceneName);
            } else {
                var gate = Gate.Gate.Find();
                if (gate == null) {
                    // A Gate is created on demand so that navigating to native screens works even
                    // when none is in the scene.
                    gate = Gate.Gate.Create();
                }
                gate.Navigate(sceneName);
            }

            // Always returns true; the outcome of the load is not reported here.
            return true;
        }

        public delegate void OnLoadEventDelegate();
        public event OnLoadEventDelegate OnLoadStartEvent, OnLoadCompleteEvent;

        /// <summary>
        /// Called by wrapper every request to load a new scene. call append last scene to stack
        /// </summary>
        public void AddLastSceneToStack(string sceneName)
        {
          // Note: This is a BAD HACK where the java layer calls two separate 
          // "Navigate" commands with respect to unity layer and then we only have the darn data
          // for one of them sometimes: Once from the client java layer and once from the server 
          // ore something very similar. So skip it here in non-destructive way;
          if (sceneName == "LOCATION_PARENT_HOME") return;

            // Only a change of scene is pushed, so the same scene arriving twice adds no duplicate
            // history entry.
            if (!String.IsNullOrEmpty(m_lastSceneName) && sceneName != m_lastSceneName)
            {
                if (IsUnitySceneName(m_lastSceneName) || m_lastSceneName == "Native")
                {
                    // The same dictionary is reused for every push, so all stacked actions share
                    // one instance and see the latest scene key.
                    m_sceneArgs[SCENE_KEY] = m_lastSceneName;

                    m_lastStackAction = new StackAction(m_lastSceneName, HandleLastAction, m_sceneArgs);

                    // Throws if no Gate exists in the scene at this point.
                    Gate.Gate.Find().actionStack.Push(m_lastStackAction);
                }
            }

            if (IsUnitySceneName(sceneName))
            {
                m_lastSceneName = sceneName;
            } else
            {
                // Every non-Unity destination is recorded under one "Native" name, so native
                // screens share a single history label.
                m_lastSceneName = "Native";
            }
        }

        #region Unity Scene Loading

        /// <summary>
        /// Set to use signed in games load screen overlay.
        /// </summary>
        public void SetLoadingScreenOverlay(Texture2D setToTexture)
        {
          // Throws if no TransitionScreen has been assigned, because nothing in this class sets
          // m_transitionScreen.
          m_transitionScreen.SetOverlay(setToTexture);
        }

        /// <summary>
        /// Set to use signed off games load screen overlay.
        /// </summary>
        public void SetLoadingScreenOverlay(Sprite setToSprite)
        {
          m_transitionScreen.SetOverlay(setToSprite);
        }

            
        private void Awake()
        {
            // The latest loader to wake replaces any earlier instance without a check.
            instance = this;

            ReadScenesFromFile(SCENES_FILENAME, out m_unityScenes);
        }

        /// <summary>
        /// Called when a navigation is fired with additional parameters. This method was added as a workaround
        /// to SendMessage having phentodely 2 string param limit when in WebGL.
        /// </summary>
        private void OnNavigateWithParameters(string parameters)
        {
            Debug.Log("[SceneLoader] OnNavigateWithParameters:" + parameters);
            // The JSON must be a flat object of string values; any other shape fails to
            // deserialize.
            var deserializedParameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(parameters);

            // Parameters are handed to the Gate before loading so the target screen can read them.
            var gate = Gate.Gate.Find();
            if (gate == null)
            {
                gate = Gate.Gate.Create();
            }
            gate.pendingNavigationParameters = deserializedParameters;

            if (deserializedParameters.ContainsKey(IS_BACK_EVENT_KEY))
            {
                // The flag is set here and cleared by any later navigation that does not carry it.
                isBackEvent = true;
            }
            else
            {
                isBackEvent = false;
            }

            if (deserializedParameters.ContainsKey(SCENE_KEY))
            {
                LoadScene(deserializedParameters[SCENE_KEY]);
            }
        }


        /// <summary>
        /// Reads all lines from scene file to scenesInFile in TXT format.
        /// </summary>
        private void ReadScenesFromFile(String fileName, out List<string> scenesInFile)
        {

            var textFile = Resources.Load(fileName) as TextAsset;
            if (textFile == null)
            {
                Debug.LogError("Cant read '" + fileName + "' file");
                scenesInFile = new List<string>();
                return;
            }

         
            // Split only on newline, so Windows line endings leave a trailing \r on each name and
            // a final newline adds an empty entry; both then fail exact matches.
            scenesInFile = new List<string>(textFile.text.Split('\n'));
            // The asset is unloaded once its text has been copied into the list.
            Resources.UnloadAsset(textFile);
        }

        #endregion
    }
}
