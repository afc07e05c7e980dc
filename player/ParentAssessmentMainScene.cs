/*
 * Builds the ParentAssessmentMain scene and the prefabs its scripts ask Resources for. Register
 * maps each scene or resource name to a builder delegate that runs only when invoked. Most prefabs
 * come from Prefab, ListElement or AccordionPrefab, which add the script, set any references given
 * by name with Set, then call Fill. Fill walks the script's serialized fields by reflection and
 * gives each still-empty GameObject or component reference a new child named for the field,
 * recursing into the new components. Fill skips references that already hold a value, so where a
 * builder does both, Set comes before Fill; Inactive runs after Fill.
 */
using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.PA.V1;
using CYDAVIK.PA.V1.Lists.Assessments;
using CYDAVIK.PA.V1.Lists.Results;
using CYDAVIK.PA.V1.UI;
using UnityEngine;
using static Player.SceneParts;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The objects the scene ParentAssessmentMain holds (the UILayer with its modal canvas, the
    /// ParentAssessmentControl with its serialized references) and the prefabs the parent-assessment
    /// scripts load from Resources. A prefab's serialized references that the scripts fill from the
    /// inspector are children named for the field, holding what the field refers to. Pictures are blank.
    /// </summary>
    public static class ParentAssessmentMainScene
    {
        public const string NAME = "ParentAssessmentMain";

        public static void Register()
        {
            // Nothing is built here: each entry stores a method group or lambda, so a prefab's
            // objects are created anew each time its delegate is invoked.
            Engine.SceneBuilders[NAME] = Build;
            Engine.ResourcePrefabs["TabElement"] = BuildTab;
            // The loading indicator gets a Spinner image child besides whatever Fill gives its
            // script.
            Engine.ResourcePrefabs["LoadingIndicator"] = () => { var p = Prefab<LoadingIndicator>("LoadingIndicator"); Child(p.transform, "Spinner").AddComponent<Image>(); return p; };
            Engine.ResourcePrefabs[ProfileComboBox.PREFAB_PATH] = BuildProfileComboBox;
            // Take-assessment rows use the generic list-element builder, with the
            // comprehensive-assessment script as the component in the row's header.
            Engine.ResourcePrefabs[TakeAssessmentListElement.PREFAB_NAME] = () => ListElement<TakeAssessmentListElement, TakeAssessmentComprehensiveAssessment>(TakeAssessmentListElement.PREFAB_NAME);
            Engine.ResourcePrefabs[TakeAssessmentSkillGroup.PREFAB_NAME] = () => Prefab<TakeAssessmentSkillGroup>(TakeAssessmentSkillGroup.PREFAB_NAME);
            Engine.ResourcePrefabs[TakeAssessmentIndividualSkill.PREFAB_NAME] = () => Prefab<TakeAssessmentIndividualSkill>(TakeAssessmentIndividualSkill.PREFAB_NAME);
            Engine.ResourcePrefabs[ResultAssessmentListElement.PREFAB_NAME] = () =>
            {
                var prefab = ListElement<ResultAssessmentListElement, ResultComprehensiveAssessment>(ResultAssessmentListElement.PREFAB_NAME);
                // GetComponentInChildren with true also finds the component when its object is
                // inactive; the result buttons and marks it holds are then switched off.
                Inactive(prefab.GetComponentInChildren<ResultComprehensiveAssessment>(true), ResultButtons);
                return prefab;
            };
            Engine.ResourcePrefabs[ResultAssessmentSkillGroup.PREFAB_NAME] = () => Prefab<ResultAssessmentSkillGroup>(ResultAssessmentSkillGroup.PREFAB_NAME);
            // Inactive returns the component it was given, so .gameObject yields the prefab root
            // to return.
            Engine.ResourcePrefabs[ResultAssessmentIndividualSkill.PREFAB_NAME] = () => Inactive(Prefab<ResultAssessmentIndividualSkill>(ResultAssessmentIndividualSkill.PREFAB_NAME).GetComponent<ResultAssessmentIndividualSkill>(), ResultButtons).gameObject;
            Engine.ResourcePrefabs[ResultsBarControl.BAR_PREFAB_NAME] = () => Prefab<ResultSkillProgressBar>(ResultsBarControl.BAR_PREFAB_NAME);
            Engine.ResourcePrefabs[ResultsBarControl.LABEL_PREFAB_NAME] = BuildResultLabel;
            Engine.ResourcePrefabs[AssignLessonsModal.PREFAB_NAME_TABLET] = () => Prefab<AssignLessonsModal>(AssignLessonsModal.PREFAB_NAME_TABLET);
            // The second argument names the field for the collapsible body: lessons go under
            // m_lessonsParent, and an assigned lesson's activities go under m_parentActivity.
            Engine.ResourcePrefabs[LessonListElement.PREFAB_TABLET] = () => AccordionPrefab<LessonListElement>(LessonListElement.PREFAB_TABLET, "m_lessonsParent");
            Engine.ResourcePrefabs[AssignedLesson.PREFAB_NAME_TABLET] = () => AccordionPrefab<AssignedLesson>(AssignedLesson.PREFAB_NAME_TABLET, "m_parentActivity");
            Engine.ResourcePrefabs[ActivityLesson.PREFAB_NAME_TABLET] = () => Prefab<ActivityLesson>(ActivityLesson.PREFAB_NAME_TABLET);
            // The confirm popup's m_lessonNamePrefab is set to a separately built
            // AssignLessonConfirmLessonName prefab, so Fill leaves that field alone.
            Engine.ResourcePrefabs[AssignLessonConfirmPopup.PREFAB_NAME] = () => Prefab<AssignLessonConfirmPopup>(AssignLessonConfirmPopup.PREFAB_NAME,
                "m_lessonNamePrefab", Prefab<AssignLessonConfirmLessonName>("AssignLessonConfirmLessonName"));
            Engine.ResourcePrefabs[ConfirmLessonAssignPopup.PREFAB_NAME] = () => Prefab<ConfirmLessonAssignPopup>(ConfirmLessonAssignPopup.PREFAB_NAME);
            Engine.ResourcePrefabs[ResultScreen.PREFAB_NAME] = BuildResultWindow;
            Engine.ResourcePrefabs["RotateList"] = () => Prefab<RotateList>("RotateList");
            Engine.ResourcePrefabs[TableGraph.PREFAB_NAME] = () => Prefab<TableGraph>(TableGraph.PREFAB_NAME);
            Engine.ResourcePrefabs[BarGraph.PREFAB_NAME] = () => Prefab<BarGraph>(BarGraph.PREFAB_NAME);
            Engine.ResourcePrefabs[LineGraph.PREFAB_NAME] = () => Prefab<LineGraph>(LineGraph.PREFAB_NAME);
            Engine.ResourcePrefabs["ParentAssessmentMVC"] = BuildExperience;
            Engine.ResourcePrefabs["Card"] = BuildCard;
            Engine.ResourcePrefabs[IntroPopup.PREFAB_NAME] = () => Prefab<IntroPopup>(IntroPopup.PREFAB_NAME);
            Engine.ResourcePrefabs["SkipSkillPopup"] = () => Prefab<SkipSkillPopup>("SkipSkillPopup");
            Engine.ResourcePrefabs["CancelSkillPopup"] = () => Prefab<CancelSkillPopup>("CancelSkillPopup");
            Engine.ResourcePrefabs[PACompletePopup.PREFAB_NAME] = () => Prefab<PACompletePopup>(PACompletePopup.PREFAB_NAME);
            Engine.ResourcePrefabs[ConfirmPopup.PREFAB_NAME] = () => Prefab<ConfirmPopup>(ConfirmPopup.PREFAB_NAME);
            Engine.ResourcePrefabs["InfoModal"] = () => Prefab<InfoModal>("InfoModal");
            Engine.ResourcePrefabs["AssessmentInfoModal"] = () => Prefab<AssessmentInfoModal>("AssessmentInfoModal");
            Engine.ResourcePrefabs[MembershipModal.PREFAB_NAME] = BuildMembershipModal;
        }

        /// <summary>The buttons and marks a results row switches on by its status.</summary>
        static readonly string[] ResultButtons = { "m_takeAssessmentButton", "m_resumeAssessmentButton", "m_retakeAssessmentButton",
            "m_assignLessonsButton", "m_lessonProgressButton", "m_lessonCompleted" };

        /// <summary>Holds inactive the children the named fields refer to, which the scripts switch on.</summary>
        static T Inactive<T>(T component, params string[] fields) where T : Component
        {
            // Each named field must already hold a GameObject or a component, and for a component
            // its own object is switched off; the fields get their values from Fill, so this runs
            // after it.
            foreach (var name in fields)
            {
                var value = Field(component, name).GetValue(component);
                (value as GameObject ?? ((Component)value).gameObject).SetActive(false);
            }
            return component;
        }

        /// <summary>The membership popup, with its close button.</summary>
        static GameObject BuildMembershipModal()
        {
            var prefab = Prefab<MembershipModal>(MembershipModal.PREFAB_NAME);
            // CloseButton, from the shared scene parts, is passed the modal's OnCancelButton
            // method for the close button.
            CloseButton(prefab.transform, prefab.GetComponent<MembershipModal>().OnCancelButton);
            return prefab;
        }

        public static void Build()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // The UILayer object is kept inactive until its camera, modal canvas and filled
            // references exist, so its scripts' Awake and OnEnable find them set.
            var layer = new GameObject(UILayer.CONTAINER_NAME, typeof(RectTransform));
            layer.SetActive(false);
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            layer.AddComponent<Canvas>().worldCamera = camera;
            var uiLayer = layer.AddComponent<UILayer>();
            // m_modalCanvas is set before Fill, so Fill does not create a second child for it.
            Set(uiLayer, "m_modalCanvas", Child(layer.transform, "ModalCanvas"));
            uiLayer.modalCanvas.AddComponent<Canvas>();
            Fill(uiLayer);
            layer.SetActive(true);

            var screen = new GameObject("ParentAssessmentControl", typeof(RectTransform));
            // The control object is likewise inactive while its tabs, scroll view and references
            // are assigned.
            screen.SetActive(false);
            var control = screen.AddComponent<ParentAssessmentControl>();
            var tabs = Child(screen.transform, "Tabs");
            // The bar spans the screen; its tabs share that width by their labels' lengths.
            ((RectTransform)tabs.transform).sizeDelta = new Vector2(Screen.width, 100);
            var tabMenu = Menu(tabs);
            var scroll = Child(screen.transform, "Scroll");
            scroll.AddComponent<ScrollRect>();
            var navigation = Child(scroll.transform, "Navigation");
            // Navigation becomes the ScrollRect's content, the part that scrolls, and the same
            // object is set as m_navigationContainer.
            scroll.GetComponent<ScrollRect>().content = (RectTransform)navigation.transform;
            // Set takes field names and values in alternating order; the zebra colour set is two
            // colours, and since colours are not Unity objects Fill would not touch them anyway.
            Set(control, "m_tabs", tabMenu, "m_navigationContainer", navigation,
                "m_skillZebraColorSet", new[] { Color.white, Color.gray });
            Fill(control);
            screen.SetActive(true);
        }

        static GameObject BuildTab()
        {
            var prefab = Engine.CreatePrefab("TabElement");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<LayoutElement>();
            // Tab gives the prefab a CanvasGroup, an image, the TabElement, a Label text and a
            // Toggle; the label is left empty here.
            Tab(prefab, "");
            return prefab;
        }

        /// <summary>A tab: its toggle, tinted image and label.</summary>
        static TabElement Tab(GameObject tab, string label)
        {
            tab.AddComponent<CanvasGroup>();
            tab.AddComponent<Image>();
            var element = tab.AddComponent<TabElement>();
            Child(tab.transform, "Label").AddComponent<Text>().text = label;
            // The tab's existing Toggle is taken if it has one, else one is added, and that Toggle
            // becomes m_button.
            Set(element, "m_button", tab.GetComponent<Toggle>() ?? tab.AddComponent<Toggle>());
            return element;
        }

        /// <summary>A tab menu, its tabs in its own toggle group.</summary>
        static TabMenu Menu(GameObject menu)
        {
            var tabMenu = menu.AddComponent<TabMenu>();
            // The menu object is its own tab container, and its ToggleGroup is taken or added as
            // m_tabGroup.
            Set(tabMenu, "m_tabMenuContainer", menu.transform, "m_tabGroup", menu.GetComponent<ToggleGroup>() ?? menu.AddComponent<ToggleGroup>());
            return tabMenu;
        }

        /// <summary>The detailed results window: its table, bar and line tabs, each with its line, the attempts list and the graph area.</summary>
        static GameObject BuildResultWindow()
        {
            var prefab = Engine.CreatePrefab(ResultScreen.PREFAB_NAME);
            prefab.AddComponent<RectTransform>();
            var menu = Child(prefab.transform, "Menu");
            var tabMenu = Menu(menu);
            var names = new[] { "Table", "Bar", "Line" };
            var tabs = names.Select(name => Tab(Child(menu.transform, name), name)).ToArray();
            var screen = prefab.AddComponent<ResultScreen>();
            // names drives both arrays in the same order: for "Bar" there is a tab child "Bar"
            // under Menu labelled "Bar", and a "BarLine" child under the prefab root at the same
            // index of m_tabLinesElements.
            Set(screen, "m_menu", tabMenu, "m_tabElements", tabs, "m_tabLinesElements", names.Select(name => Child(prefab.transform, name + "Line")).ToArray());
            Fill(screen);
            return prefab;
        }

        /// <summary>
        /// The assessment experience: the decks, the skip button, the progress panel with a bullet per skill,
        /// the question card controller (submit, no response, audio) and the card prototypes by id: a card's
        /// children are named for the question's fields, its answers go in its layout group, an answer's
        /// prototype has the negated id.
        /// </summary>
        static GameObject BuildExperience()
        {
            var prefab = Engine.CreatePrefab("ParentAssessmentMVC");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<CanvasGroup>();
            prefab.AddComponent<AssessmentPayloadData>();
            var skip = Child(prefab.transform, "SkipButton");
            skip.AddComponent<Image>();
            // The three deck objects are empty children named by Card's deck-name constants.
            foreach (var deck in new[] { Card.QUESTIONS_DECK_NAME, Card.DISCARDED_DECK_NAME, Card.ACTIVE_DECK_NAME }) Child(prefab.transform, deck);

            var progress = Child(prefab.transform, "QuestionCardProgressPanel");
            Child(progress.transform, "progressNumber").AddComponent<Text>();
            Slider(Child(progress.transform, "progressSlider"));
            var bullet = Child(progress.transform, "Bullet");
            bullet.AddComponent<Image>();
            Child(bullet.transform, "Current").AddComponent<Image>();
            Child(bullet.transform, "Done").AddComponent<Image>();
            var progressBar = progress.AddComponent<ProgressBar>();
            // m_bullet points at the Bullet object built above with its Current and Done images,
            // and m_bulletContainer at an empty Bullets child.
            Set(progressBar, "m_bullet", bullet.transform, "m_bulletContainer", Child(progress.transform, "Bullets").transform);

            var builder = Child(prefab.transform, "QuestionCardBuilder");
            var card = Child(builder.transform, "QuestionCardController");
            card.AddComponent<CanvasGroup>();
            card.AddComponent<ToggleGroup>();
            var submit = Child(card.transform, "Submit");
            submit.AddComponent<Image>();
            submit.AddComponent<Button>();
            Child(submit.transform, "Label").AddComponent<Text>().text = "Submit";
            var noResponse = Child(card.transform, "isNoResponse");
            noResponse.AddComponent<Image>();
            var noResponseToggle = noResponse.AddComponent<Toggle>();
            // The no-response toggle gets a ToggleGroup of its own on a sibling NoResponseGroup,
            // apart from the ToggleGroup on the card.
            noResponseToggle.group = Child(card.transform, "NoResponseGroup").AddComponent<ToggleGroup>();
            var audio = Child(card.transform, "AudioControl");
            audio.AddComponent<AudioSource>();
            audio.AddComponent<CanvasGroup>();
            var play = Child(audio.transform, "PlayButton");
            play.AddComponent<Image>();
            play.AddComponent<Button>();
            Child(play.transform, "PlayIcon").AddComponent<Image>();
            Child(play.transform, "StopIcon").AddComponent<Image>();
            Slider(Child(audio.transform, "TimeSlider"));
            Child(audio.transform, "AudioTime").AddComponent<TMPro.TextMeshProUGUI>();
            Child(audio.transform, "AudioEndTime").AddComponent<TMPro.TextMeshProUGUI>();
            // m_AudioControl is the AudioControl added here to the audio object, which already
            // holds the AudioSource, play button and time slider.
            Set(card.AddComponent<QuestionCardController>(), "m_noResponseToggle", noResponseToggle, "m_AudioControl", audio.AddComponent<AudioControl>(),
                "m_LoadingMessage", Child(card.transform, "LoadingMessage").transform);
            builder.AddComponent<QuestionCardViewBuilder>();

            var protos = Child(prefab.transform, "Prototypes");
            protos.AddComponent<ProtoViewFactory>();
            var hidden = Child(protos.transform, "Hidden");
            // Hidden is inactive, so every prototype built under it is inactive in the hierarchy
            // and neither shows nor runs its components.
            hidden.SetActive(false);
            // A kind for each screen the cards map: no answers; answers chosen, for one question or each of
            // several (201); a word typed; a picture dragged (202).
            foreach (var id in new[] { 1, 10, 12 }) Proto(hidden.transform, id, false);
            // Worked example: id 3 gives Proto_3 with an Answers layout group and Proto_-3 with a
            // boolUserInput toggle; ids 8 and 9 pair instead with a stringUserInput field, while 4
            // and 7 get no answer prototype.
            foreach (var id in new[] { 2, 3, 5, 6, 11, 13, 201 })
            {
                Proto(hidden.transform, id, true);
                Proto(hidden.transform, -id, false, "boolUserInput");
            }
            foreach (var id in new[] { 8, 9 })
            {
                Proto(hidden.transform, id, true);
                Proto(hidden.transform, -id, false, "stringUserInput");
            }
            foreach (var id in new[] { 4, 7 }) Proto(hidden.transform, id, true);
            // 202 is the drag kind: Proto_202's image takes the DropHandler, and Proto_-202's
            // image takes the CanvasGroup and DragHandler.
            Proto(hidden.transform, 202, true);
            Proto(hidden.transform, -202, false, "drag");

            // ExperienceControl is added last, after all its children, and its two card lists
            // start as new empty lists.
            Set(prefab.AddComponent<ExperienceControl>(), "m_skipButton", skip.AddComponent<Button>(), "m_progressBar", progressBar,
                "m_isNoResponseToggle", noResponseToggle, "m_questionCardList", new System.Collections.Generic.List<Card>(),
                "m_discardedCardList", new System.Collections.Generic.List<Card>());
            return prefab;
        }

        /// <summary>
        /// A card or answer prototype: its text and image, with a layout group for the answers, or the
        /// answer's own input (a toggle, a text field, or an image to drag onto a question's image).
        /// </summary>
        static GameObject Proto(Transform parent, int id, bool answers, string input = null)
        {
            // The object is named Proto_ with the id, so a negative id shows in the name, e.g.
            // Proto_-201.
            var proto = Child(parent, "Proto_" + id);
            proto.AddComponent<ProtoView>().id = id;
            Child(proto.transform, "text").AddComponent<Text>();
            var image = Child(proto.transform, "image");
            image.AddComponent<Image>();
            if (id == 202) image.AddComponent<DropHandler>();
            // Only 201 and 202 get a ToggleGroup on the prototype, and 202 also makes its image a
            // drop target.
            if (id == 201 || id == 202) proto.AddComponent<ToggleGroup>();
            if (answers) Child(proto.transform, "Answers").AddComponent<VerticalLayoutGroup>();
            // The input kind adds at most one extra: a toggle with an image, an InputField, or,
            // for drag, a draggable image; any other value, null included, adds nothing.
            if (input == "boolUserInput") { var toggle = Child(proto.transform, input); toggle.AddComponent<Image>(); toggle.AddComponent<Toggle>(); }
            if (input == "stringUserInput") Child(proto.transform, input).AddComponent<InputField>();
            if (input == "drag") { image.AddComponent<CanvasGroup>(); image.AddComponent<DragHandler>(); }
            return proto;
        }

        /// <summary>A card of the decks: its back, its completed back and the container its question shows in.</summary>
        static GameObject BuildCard()
        {
            var prefab = Engine.CreatePrefab("Card");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<CanvasGroup>();
            Child(prefab.transform, "ImageBack").AddComponent<Image>();
            Child(prefab.transform, "ImageComplete").AddComponent<Image>();
            var container = Child(prefab.transform, Card.QUESTION_CONTAINER_NAME);
            container.AddComponent<CanvasGroup>();
            Set(prefab.AddComponent<Card>(), "m_questionContainer", container.transform);
            return prefab;
        }

        /// <summary>An attempt's label, with the (more)/(less) button as its first child.</summary>
        static GameObject BuildResultLabel()
        {
            var prefab = Engine.CreatePrefab("ResultLabel");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Text>();
            var more = Child(prefab.transform, "More");
            more.AddComponent<Text>().text = "(more)";
            more.AddComponent<Button>();
            return prefab;
        }

        static GameObject BuildProfileComboBox()
        {
            // One ProfileComboBoxItem prefab is built separately and serves both as the item
            // template and, while Fill runs, as the value item.
            var item = Prefab<ProfileComboBoxItem>("ProfileComboBoxItem");
            // The items sit in a list panel, which the combo box shows and hides.
            var prefab = Engine.CreatePrefab(ProfileComboBox.PREFAB_PATH);
            prefab.AddComponent<RectTransform>();
            var items = Child(Child(prefab.transform, "List").transform, "Items");
            var comboBox = prefab.AddComponent<ProfileComboBox>();
            Set(comboBox, "m_itemPrefab", item.GetComponent<ProfileComboBoxItem>(), "m_ItemContainer", items.transform, "m_valueItem", item.GetComponent<ProfileComboBoxItem>());
            Fill(comboBox);
            // m_valueItem was set only so Fill would skip it; clearing it afterwards leaves that
            // field empty in the prefab instead of holding a generated child.
            Set(comboBox, "m_valueItem", null);
            return prefab;
        }

        /// <summary>
        /// An assessment row: a header that stays shown, and the list of skill groups, each an accordion
        /// whose first child is its header.
        /// </summary>
        static GameObject ListElement<T, TComprehensive>(string path) where T : Component where TComprehensive : Component
        {
            // The prefab is named for the last segment of the resource path, e.g. "Lists/Row"
            // gives "Row".
            var prefab = Engine.CreatePrefab(path.Split('/').Last());
            prefab.AddComponent<RectTransform>();
            var header = Child(prefab.transform, "Header").transform;
            var individual = Child(prefab.transform, "IndividualList");
            // IndividualList collapses under its own IndividualHeader child, while the whole row
            // collapses under Header through the Accordion call at the end.
            Accordion(individual, Child(individual.transform, "IndividualHeader").transform);
            var element = prefab.AddComponent<T>();
            var comprehensiveObject = Child(header, "ComprehensiveAssessment");
            comprehensiveObject.AddComponent<LayoutElement>();
            var comprehensive = comprehensiveObject.AddComponent<TComprehensive>();
            // Depth 1 lets Fill recurse once more: the comprehensive component's new child
            // components are filled at depth 2, which adds their children but goes no deeper.
            Fill(comprehensive, 1);
            Set(element, "m_skillGroupParent", Child(individual.transform, "SkillGroups"), "m_comprehensiveAssessment", comprehensive);
            // With header as parent, the element's remaining empty references become children of
            // Header rather than of the prefab root; the two set just above are skipped.
            Fill(element, 0, header);
            Accordion(prefab, header);
            return prefab;
        }

        /// <summary>
        /// A prefab of the component that opens and closes under a header of its own: its references
        /// sit under the header, but for the content that collapses.
        /// </summary>
        static GameObject AccordionPrefab<T>(string path, string content) where T : Component
        {
            var prefab = Engine.CreatePrefab(path.Split('/').Last());
            prefab.AddComponent<RectTransform>();
            var header = Child(prefab.transform, "Header").transform;
            Accordion(prefab, header);
            var component = prefab.AddComponent<T>();
            // content is a field name with an m_ prefix, and the body child drops its first two
            // characters, so "m_lessonsParent" gives a child named "lessonsParent".
            var body = Child(prefab.transform, content.Substring(2));
            body.AddComponent<VerticalLayoutGroup>();
            Set(component, content, body);
            Fill(component, 0, header);
            return prefab;
        }

        static void Accordion(GameObject target, Transform header)
        {
            // The chevron is both the image m_chevron points to and the object whose Toggle is set
            // as m_hitArea.
            var chevron = Child(header, "Chevron");
            chevron.AddComponent<Image>();
            Set(target.AddComponent<UICollapsibleAccordion>(), "m_chevron", chevron, "m_hitArea", chevron.AddComponent<Toggle>());
        }

        /// <summary>A prefab of the component, its other serialized references given first, the rest filled.</summary>
        static GameObject Prefab<T>(string path, params object[] fieldsAndValues) where T : Component
        {
            var prefab = Engine.CreatePrefab(path.Split('/').Last());
            prefab.AddComponent<RectTransform>();
            var component = prefab.AddComponent<T>();
            // Set runs before Fill, so the references given in fieldsAndValues are kept; when none
            // are given, Fill creates every empty one.
            Set(component, fieldsAndValues);
            Fill(component);
            return prefab;
        }

        /// <summary>
        /// Gives each empty serialized reference of the component a child named for the field that holds
        /// what it refers to (the child's own references filled the same way, two levels down).
        /// </summary>
        static void Fill(Component component, int depth = 0, Transform parent = null)
        {
            // The loop climbs from the concrete type through its base classes and stops at
            // MonoBehaviour, so fields inherited from script base classes are filled but
            // MonoBehaviour's own are not; DeclaredOnly keeps each field to the class declaring
            // it.
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields and those marked SerializeField are considered; other
                    // non-public fields are skipped.
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                    var value = field.GetValue(component) as UnityEngine.Object;
                    // A reference that already holds an object, from Set or an earlier step, is
                    // left as it is.
                    if (value != null) continue;
                    var fieldType = field.FieldType;
                    // Only GameObject fields and concrete, non-generic Component types can be
                    // created; lists, arrays, colours and abstract types are skipped.
                    if (fieldType != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && !fieldType.ContainsGenericParameters)) continue;
                    // Example: m_resetButton gives the name resetButton, and a field without the
                    // prefix keeps its name.
                    var name = field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name;
                    // Progress bars and reset buttons sit in a panel of their own, which the scripts hide.
                    bool panel = fieldType.Name.EndsWith("ProgressBar") || name.Contains("eset");
                    // For resetButton, the "eset" match puts the child under a new
                    // resetButtonPanel, which goes under parent when one is given and otherwise
                    // under the component's own object; a ProgressBar-typed field also gets a
                    // panel and a Slider on its child.
                    var child = Child(panel ? Child(parent ?? component.transform, name + "Panel").transform : parent ?? component.transform, name);
                    if (fieldType.Name.EndsWith("ProgressBar")) Slider(child);
                    // Names ending in Parent, e.g. skillGroupParent, get a VerticalLayoutGroup
                    // that stacks whatever is placed under them.
                    if (name.EndsWith("Parent")) child.AddComponent<VerticalLayoutGroup>();
                    if (fieldType == typeof(GameObject)) { field.SetValue(component, child); continue; }
                    // A Selectable such as a Button or Toggle gets an Image and a Text child
                    // before the component itself is added.
                    if (typeof(Selectable).IsAssignableFrom(fieldType)) { child.AddComponent<Image>(); Child(child.transform, "Text").AddComponent<Text>(); }
                    // A Transform field takes the child's transform, and a Slider goes through the
                    // Slider helper so it gets its fill. Any other type is added to the child.
                    var reference = typeof(Transform).IsAssignableFrom(fieldType) ? child.transform : fieldType == typeof(Slider) ? Slider(child) : child.AddComponent(fieldType);
                    field.SetValue(component, reference);
                    // Recursion passes no parent, so a new script's own references go under its
                    // own object; from the default depth 0 the chain fills three levels, the top
                    // one and two below, then stops.
                    if (depth < 2 && reference is MonoBehaviour) Fill(reference, depth + 1);
                }
            }
        }

        /// <summary>A slider with its fill.</summary>
        static Slider Slider(GameObject target)
        {
            var fill = Child(target.transform, "Fill");
            fill.AddComponent<Image>();
            fill.AddComponent<LayoutElement>();
            target.AddComponent<LayoutElement>();
            var slider = target.AddComponent<Slider>();
            // The Fill child, with its Image and LayoutElement, becomes fillRect, the rect the
            // slider resizes with its value.
            slider.fillRect = (RectTransform)fill.transform;
            return slider;
        }
    }
}
