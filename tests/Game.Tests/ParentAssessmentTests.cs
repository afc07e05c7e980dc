/*
 * Tests of the parent-assessment screen, driven through its UI. They cover opening with the
 * family, child tabs and lessons loaded; the assessments and results tabs; info popups; resetting
 * an assessment; assigning lessons with and without membership; and detailed results. They also
 * run assessment cards through submit, skip, cancel, a no-response answer and a broken bundle.
 * Each test starts with OpenScreen, which stores the found ParentAssessmentControl in Control for
 * the other helpers to read. Clicks go through Click, and popups are found on the UI layer's modal
 * canvas by OpenModal. Server traffic is checked with CallCount on "requestApiPayload" names and
 * with the Gate's pending JSON parameters, read as Sent; ServeCopy edits the served data before
 * start-up.
 */
using System.IO;
using System.Linq;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.PA.V1;
using CYDAVIK.PA.V1.Lists.Assessments;
using CYDAVIK.PA.V1.Lists.Results;
using CYDAVIK.PA.V1.UI;
using NativeHost;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ParentAssessmentTests : StartupTest
    {
        /// <summary>
        /// Set by OpenScreen and null before it, so Navigation, ShowTab and every Field read of
        /// Control need OpenScreen to have run.
        /// </summary>
        ParentAssessmentControl Control;

        /// <summary>The start-up on the parent-assessment scene, until the family, the child's tabs and the lessons are in.</summary>
        void OpenScreen()
        {
            StartApp("ParentAssessmentMain");
            // Click builds its PointerEventData from EventSystem.current, so an EventSystem is
            // created here.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // PendingRequests is already 0 before any request starts, so the wait also requires
            // the lesson-recommendations call to have been made; 3000 frames is the cap. Ten more
            // frames run before the control is looked up.
            Engine.RunUntil(() => App.PendingRequests == 0 && CallCount("requestApiPayload assessment_get_lesson_recommendations") > 0, 3000);
            Engine.RunFrames(10);
            Control = Object.FindObjectOfType<ParentAssessmentControl>();
        }

        /// <summary>
        /// The container under which both tabs build their lists; assertions search it for list
        /// elements of the shown tab.
        /// </summary>
        Transform Navigation { get { return Control.transform.Find("Scroll/Navigation"); } }

        /// <summary>
        /// Fires the button's click handler directly, then gives the engine a RunUntil pass with an
        /// already-true condition and a limit of 1, before the caller looks at the result.
        /// </summary>
        static void Click(Button button) { button.OnPointerClick(new PointerEventData(EventSystem.current)); Engine.RunUntil(() => true, 1); }

        void ShowTab(int index)
        {
            // A tab is chosen by turning on its toggle (0 assessments, 1 results), then five
            // frames let the tab build its list.
            Field<TabMenu>(Control, "m_tabs").tabItemsList[index].tabButton.isOn = true;
            Engine.RunFrames(5);
        }

        /// <summary>
        /// The modal's accept control wraps its Button in the private m_baseButton.
        /// </summary>
        static Button Accept(Modal modal) { return Field<Button>(modal.m_acceptButton, "m_baseButton"); }

        /// <summary>
        /// Returns null when no modal is open and throws if there are two, so each test expects at
        /// most one popup at a time.
        /// </summary>
        static Modal OpenModal() { return UILayer.Find().modalCanvas.GetComponentsInChildren<Modal>().SingleOrDefault(); }

        [Fact]
        public void J44_OpenAndChooseAChild_TabsChildrenAvatarAndReload()
        {
            OpenScreen();
            var tabs = Field<TabMenu>(Control, "m_tabs").tabItemsList;
            Assert.Equal(new[] { "Assessments", "Results & Recommendations" }, tabs.Select(t => t.label).ToArray());
            // The tabs share the bar's width by their labels' lengths, in a font that fits.
            var widths = tabs.Select(t => t.GetComponent<LayoutElement>().preferredWidth).ToArray();
            // The second label is longer, so its width must exceed the first; together they must
            // fit in the screen width.
            Assert.True(widths[0] > 0 && widths[1] > widths[0] && widths.Sum() <= Screen.width);
            // That log line would mean the label font had to shrink below its starting size.
            Assert.False(Logged("Evaluated font size less than initial font size. Set initial font size = 2"));
            // Only the child accounts, the active user preselected.
            var comboBox = Control.GetComponentInChildren<ProfileComboBox>();
            // Inactive items are included because the list is closed until its button is pressed.
            // Only the two child accounts appear, and child "1" is preselected.
            var items = comboBox.transform.Find("List/Items").GetComponentsInChildren<ProfileComboBoxItem>(true);
            Assert.Equal(new[] { "ann", "ben" }, items.Select(i => i.GetComponentInChildren<TextMeshProUGUI>(true).text).ToArray());
            Assert.Equal("1", Field<string>(Control, "m_currentChildID"));
            Assert.NotNull(Field<Image>(Control, "m_userAvatarSprite").sprite);
            // An inactive modal canvas means no popup came up while opening.
            Assert.False(UILayer.Find().modalCanvas.activeSelf);

            // The other child: both tabs asked again for that child.
            int assessments = CallCount("requestApiPayload user_get_assessment_info"), results = CallCount("requestApiPayload user_get_assessment_skill_results");
            Click(comboBox.transform.Find("ControlBtn").GetComponent<Button>());
            // The list is opened through ControlBtn, then the second item is clicked; the child ID
            // becomes "2", and after requests settle each tab's request has run exactly once more.
            Click(items[1].GetComponentInChildren<Button>());
            Assert.Equal("2", Field<string>(Control, "m_currentChildID"));
            Engine.RunUntil(() => App.PendingRequests == 0, 300);
            Assert.Equal(assessments + 1, CallCount("requestApiPayload user_get_assessment_info"));
            Assert.Equal(results + 1, CallCount("requestApiPayload user_get_assessment_skill_results"));
        }

        [Fact]
        public void J45_AssessmentsTab_GroupsAssessmentsAndSkillsWithTheirStatus()
        {
            OpenScreen();
            var element = Navigation.GetComponentInChildren<TakeAssessmentListElement>();
            Assert.Equal("Reading", element.transform.Find("Header/headerLabel").GetComponent<Text>().text);
            var comprehensive = element.comprehensiveAssessment;
            Assert.Equal("Completed: December 01, 2026", comprehensive.skillProgressBar.skillStateLabel.text);
            // A completed comprehensive assessment offers only retake; resume and take stay
            // hidden.
            Assert.True(comprehensive.retakeAssessmentButton.gameObject.activeSelf);
            Assert.False(comprehensive.resumeAssessmentButton.gameObject.activeSelf);
            Assert.False(comprehensive.takeAssessmentButton.gameObject.activeSelf);

            // Includes inactive objects, since the skills list is collapsed until its chevron is
            // toggled.
            var skills = element.GetComponentsInChildren<TakeAssessmentIndividualSkill>(true);
            Assert.Equal(new[] { "Letter Names", "Letter Sounds" }, skills.Select(s => s.transform.Find("skillNameLabel").GetComponent<Text>().text).ToArray());
            var bar = skills[0].transform.Find("progressBarPanel/progressBar");
            Assert.Equal("PAUSED: December 05, 2026", bar.GetComponent<SkillProgressBar>().skillStateLabel.text);
            // The paused skill's slider is checked to three decimals. Being paused, it shows
            // resume and reset, while take stays hidden.
            Assert.Equal(0.4f, bar.GetComponent<Slider>().value, 3);
            Assert.True(skills[0].transform.Find("resumeAssessmentButton").gameObject.activeSelf);
            Assert.False(skills[0].transform.Find("takeAssessmentButton").gameObject.activeSelf);
            Assert.True(skills[0].transform.Find("resetButtonPanel").gameObject.activeSelf);
            // Not started: no bar, no reset.
            Assert.False(skills[1].transform.Find("progressBarPanel").gameObject.activeSelf);
            Assert.False(skills[1].transform.Find("resetButtonPanel").gameObject.activeSelf);
            Assert.True(skills[1].transform.Find("takeAssessmentButton").gameObject.activeSelf);
        }

        [Fact]
        public void J45_AMasterGroupWithNoAssessmentOfItsOwn_BothTabsListItsSkills()
        {
            ServeCopy(dir =>
            {
                // Both served replies lose group "10" under payload.group_assessments, leaving
                // skills whose group has no assessment of its own.
                foreach (var name in new[] { "user_get_assessment_info.json", "user_get_assessment_skill_results.json" })
                {
                    var file = Path.Combine(dir, "api", name);
                    var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
                    ((Newtonsoft.Json.Linq.JObject)json["payload"]["group_assessments"]).Remove("10");
                    File.WriteAllText(file, json.ToString());
                }
            });
            OpenScreen();
            // Both skills still appear on the assessments tab, and again on the results tab after
            // ShowTab(1).
            Assert.Equal(2, Navigation.GetComponentsInChildren<TakeAssessmentIndividualSkill>(true).Length);
            ShowTab(1);
            Assert.Equal(2, Navigation.GetComponentsInChildren<ResultAssessmentIndividualSkill>(true).Length);
        }

        [Fact]
        public void J46_ResultsTab_AttemptsBarsLabelsAndTheMoreToggle()
        {
            OpenScreen();
            ShowTab(1);
            var bars = Navigation.GetComponentInChildren<ResultComprehensiveAssessment>().GetComponentInChildren<ResultsBarControl>();
            // Newest first: 2 of 2 skills proficient, then 0 of 2; the third attempt hidden behind (more).
            Assert.Equal(new[] { "2 of 2", "0 of 2", "0 of 2" }, bars.GetComponentsInChildren<ResultSkillProgressBar>(true).Select(b => b.skillProgressLabel.text).ToArray());
            var labels = bars.transform.Find("labelsParent");
            Assert.Equal("Latest:", labels.GetChild(0).GetComponent<Text>().text);
            // Label 2 belongs to the hidden attempt and stays inactive until the (more) button
            // under label 1 is clicked.
            Assert.False(labels.GetChild(2).gameObject.activeSelf);

            Click(labels.GetChild(1).GetChild(0).GetComponent<Button>());
            Assert.True(labels.GetChild(2).gameObject.activeSelf);
            // After the toggle, label 1 shows its attempt's date and label 2's button reads
            // "(less)".
            Assert.Equal("2026-11-01", labels.GetChild(1).GetComponent<Text>().text);
            Assert.Equal("(less)", labels.GetChild(2).GetChild(0).GetComponent<Text>().text);

            // Each row shows only its own buttons: the completed assessment retake and assign; the skill
            // in progress resume; the one never started resume too, as the rows treat every status but STOP.
            string Shown(Component row) => string.Join(",", new[] { "m_takeAssessmentButton", "m_resumeAssessmentButton", "m_retakeAssessmentButton", "m_assignLessonsButton", "m_lessonProgressButton" }
                .Where(f => Field<Button>(row, f).gameObject.activeSelf).Concat(Field<GameObject>(row, "m_lessonCompleted").activeSelf ? new[] { "m_lessonCompleted" } : new string[0]));
            // The field names are listed in a fixed order, with m_lessonCompleted appended last,
            // so each row yields one comparable string of the controls it shows.
            Assert.Equal("m_retakeAssessmentButton,m_assignLessonsButton", Shown(Navigation.GetComponentInChildren<ResultComprehensiveAssessment>()));
            Assert.Equal(new[] { "m_resumeAssessmentButton", "m_resumeAssessmentButton" }, Navigation.GetComponentsInChildren<ResultAssessmentIndividualSkill>(true).Select(Shown).ToArray());
        }

        [Fact]
        public void J47_InfoPopups_TheScreensAndAnAssessmentsWithItsMarkup()
        {
            OpenScreen();
            // The screen's own info button opens an InfoModal and activates the modal canvas;
            // accepting it and stepping one frame closes it.
            Click(Field<Button>(Control, "m_infoButton"));
            Assert.IsType<InfoModal>(OpenModal());
            Assert.True(UILayer.Find().modalCanvas.activeSelf);
            Click(Accept(OpenModal()));
            Engine.Step();
            Assert.Null(OpenModal());

            Click(Navigation.GetComponentInChildren<TakeAssessmentListElement>().infoButton);
            var modal = Assert.IsType<AssessmentInfoModal>(OpenModal());
            // The message keeps its <b> markup as text; Trim removes surrounding whitespace before
            // comparing.
            Assert.Equal("How well <b>Reading Assessment</b> is known.", Field<TextMeshProUGUI>(modal, "m_messageText").text.Trim());
        }

        [Fact]
        public void J50_ResetAnAssessmentInProgress_ConfirmCancelsTheInstanceAndReloads()
        {
            OpenScreen();
            // The skills' list opened, then the reset of the one in progress.
            Navigation.Find("TakeAssessmentListElement(Clone)/IndividualList/IndividualHeader/Chevron").GetComponent<Toggle>().isOn = true;
            var skill = Navigation.GetComponentsInChildren<TakeAssessmentIndividualSkill>()[0];
            Click(skill.transform.Find("resetButtonPanel/resetButton").GetComponent<Button>());
            var confirm = Assert.IsType<ConfirmPopup>(OpenModal());
            // The confirmation shows the control's CONFIRM_RESET_MESSAGE.
            Assert.Equal(ParentAssessmentControl.CONFIRM_RESET_MESSAGE, confirm.m_message.text);
            int reloads = CallCount("requestApiPayload user_get_assessment_info");
            Click(Accept(confirm));
            // Waits for the reload triggered by the accept. The asserts then expect exactly one
            // cancel call and exactly one more info request.
            Engine.RunUntil(() => App.PendingRequests == 0 && CallCount("requestApiPayload user_get_assessment_info") > reloads, 300);
            Assert.Equal(1, CallCount("requestApiPayload user_cancel_assessment_instance"));
            Assert.Equal(reloads + 1, CallCount("requestApiPayload user_get_assessment_info"));
        }

        [Fact]
        public void J51_AssignLessons_MembersConfirmAndAssign_OthersAreOfferedMembership()
        {
            OpenScreen();
            ShowTab(1);
            var assign = Field<Button>(Navigation.GetComponentInChildren<ResultComprehensiveAssessment>(), "m_assignLessonsButton");
            Click(assign);
            var modal = Assert.IsType<AssignLessonsModal>(OpenModal());
            var skills = modal.GetComponentsInChildren<LessonListElement>();
            // Each skill header shows its name with the count of its lessons.
            Assert.Equal(new[] { "Letter Names (1)", "Letter Sounds (1)" }, skills.Select(l => l.headerLabel.text).ToArray());
            var lesson = skills[0].GetComponentInChildren<AssignedLesson>();
            Assert.Equal("The Alphabet", lesson.lessonLabel.text);
            // Every skill shows its name, and a skill opened its lessons' names; opening and closing leaves
            // assign shown and "assigned" hidden where lessons are unassigned.
            Assert.All(skills, l => Assert.True(l.headerLabel.gameObject.activeInHierarchy));
            // Expanding the second skill shows its lesson names. The first is collapsed and
            // reopened to check that its assign button stays shown and its "assigned" text stays
            // hidden.
            skills[1].Expand(true);
            Assert.True(skills[1].GetComponentInChildren<AssignedLesson>().lessonLabel.gameObject.activeInHierarchy);
            skills[0].Expand(false);
            skills[0].Expand(true);
            Assert.True(skills[0].assignLessonButton.gameObject.activeInHierarchy);
            Assert.False(Field<GameObject>(skills[0], "m_assignedText").activeInHierarchy);
            // The activities are read with inactive objects included; they are listed in their
            // order in the hierarchy.
            Assert.Equal(new[] { "Farm Song", "Zoo Song" }, lesson.GetComponentsInChildren<ActivityLesson>(true).Select(a => a.labelActivity.text).ToArray());

            // Not a member: the membership popup, whose accept opens the membership page.
            Click(skills[0].assignLessonButton);
            Engine.Step();
            var membership = Assert.IsType<MembershipModal>(OpenModal());
            // Its close button declines: nothing is assigned.
            Click(membership.transform.Find("CloseButton").GetComponent<Button>());
            Engine.Step();
            Assert.Null(OpenModal());
            // The assign modal is opened again so that the membership popup can be accepted this
            // time; accepting only logs OpenURL with MEMBERSHIP_URL, and no assign request is
            // made.
            Click(assign);
            Click(OpenModal().GetComponentsInChildren<LessonListElement>()[0].assignLessonButton);
            Engine.Step();
            membership = Assert.IsType<MembershipModal>(OpenModal());
            Click(Accept(membership));
            Assert.True(Logged("OpenURL " + LessonListElement.MEMBERSHIP_URL));
            Assert.Equal(0, CallCount("requestApiPayload user_assign_lesson"));

            // A member: the lessons confirmed, assigned, and the confirmation shown.
            App.SetSubscribedForTest(true);
            Engine.Step();
            Click(assign);
            Click(OpenModal().GetComponentsInChildren<LessonListElement>()[0].assignLessonButton);
            Engine.Step();
            var confirm = Assert.IsType<AssignLessonConfirmPopup>(OpenModal());
            Assert.Equal(new[] { "The Alphabet" }, confirm.GetComponentsInChildren<AssignLessonConfirmLessonName>().Select(n => n.text).ToArray());
            Click(Accept(confirm));
            Engine.RunUntil(() => App.PendingRequests == 0 && OpenModal() is ConfirmLessonAssignPopup, 300);
            Assert.Equal(1, CallCount("requestApiPayload user_assign_lesson"));
            Assert.IsType<ConfirmLessonAssignPopup>(OpenModal());
        }

        [Fact]
        public void J52_DetailedResults_TableBarAndLineGraphsAndTheAttempts()
        {
            OpenScreen();
            ShowTab(1);
            // The detailed-view button opens a ResultScreen, and one frame is stepped before
            // reading its content.
            Click(Field<Button>(Navigation.GetComponentInChildren<ResultComprehensiveAssessment>(), "m_detailedViewButton"));
            var window = Assert.IsType<ResultScreen>(OpenModal());
            Engine.Step();
            var content = Field<Transform>(window, "m_contentContainer");
            var attempts = window.GetComponentInChildren<RotateList>();
            // The oldest attempt first, as a table of its skills.
            Assert.Equal("Reading Assessment\t\t2026-10-01 10:00:00", attempts.selectedItem);
            string[] Cells() { return content.GetComponentsInChildren<Text>().Select(t => t.text).ToArray(); }
            // Each skill gives three cells: name, correct count of 4, and percentage, so 1 of 4
            // reads 25%.
            Assert.Equal(new[] { "Letter Names", "1 of 4", "25%", "Letter Sounds", "0 of 4", "0%" }, Cells());
            // m_prev moves to another attempt, giving 2 of 4 (50%) and 1 of 4 (25%).
            Click(Field<Button>(attempts, "m_prev"));
            Assert.Equal(new[] { "Letter Names", "2 of 4", "50%", "Letter Sounds", "1 of 4", "25%" }, Cells());

            // Bars of the attempt, then every attempt over time.
            Field<TabElement[]>(window, "m_tabElements")[1].tabButton.isOn = true;
            // The bar tab fills each skill's bar with the same fractions: 2/4 is 0.5 and 1/4 is
            // 0.25.
            Assert.Equal(new[] { 0.5f, 0.25f }, content.GetComponentsInChildren<Image>().Where(i => i.name == "Bar").Select(i => i.fillAmount).ToArray());
            Field<TabElement[]>(window, "m_tabElements")[2].tabButton.isOn = true;
            // The third tab's texts, read in hierarchy order through Cells.
            Assert.Equal(new[] { "87%", "37%", "12%" }, Cells());
        }

        /// <summary>
        /// The card currently shown by the builder; null between cards.
        /// </summary>
        Transform Card { get { return QuestionCardViewBuilder.instance.CurrentQuestionCard.transform; } }

        /// <summary>
        /// Holds the Submit button, the no-response toggle and the CanvasGroup that NextCard
        /// watches.
        /// </summary>
        Transform CardController { get { return QuestionCardViewBuilder.instance.questionCardController.transform; } }

        /// <summary>
        /// The "n of m" text in the progress panel.
        /// </summary>
        static string Progress { get { return GameObject.Find("QuestionCardProgressPanel").transform.Find("progressNumber").GetComponent<Text>().text; } }

        /// <summary>
        /// The parameters of the Gate's pending request, read right after a submit, skip or confirm
        /// to check what was sent.
        /// </summary>
        static string Sent { get { return Gate.Find().pendingJsonParams; } }

        /// <summary>The completed reading assessment started again from its retake button: confirmed, then the intro accepted.</summary>
        void StartAssessment()
        {
            OpenScreen();
            Click(Navigation.GetComponentInChildren<TakeAssessmentListElement>().comprehensiveAssessment.retakeAssessmentButton);
            Click(Accept(OpenModal()));
            Engine.RunUntil(() => App.PendingRequests == 0 && OpenModal() is IntroPopup, 600);
            Click(Accept(OpenModal()));
            NextCard(null);
        }

        /// <summary>Frames until a new card has faded in.</summary>
        void NextCard(GameObject previous)
        {
            Engine.RunUntil(() => App.PendingRequests == 0 && QuestionCardViewBuilder.instance.CurrentQuestionCard != null
                && QuestionCardViewBuilder.instance.CurrentQuestionCard != previous && CardController.GetComponent<CanvasGroup>().interactable, 600);
        }

        /// <summary>
        /// Clicks the controller's Submit; the request it makes is read afterwards through Sent.
        /// </summary>
        void Submit()
        {
            var card = QuestionCardViewBuilder.instance.CurrentQuestionCard;
            Click(CardController.Find("Submit").GetComponent<Button>());
        }

        [Fact]
        public void J48_StartAnAssessment_ConfirmIntroAndTheFirstCardFromTheScreenAndBundle()
        {
            OpenScreen();
            Click(Navigation.GetComponentInChildren<TakeAssessmentListElement>().comprehensiveAssessment.retakeAssessmentButton);
            var confirm = Assert.IsType<ConfirmPopup>(OpenModal());
            // The confirmation names the preselected child, and accepting it makes one start
            // request before the intro popup appears.
            Assert.Equal("Are you sure you want to do this assessment with Ann?", confirm.m_message.text);
            Click(Accept(confirm));
            Engine.RunUntil(() => App.PendingRequests == 0 && OpenModal() is IntroPopup, 600);
            Assert.Equal(1, CallCount("requestApiPayload user_start_assessment"));
            Assert.Equal("Let's begin.", OpenModal().m_messagePro.text);
            Click(Accept(OpenModal()));
            NextCard(null);

            // The screen's question and answers, with the pictures of the skill's bundle.
            Assert.Equal("Which picture starts with <b>A</b> ?", Card.Find("text").GetComponent<Text>().text);
            Assert.Equal("q_letter_a", Card.Find("image").GetComponent<Image>().sprite.name);
            // Each answer is checked as its text paired with the sprite name that was loaded from
            // the skill's bundle.
            Assert.Equal(new[] { "apple:a_apple", "ball:a_ball", "cat:a_cat" },
                Card.GetComponentsInChildren<AnswerView>().Select(a => a.transform.Find("text").GetComponent<Text>().text + ":" + a.transform.Find("image").GetComponent<Image>().sprite.name).ToArray());
            Assert.Equal("1 of 3", Progress);
        }

        /// <summary>A skill's button in the opened skills list, confirmed; then the intro accepted and the card in.</summary>
        void OpenSkill(int index, string button, string sent)
        {
            OpenScreen();
            Navigation.Find("TakeAssessmentListElement(Clone)/IndividualList/IndividualHeader/Chevron").GetComponent<Toggle>().isOn = true;
            Click(Navigation.GetComponentsInChildren<TakeAssessmentIndividualSkill>()[index].transform.Find(button).GetComponent<Button>());
            Click(Accept(OpenModal()));
            Engine.Step();
            Assert.Equal(sent, Sent);
            Engine.RunUntil(() => App.PendingRequests == 0 && OpenModal() is IntroPopup, 600);
            Click(Accept(OpenModal()));
            NextCard(null);
        }

        [Fact]
        public void J48_ResumeAPausedAssessment()
        {
            // Resume of the paused skill sends a single string id in a JSON array.
            OpenSkill(0, "resumeAssessmentButton", "[\"501\"]");
            Assert.Equal(1, CallCount("requestApiPayload user_resume_assessment"));
            // Its current card, the second of its two.
            Assert.Equal("Which letter is B?", Card.Find("text").GetComponent<Text>().text);
            Assert.Equal("2 of 2", Progress);
        }

        [Fact]
        public void J48_StartAnotherAssessment_ItsOwnScreenAndAChoiceOfWordsSent()
        {
            // Starting the unstarted skill sends two string ids.
            OpenSkill(1, "takeAssessmentButton", "[\"1\",\"102\"]");
            Assert.Equal("Which letter says mmm?", Card.Find("text").GetComponent<Text>().text);

            // J49: words to choose from, one chosen and sent for this instance.
            var answers = Card.GetComponentsInChildren<AnswerView>();
            Assert.Equal(new[] { "M", "S" }, answers.Select(a => a.transform.Find("text").GetComponent<Text>().text).ToArray());
            answers[0].transform.Find("boolUserInput").GetComponent<Toggle>().isOn = true;
            Submit();
            // The payload is the instance id followed by a list of answers, each with its question
            // id, answer id and response; for a choice the response is true.
            Assert.Equal("[602,[{\"question_id\":851,\"answer_id\":951,\"answer_response\":true,\"type\":\"\"}]]", Sent);
            // This instance has only this card, so one submit is enough for the complete popup.
            Engine.RunUntil(() => App.PendingRequests == 0 && OpenModal() is PACompletePopup, 600);
            Assert.IsType<PACompletePopup>(OpenModal());
        }

        [Fact]
        public void J49_AnswerEveryScreen_TheAnswersAsSentThenCompleteBackToTheResults()
        {
            StartAssessment();
            // An image choice: the answer's id, selected.
            Card.GetComponentsInChildren<AnswerView>()[0].transform.Find("boolUserInput").GetComponent<Toggle>().isOn = true;
            var card = QuestionCardViewBuilder.instance.CurrentQuestionCard;
            Submit();
            // An image choice is sent as answer_response true under instance 600.
            Assert.Equal("[600,[{\"question_id\":801,\"answer_id\":901,\"answer_response\":true,\"type\":\"\"}]]", Sent);
            NextCard(card);

            // A text answer: the typed word.
            Assert.Equal("2 of 3", Progress);
            Card.GetComponentInChildren<InputField>().text = "B";
            card = QuestionCardViewBuilder.instance.CurrentQuestionCard;
            Submit();
            // A typed answer is sent as answer_response holding the typed text.
            Assert.Equal("[600,[{\"question_id\":811,\"answer_id\":911,\"answer_response\":\"B\",\"type\":\"\"}]]", Sent);
            NextCard(card);

            // Drag and drop: each picture onto its letter.
            var questions = Card.GetComponentsInChildren<QuestionCardView>().Where(q => q.transform != Card).ToArray();
            for (int i = 0; i < 2; i++)
            {
                // Picture i of question i is dragged: begin drag, drop on that question's image,
                // end drag, all with the same event data.
                var picture = questions[i].GetComponentsInChildren<DragHandler>()[i].gameObject;
                var data = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(picture, data, ExecuteEvents.beginDragHandler);
                ExecuteEvents.Execute(questions[i].transform.Find("image").gameObject, data, ExecuteEvents.dropHandler);
                ExecuteEvents.Execute(picture, data, ExecuteEvents.endDragHandler);
            }
            Submit();
            // Both matched questions appear in the sent JSON with their answer ids.
            Assert.Contains("\"question_id\":821,\"answer_id\":921", Sent);
            Assert.Contains("\"question_id\":822,\"answer_id\":922", Sent);

            // Completed: the popup, then the results tab with this assessment open.
            Engine.RunUntil(() => App.PendingRequests == 0 && OpenModal() is PACompletePopup, 600);
            Assert.Equal("ASSESSMENT COMPLETE", ((PACompletePopup)OpenModal()).m_apCompleteText.text);
            Click(Accept(OpenModal()));
            // Accepting the complete popup closes the experience; ten frames later the control has
            // the results tab (1) selected with result 100 expanded.
            Engine.RunUntil(() => App.PendingRequests == 0 && GameObject.Find("ParentAssessmentMVC") == null, 600);
            Engine.RunFrames(10);
            Assert.Equal(1, Field<int>(Control, "m_currentTab"));
            Assert.Equal(100, Field<int>(Control, "m_expandedResultId"));
        }

        [Fact]
        public void J49_SkipASkill_ThenCancelFromTheBackButton()
        {
            StartAssessment();
            var card = QuestionCardViewBuilder.instance.CurrentQuestionCard;
            Click(GameObject.Find("SkipButton").GetComponent<Button>());
            Click(Accept(Assert.IsType<SkipSkillPopup>(OpenModal())));
            // A skip sends only the instance id, with no answers.
            Assert.Equal("[600]", Sent);
            NextCard(card);
            Assert.Equal(1, CallCount("requestApiPayload user_skip_assessment_skill"));
            // The next skill's first card, the skill left behind kept as the previous one.
            Assert.Equal("3 of 3", Progress);
            Assert.Equal(201, AssessmentPayloadData.Instance.PreviousSkillID);

            // Back asks first; accepting closes the experience and reloads the assessments.
            int reloads = CallCount("requestApiPayload user_get_assessment_info");
            // The back event does not close the experience at once; it first opens
            // CancelSkillPopup.
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Engine.Step();
            Click(Accept(Assert.IsType<CancelSkillPopup>(OpenModal())));
            // Accepting the cancel removes ParentAssessmentMVC and makes one more assessment-info
            // request.
            Engine.RunUntil(() => App.PendingRequests == 0 && GameObject.Find("ParentAssessmentMVC") == null, 600);
            Assert.Null(GameObject.Find("ParentAssessmentMVC"));
            Assert.Equal(reloads + 1, CallCount("requestApiPayload user_get_assessment_info"));
        }

        [Fact]
        public void Cards_NoResponseIsSentAsSuch()
        {
            StartAssessment();
            Assert.True(CardController.Find("isNoResponse").gameObject.activeSelf);
            CardController.Find("isNoResponse").GetComponent<Toggle>().isOn = true;
            Submit();
            // A no-response answer is sent with the question id and type "no_response" only,
            // without answer_id or answer_response.
            Assert.Equal("[600,[{\"question_id\":801,\"type\":\"no_response\"}]]", Sent);
        }

        [Fact]
        public void Cards_APictureMissingFromTheBundleCancelsTheAssessment()
        {
            ServeCopy(dir =>
            {
                var bundle = Path.Combine(dir, "cdn", "bundles", "android", "assessment_skill_201.unity3d");
                // The bundle is edited as text so its sprite named a_cat is renamed, and the first
                // card's picture is no longer found.
                File.WriteAllText(bundle, File.ReadAllText(bundle).Replace("\"m_name\": \"a_cat\"", "\"m_name\": \"a_cow\""));
            });
            OpenScreen();
            Click(Navigation.GetComponentInChildren<TakeAssessmentListElement>().comprehensiveAssessment.retakeAssessmentButton);
            Click(Accept(OpenModal()));
            Engine.RunUntil(() => App.PendingRequests == 0 && OpenModal() is IntroPopup, 600);
            Click(Accept(OpenModal()));
            // The missing texture is logged and the experience closes, instead of a card being
            // shown.
            Engine.RunUntil(() => App.PendingRequests == 0 && GameObject.Find("ParentAssessmentMVC") == null, 600);
            Assert.True(Logged("Error on loding texture from asset bundle"));
            Assert.Null(GameObject.Find("ParentAssessmentMVC"));
        }

        [Fact]
        public void Replies_AnEmptyReplyIsSentAgain_AndSkillsWithNoQuestionsAreLeftOut()
        {
            // The family's first answer is empty (the server does not answer): asked again until it comes.
            int asked = 0;
            // The family reply is moved out of the api folder, so the first requests get no
            // answer.
            var dir = ServeCopy(d => File.Move(Path.Combine(d, "api", "user_get_family_info.json"), Path.Combine(d, "family.json")));
            // Runs every frame. Once at least two family requests have been made, it moves the
            // file back, and asked++ makes sure it does so only once.
            System.Action restore = () => { if (CallCount("requestApiPayload user_get_family_info") > 1 && asked++ == 0) File.Move(Path.Combine(dir, "family.json"), Path.Combine(dir, "api", "user_get_family_info.json")); };
            Engine.OnFrame += restore;
            // The frame hook is removed in finally even if OpenScreen throws, so it can't run in
            // later frames.
            try { OpenScreen(); } finally { Engine.OnFrame -= restore; }
            // At least two family requests show that the empty reply was asked for again; child
            // "1" is still preselected.
            Assert.True(CallCount("requestApiPayload user_get_family_info") >= 2);
            Assert.Equal("1", Field<string>(Control, "m_currentChildID"));

            var results = Field<CYDAVIK.Core.V1.WebServices.AssessmentSkillResultInfoPayload>(Control, "m_resultsInfo");
            // Only skill ids 201 and 202 remain, in that order, in the skill results of instance
            // 301.
            Assert.Equal(new[] { "201", "202" }, results.m_instanceInfo["301"].m_skillResults.Keys.ToArray());
        }
    }
}
