/*
 * Sets up the SubjectPageMain scene: Register maps the scene name to Build and two Resources names
 * to prefab builders. Build makes the scene's three root objects; the builders make an activity
 * tile and the category popup, whose private fields are wired by name with SceneParts.Set.
 */
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Classroom.V1;
using CYDAVIK.SubjectPage;
using UnityEngine;
using static Player.SceneParts;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The objects the scene SubjectPageMain holds, and the prefabs its scripts load from Resources
    /// (SubjectPageActivityButton, CategoryPopUp). The page itself comes from the UI bundle.
    /// </summary>
    public static class SubjectPageMainScene
    {
        public const string NAME = "SubjectPageMain";

        public static void Register()
        {
            Engine.SceneBuilders[NAME] = Build;
            Engine.ResourcePrefabs["SubjectPageActivityButton"] = BuildActivityButton;
            Engine.ResourcePrefabs[CategoryPopUp.PREFAB_NAME] = BuildCategoryPopUp;
        }

        public static void Build()
        {
            // Three parentless root objects; the EventSystem is what lets the UI take clicks.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("SessionManager").AddComponent<SessionManager>();
            new GameObject("SubjectPageController").AddComponent<SubjectPageController>();
        }

        /// <summary>A tile: its group, stars, count, picture and label.</summary>
        static GameObject BuildActivityButton()
        {
            var prefab = Engine.CreatePrefab("SubjectPageActivityButton");
            prefab.AddComponent<RectTransform>();
            var group = Child(prefab.transform, "Group");
            var stars = Child(group.transform, "Stars");
            stars.AddComponent<Image>();
            stars.AddComponent<ActivityButtonStarIconController>();
            var count = Child(group.transform, "StarCount").AddComponent<Text>();
            var preview = Child(group.transform, "Preview").AddComponent<Image>();
            var label = Child(group.transform, "Label").AddComponent<Text>();
            // Each field gets its own Set call, each walking the base classes of ActivityButton to
            // find it.
            var button = prefab.AddComponent<ActivityButton>();
            Set(button, "m_group", group);
            Set(button, "m_starImage", stars.GetComponent<Image>());
            Set(button, "m_starLabel", count);
            Set(button, "m_activityPreview", preview);
            Set(button, "m_activityLabel", label);
            return prefab;
        }

        /// <summary>The activity-group popup: a header, a scrolled list of tiles and its close button.</summary>
        static GameObject BuildCategoryPopUp()
        {
            var prefab = Engine.CreatePrefab(CategoryPopUp.PREFAB_NAME);
            prefab.AddComponent<RectTransform>();
            var header = Child(prefab.transform, "Header").AddComponent<Text>();
            var scroll = Child(prefab.transform, "Scroll");
            scroll.AddComponent<ScrollRect>();
            var list = Child(scroll.transform, "List");
            list.AddComponent<GridLayoutGroup>();
            var popup = prefab.AddComponent<CategoryPopUp>();
            // The popup's element container is the List under Scroll, laid out by its
            // GridLayoutGroup.
            Set(popup, "m_elementsContainer", list.transform);
            Set(popup, "m_headerText", header);
            // The close button's onClick gets the popup's close handler as a persistent listener,
            // as a saved prefab would hold it.
            CloseButton(prefab.transform, popup.OnCategoryPopUpCloseButtonClick);
            return prefab;
        }
    }
}
