/*
 * Sets up the launch the way the engine would. Load registers a builder delegate for each scene
 * name, loads AppInitMain and steps the engine once, which runs Build and captures the AppInit it
 * makes. Build creates the loading screen, a GateManager and an AppInit object. That object's
 * bundle list and persistent-container prefab are set while it is inactive. The
 * persistent-container prefab gets one child per entry of PersistentScenes, and the classroom and
 * student-homepage builders add their objects onto the child with the matching name.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.DalneTia;
using UnityEngine;
using static Player.SceneParts;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The objects the scene AppInitMain holds, with their serialized values (the engine's part:
    /// scene files are not part of the scripts).
    /// </summary>
    public static class AppInitScene
    {
        public const string NAME = "AppInitMain";
        public static readonly string[] Bundles = { "StartupUI", "StartupAudio" };
        public static readonly string[] PersistentScenes = { "StudentHomepageMain", "ClassroomMain" };

        /// <summary>The persistent container prefab: one child per persistent scene.</summary>
        public static PersistentContainer BuildPersistentContainerPrefab()
        {
            var prefab = Engine.CreatePrefab("PersistentContainer");
            var container = prefab.AddComponent<PersistentContainer>();
            foreach (var scene in PersistentScenes)
            {
                var child = new GameObject(scene, typeof(RectTransform));
                child.transform.SetParent(prefab.transform, false);
                child.AddComponent<PersistentContainerChild>().sceneName = scene;
                // Only the two known scene names get content; a name matching neither would leave
                // its child with just the PersistentContainerChild.
                if (scene == ClassroomMainScene.NAME) ClassroomMainScene.Build(child.transform);
                if (scene == StudentHomepageMainScene.NAME) StudentHomepageMainScene.Build(child.transform);
            }
            return container;
        }

        /// <summary>Lists the build's scenes and loads AppInitMain, as the engine does at launch.</summary>
        public static AppInit Load()
        {
            // AppInitMain is added before the names read from Resources/scenes.txt beside the
            // executable, so it stays first in the build list; the file gives one scene name per
            // line.
            Engine.BuildScenes.Add(NAME);
            Engine.BuildScenes.AddRange(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "scenes.txt")).Split('\n'));
            AppInit appInit = null;
            // The lambda writes into the captured local, so appInit stays null until the engine
            // runs this builder; Load reads it only after Engine.Step.
            Engine.SceneBuilders[NAME] = () => appInit = Build();
            Engine.SceneBuilders[DrawingExampleScene.NAME] = DrawingExampleScene.Build;
            SubjectPageMainScene.Register();
            StudentHomepageMainScene.Register();
            ParentAssessmentMainScene.Register();
            Engine.SceneBuilders[BasicsLandingMainScene.NAME] = BasicsLandingMainScene.Build;
            UiPiecePrefabs.Register();
            Application.LoadLevel(NAME);
            Engine.Step();
            return appInit;
        }

        public static AppInit Build()
        {
            var loading = new GameObject("LoadingScreen");
            loading.AddComponent<Canvas>();
            var button = Child(Child(loading.transform, "generic_popup").transform, "Button");
            foreach (var market in new[] { "com", "cn" })
            {
                // The default market's set is the one shown in the scene.
                var shown = market == "com";
                // With the markets "com" and "cn", each gets its own abc_logo_, ela_text_ and
                // retry_ object, and only the "com" three are left active.
                Child(loading.transform, "abc_logo_" + market).AddComponent<Image>().gameObject.SetActive(shown);
                Child(loading.transform, "ela_text_" + market).AddComponent<Text>().gameObject.SetActive(shown);
                Child(button.transform, "retry_" + market).SetActive(shown);
            }
            var updater = Child(loading.transform, "Updater");
            var slider = updater.AddComponent<Slider>();
            Set(updater.AddComponent<UpdaterView>(), "m_slider", slider);
            loading.AddComponent<LoadingScreenInit>();

            new GameObject("GateManager").AddComponent<CYDAVIK.Core.V1.Gate.GateManager>();

            var appInitObject = new GameObject("AppInit");
            // The object stays inactive while its fields are set, so AppInit's Unity callbacks
            // such as Awake run only once m_bundles and the prefab are in place at the activation
            // below.
            appInitObject.SetActive(false);
            var appInit = appInitObject.AddComponent<AppInit>();
            var bundles = new List<BundleArguments>();
            foreach (var key in Bundles)
            {
                bundles.Add(new BundleArguments(key, null));
            }
            appInit.m_bundles = bundles.ToArray();
            Set(appInit, "m_persistentContainerPrefab", BuildPersistentContainerPrefab());
            appInitObject.SetActive(true);
            return appInit;
        }

        /// <summary>
        /// Creates a named object under parent; SetParent with false keeps its local position,
        /// rotation and scale rather than its world ones.
        /// </summary>
        static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child;
        }
    }
}
