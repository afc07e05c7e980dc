using System;
using System.Collections.Generic;
using System.Linq;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Classroom.V1;
using CYDAVIK.StudentHomepage.V1;
using GAF.Core;
using UnityEngine;
using static Player.SceneParts;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The objects of the persistent scene StudentHomepageMain, on its child of the persistent-container
    /// prefab: the StudentHomepageControl, the welcome intro and the tutorial hand; and the prefabs the
    /// homepage loads from Resources (the two layouts and the blank background and character pieces).
    /// Pictures are blank placeholders.
    /// </summary>
    public static class StudentHomepageMainScene
    {
        public const string NAME = "StudentHomepageMain";

        /// <summary>The welcome intro's GAF sequence and voice-over key for each language, by the language's index.</summary>
        public static readonly string[] WelcomeSequences = Enum.GetNames(typeof(Language)).Select(l => "welcome_" + l).ToArray();
        /// <summary>
        /// Both arrays are built from Enum.GetNames in declaration order, so index i of each names
        /// the same Language: a member X gives "welcome_X" and "SHP_WELCOME_X".
        /// </summary>
        public static readonly string[] WelcomeVoiceovers = Enum.GetNames(typeof(Language)).Select(l => "SHP_WELCOME_" + l).ToArray();

        /// <summary>
        /// The two layouts share BuildLayout and differ only in prefab name and MarketLocation; the
        /// three blank pieces are keyed by the homepage's own path constants.
        /// </summary>
        public static void Register()
        {
            Engine.ResourcePrefabs["Views/Layouts/StudentHomepageLayoutUI"] = () => BuildLayout("StudentHomepageLayoutUI", MarketLocation.US);
            Engine.ResourcePrefabs["Views/Layouts/StudentHomepageLayoutUIInternational"] = () => BuildLayout("StudentHomepageLayoutUIInternational", MarketLocation.INTERNATIONAL);
            Engine.ResourcePrefabs[Constants.Homepage.BACKGROUND_US_BILLET_PATH] = () => BuildBlank("BackgroundUsBlank");
            Engine.ResourcePrefabs[Constants.Homepage.BACKGROUND_INT_BILLET_PATH] = () => BuildBlank("BackgroundIntBlank");
            // BuildCharacterBlank takes no arguments, so the method itself is stored rather than a
            // lambda.
            Engine.ResourcePrefabs[Constants.Homepage.CHARACTER_BILLET_PATH] = BuildCharacterBlank;
        }

        /// <summary>
        /// The control goes on the scene root itself; the intro and the tutorial are its children.
        /// </summary>
        public static void Build(Transform sceneRoot)
        {
            sceneRoot.gameObject.AddComponent<StudentHomepageControl>();

            var intro = Child(sceneRoot, "DalneTia");
            var clip = intro.AddComponent<GAFMovieClip>();
            clip.m_sequenceNames = WelcomeSequences.ToList();
            // One length of 3 per sequence, so the clip's name and length lists have equal counts.
            clip.m_sequenceLengths = WelcomeSequences.Select(s => 3f).ToList();
            var gaf = intro.AddComponent<DalneTiaGaf>();
            // The GAF component gets the same sequence array as the clip, so its sequences and
            // voice-overs line up by language index with the clip's.
            gaf.m_gafSequences = WelcomeSequences;
            gaf.m_voiceovers = WelcomeVoiceovers;

            var tutorial = Child(sceneRoot, "StudentHomepageTutorial");
            var cursor = Child(tutorial.transform, "Hand");
            cursor.AddComponent<Image>();
            var animation = cursor.AddComponent<Animation>();
            // The cursor's Animation gets a single two-unit clip named HandTap as its default
            // clip.
            animation.clip = new AnimationClip { name = "HandTap", length = 2f };
            // The tutorial's cursor and animation fields are private, so they are set by
            // reflection as the editor would.
            Set(tutorial.AddComponent<StudentHomepageTutorial>(), "m_cursor", cursor, "m_cursorAnimation", animation);
        }

        /// <summary>
        /// A layout: the page with its canvas, and under "Layout" one button per type, each a view, a behaviour
        /// with its item propetries, and the controller that joins them.
        /// </summary>
        static GameObject BuildLayout(string name, MarketLocation location)
        {
            var prefab = Engine.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Canvas>();
            prefab.AddComponent<StudentHomepage>().m_location = location;
            var layout = Child(prefab.transform, "Layout").transform;
            // The US layout gets nine buttons and the international one five; both share the first
            // four.
            bool us = location == MarketLocation.US;
            // For UNITY links the navigation id is a scene name, for NATIVE links a path.
            Button<ClassroomButtonBehaviour>(layout, StudentHomepageButtonType.CLASSROOM, "ClassroomMain", LinkType.UNITY);
            Button<MyLearningPathButtonBehaviour>(layout, StudentHomepageButtonType.MY_LEARNING_PATH, "/html5/abc/learning_path", LinkType.NATIVE);
            Button<MapButtonBehaviour>(layout, StudentHomepageButtonType.MAP, "/html5/abc/world_map", LinkType.NATIVE);
            Button<BasicsButtonBehaviour>(layout, StudentHomepageButtonType.BASICS, "BasicsLandingMain", LinkType.UNITY);
            if (us)
            {
                Button<ZooButtonBehaviour>(layout, StudentHomepageButtonType.ZOO, "/html5/abc/zoo", LinkType.NATIVE);
                Button<FarmButtonBehaviour>(layout, StudentHomepageButtonType.FARM, "/html5/abc/farm", LinkType.NATIVE);
                Button<FeaturedActivitiesButtonBehaviour>(layout, StudentHomepageButtonType.FEATURED_ACTIVITIES, "", LinkType.ACTIVITY_GROUP);
                // Passing 3 pages makes this button a carousel; only WHATSNEW and THINGS_TO_DO get
                // pages.
                Button<WhatsNewButtonBehaviour>(layout, StudentHomepageButtonType.WHATSNEW, "/html5/abc/whats_new", LinkType.NATIVE, 3);
                Button<ThingsToDoUnitedStatesButtonBehaviour>(layout, StudentHomepageButtonType.THINGS_TO_DO, "/html5/abc/things_to_do", LinkType.NATIVE, 3);
            }
            else
            {
                Button<ThingsToDoInternationalButtonBehaviour>(layout, StudentHomepageButtonType.THINGS_TO_DO, "/html5/abc/things_to_do", LinkType.NATIVE, 3);
            }
            return prefab;
        }

        /// <summary>One button; with pages it gets the carousel: a snapping scroll, arrows and dots.</summary>
        static void Button<T>(Transform layout, StudentHomepageButtonType type, string navigationId, LinkType linkType, int pages = 0) where T : StudentHomepageButtonBehaviour
        {
            // The button object and its label text are both named by the enum value, e.g. "MAP".
            var button = Child(layout, type.ToString());
            var background = Child(button.transform, "Background").AddComponent<Image>();
            var character = Child(button.transform, "Character").AddComponent<Image>();
            var ticket = Child(button.transform, "Ticket");
            var ticketLabel = Child(ticket.transform, "Label").AddComponent<Text>();
            var label = Child(button.transform, "Label").AddComponent<Text>();
            label.text = type.ToString();
            var backgroundLimiter = Child(button.transform, "BackgroundLimiter").transform;
            var characterLimiter = Child(button.transform, "CharacterLimiter").transform;

            StudentHomepageButtonView view;
            // Pages decide the view kind: the scrollable view is assigned to a
            // StudentHomepageButtonView variable, so it derives from it and the shared fields
            // below reach it through the base-class walk.
            if (pages > 0)
            {
                view = button.AddComponent<StudentHomepageScrollableButtonView>();
                // The scroll gets a 300 by 200 rect and a Pages child as its scroll content.
                var scroll = Child(button.transform, "Scroll");
                ((RectTransform)scroll.transform).sizeDelta = new Vector2(300, 200);
                var scrollRect = scroll.AddComponent<ScrollRect>();
                scrollRect.content = (RectTransform)Child(scroll.transform, "Pages").transform;
                var arrows = Child(button.transform, "Arrows");
                var previous = Child(arrows.transform, "Previous").AddComponent<Image>().gameObject.AddComponent<Button>();
                var next = Child(arrows.transform, "Next").AddComponent<Image>().gameObject.AddComponent<Button>();
                var dots = Child(button.transform, "Dots").transform;
                // Each carousel builds its own 10 by 10 dot prefab with an Image, which the view
                // gets as its dot template together with the Dots parent.
                var dot = Engine.CreatePrefab("CarouselDot");
                ((RectTransform)dot.AddComponent<RectTransform>()).sizeDelta = new Vector2(10, 10);
                dot.AddComponent<Image>();
                var snap = scroll.AddComponent<ScrollSnapRect>();
                // The snap component drives the arrows and the dot icons under Dots, marking the
                // selected dot white and the others gray.
                Set(snap, "m_prevButton", previous, "m_nextButton", next, "m_pageSelectionIcons", dots,
                    "m_scrollRectComponent", scrollRect, "m_scrollRectRectangle", scroll.transform,
                    "m_selectedColor", Color.white, "m_unselectedColor", Color.gray);
                // The background Image serves both as the background sprite and as the character
                // mask; the arrow images are listed previous then next.
                Set(view, "m_scrollSnapRect", snap, "m_scrollablePanel", scrollRect.content, "m_characterMaskImage", background,
                    "m_carouselDotsPlaceholder", dots, "m_carouselDot", dot, "m_arrows", arrows,
                    "m_arrowSprites", new List<Image> { previous.GetComponent<Image>(), next.GetComponent<Image>() },
                    "m_arrowsAnalytics", Analytics(type + " arrows"), "m_swipeAnalytics", Analytics(type + " swipe"));
            }
            else
            {
                view = button.AddComponent<StudentHomepageButtonView>();
            }
            // These fields are shared by both view kinds, so they are set after the branch.
            Set(view, "m_backgroundPlaceholder", background.transform, "m_backgroundLimiter", backgroundLimiter,
                "m_characterPlaceholder", character.transform, "m_characterLimiter", characterLimiter,
                "m_buttonBackgroundSprite", background, "m_label", label, "m_ticket", ticket, "m_ticketLabel", ticketLabel);

            var propetries = ScriptableObject.CreateInstance<StudentHomepageItemPropetries>();
            // Every public string field is first set to empty, so any not assigned below is ""
            // rather than null.
            foreach (var field in typeof(StudentHomepageItemPropetries).GetFields().Where(f => f.FieldType == typeof(string)))
                field.SetValue(propetries, "");
            propetries.name = type.ToString();
            propetries.m_navigationId = navigationId;
            propetries.m_linkType = linkType;
            // The audio id is the type's name after "SHP_", e.g. "SHP_MAP".
            propetries.m_audioID = "SHP_" + type;
            // The JSON lower-cases the type, e.g. MY_LEARNING_PATH gives {"pageDetail":"native
            // student home::my_learning_path"}.
            propetries.m_analyticsId = "{\"pageDetail\":\"native student home::" + type.ToString().ToLower() + "\"}";
            propetries.m_carouselDotNumber = pages;
            // Two blank backgrounds, pre-K then first grade; the characters below list pre-K names
            // followed by first-grade ones.
            propetries.m_backgroundSprites = new[] { Constants.Homepage.PRE_K_CLASSROOM_BACKGROUND_SPRITE_NAME, Constants.Homepage.FIRST_GRADE_CLASSROOM_BACKGROUND_SPRITE_NAME }.Select(Blank).ToList();
            propetries.m_characterSprites = Constants.Homepage.PreKClassroomCharactersSpriteNames.Concat(Constants.Homepage.FirstGradeClassroomCharactersSpriteNames).Select(Blank).ToList();
            // One extra backdrop and character per page, so their counts equal
            // m_carouselDotNumber: WHATSNEW gets WHATSNEW_page_0 to _2, a button without pages
            // gets empty lists.
            propetries.m_additionalBackdrounds = Enumerable.Range(0, pages).Select(i => Blank(type + "_page_" + i)).ToList();
            propetries.m_additionalCharacters = Enumerable.Range(0, pages).Select(i => new CharacterSpriteWithOffset { m_sprite = Blank(type + "_character_" + i) }).ToList();

            var behaviour = button.AddComponent<T>();
            Set(behaviour, "m_propetries", propetries, "m_backgroundImage", background, "m_characterImage", character);
            // The controller is added last and joins the view, the behaviour and the button type.
            Set(button.AddComponent<StudentHomepageButtonViewController>(), "m_view", view, "m_behaviour", behaviour, "m_buttonType", type);
        }

        static AnalyticsObject Analytics(string name)
        {
            // Same JSON shape as the item's analytics id, with the whole name lower-cased, e.g.
            // "THINGS_TO_DO arrows" gives "things_to_do arrows".
            return new AnalyticsObject { analyticsId = "{\"pageDetail\":\"native student home::" + name.ToLower() + "\"}" };
        }

        /// <summary>A page's background: a frame with the picture's Image as its child.</summary>
        static GameObject BuildBlank(string name)
        {
            var prefab = Engine.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Image>();
            Child(prefab.transform, "Picture").AddComponent<Image>();
            return prefab;
        }

        /// <summary>A page's character: an Image soft-masked by the view's mask.</summary>
        static GameObject BuildCharacterBlank()
        {
            var prefab = Engine.CreatePrefab("CharacterBlank");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Image>();
            prefab.AddComponent<SoftMaskScript>();
            return prefab;
        }

        static Sprite Blank(string name)
        {
            // A named 4 by 4 texture, with the sprite covering all of it and its pivot at the
            // centre.
            var texture = new Texture2D(4, 4) { name = name };
            return Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        }
    }
}
