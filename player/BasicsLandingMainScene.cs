using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    /// <summary>
    /// The objects the scene BasicsLandingMain holds: the MainController on the "SceneController"
    /// object the page's prefab goes under, with its View. The page comes from the landing bundle.
    /// </summary>
    public static class BasicsLandingMainScene
    {
        public const string NAME = "BasicsLandingMain";

        public static void Build()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var controller = new GameObject("SceneController", typeof(RectTransform));
            controller.SetActive(false);
            controller.AddComponent<View>();
            controller.AddComponent<MainController>();
            controller.SetActive(true);
        }
    }
}
