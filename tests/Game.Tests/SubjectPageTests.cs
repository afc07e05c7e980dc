using System.IO;
using System.Linq;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.SubjectPage;
using CYDAVIK.SubjectPage.ActivityGroup;
using NativeHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using PageCategory = CYDAVIK.SubjectPage.SubjectPageCategory;

namespace Game.Tests
{
    /// <summary>
    /// The subject page: loading by id, categories, tiles, the session, grade choice and
    /// hold-to-hear.
    /// </summary>
    public class SubjectPageTests : StartupTest
    {
        /// <summary>The app opened on its native home, then the subject page asked for by id, as the phone app does.</summary>
        SubjectPageController OpenPage(string id = "music")
        {
            StartApp("Native");
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{\"id\":\"" + id + "\"}}");
            return Booted();
        }

        /// <summary>Frames until the page that is loading has its activities.</summary>
        SubjectPageController Booted()
        {
            // The count is taken first, so a "Download completed!" from an earlier page does not
            // end the wait.
            int loaded = Engine.Log.Count(l => l.Contains("Download completed!"));
            Engine.RunUntil(() => Engine.Log.Count(l => l.Contains("Download completed!")) > loaded && App.PendingRequests == 0, 3000);
            Engine.RunFrames(40);
            return Object.FindObjectOfType<SubjectPageController>();
        }

        /// <summary>
        /// Down, up and click all happen in one frame, so this never counts as a hold.
        /// </summary>
        static void Tap(Component target)
        {
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target.gameObject, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Thirty frames between down and up make this a hold.
        /// </summary>
        static void Hold(Component target)
        {
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            Engine.RunFrames(30);
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        }

        /// <summary>
        /// FindObjectsOfType returns no set order, so the tabs are sorted by sibling index to get
        /// the on-screen order.
        /// </summary>
        static PageCategory[] Categories { get { return Object.FindObjectsOfType<PageCategory>().OrderBy(c => c.transform.GetSiblingIndex()).ToArray(); } }
        static PageCategory Category(string label) { return Categories.First(c => c.CategoryName == label); }
        /// <summary>
        /// Tile labels in the Grid, in hierarchy order.
        /// </summary>
        static string[] Tiles { get { return GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>().Select(b => b.transform.Find("Group/Label").GetComponent<Text>().text).ToArray(); } }

        [Fact]
        public void J26_PageBootAndData_LoadsNavigationBundleAudioPagesAndPlayCounts()
        {
            var controller = OpenPage();
            Assert.Equal("en-tk-mu-kind", controller.gateKey);
            Assert.Equal("Kindergarten", controller.gradeKey);
            Assert.Equal("T-K Classroom", controller.classroomKey);
            Assert.NotNull(GameObject.Find("SubjectPage(Clone)"));
            Assert.NotNull(SpriteStorage.Instance["songs_icon_off"]);
            Assert.Equal("/audio/silence.wav", controller.audioPaths["abc-songs"]);
            // The ids are sorted because the payloads arrive in any order.
            Assert.Equal(new[] { "102", "111", "112" }, ActivityManager.Instance.ActivityGroupPayloads.Select(p => p.m_pageId).OrderBy(p => p).ToArray());
            var songs = ActivityManager.Instance.ActivityGroupPayloads.First(p => p.m_pageId == "111");
            Assert.Equal(2, songs.m_activityInfo["11"].m_playCount);
            Assert.Equal("toggleProgressIndicator False", App.Calls.Last(c => c.StartsWith("toggleProgressIndicator")));
        }

        [Fact]
        public void J26_PageInChinese_BuildsAndHidesItsProgressIndicator()
        {
            StartApp("Native");
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{\"id\":\"music\",\"user_language\":\"zhs\"}}");
            // The language manager is shared, so en_US is restored even when an assert fails.
            try
            {
                Booted();
                Assert.NotEmpty(GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>());
                Assert.Equal("toggleProgressIndicator False", App.Calls.Last(c => c.StartsWith("toggleProgressIndicator")));
                Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
            }
            finally { Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.SelectLanguage(Core.Localization.LinguaFranca.Runtime.Language.en_US); }
        }

        /// <summary>
        /// Null when the plain text is shown. Otherwise it is the name of the label picture.
        /// </summary>
        static string Label(Component tab) { return tab.transform.Find("Text").gameObject.activeSelf ? null : tab.transform.Find("TextImage").GetComponent<Image>().sprite.name; }

        [Fact]
        public void J26_InternationalMarket_LabelPicturesFollowTheLanguageAndAnUnknownIdIsLogged()
        {
            StartApp("Native");
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{\"id\":\"music\",\"market\":\"cn\"}}");
            var controller = Booted();
            Assert.Equal("zhs-tk-mu", controller.gateKey);
            // In the cn market the pictures stay English until the user language is set.
            Assert.Equal(new[] { "songs_text_en", "chants_text_en", "keyboard_text_en" }, Categories.Select(Label).ToArray());
            Assert.Equal("abcsongs_text_en", Label(Category("Songs").SubCategories[0]));
            Assert.Contains(App.Calls, c => c.StartsWith("trackPageView") && c.Contains("\"pageDetail\":\"native member::native classroom::native music::native songs\""));
            try
            {
                // The finally below switches back to English, so later steps and tests do not
                // inherit Chinese.
                PhoneApp.SendMessageToGame("SetUserLanguage", "zhs");
                Engine.RunFrames(3);
                Assert.Equal("songs_text_cn", Label(Category("Songs")));
                Assert.Equal("abcsongs_text_cn", Label(Category("Songs").SubCategories[0]));
                Assert.Equal("zhs-fi-mu_text_cn", GameObject.Find("SubjectPage(Clone)").transform.Find("Header/TextImage").GetComponent<Image>().sprite.name);
            }
            finally { PhoneApp.SendMessageToGame("SetUserLanguage", "en"); }
            Engine.RunFrames(3);
            Assert.Equal("songs_text_en", Label(Category("Songs")));
            Tap(GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>()[0]);
            Engine.Step();
            Assert.Contains("navigate /html5/abc/activity/11", App.Calls);

            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{\"id\":\"puzzles\",\"market\":\"cn\"}}");
            // An unknown id only logs. The wait ends on the page-view message, and no exception
            // may follow.
            Engine.RunUntil(() => Logged("Cannot log page view without a selected category"), 3000);
            Assert.True(Logged("The id puzzles was not found in the category definitions. Cannot load subject page"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
        }

        [Fact]
        public void J38_ActivityGroupPopup_ItsCloseButtonClosesIt()
        {
            OpenPage();
            Tap(GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>()[1]);
            Engine.RunUntil(() => CategoryPopUp.Find() != null && App.PendingRequests == 0, 500);
            CategoryPopUp.Find().transform.Find("CloseButton").GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Engine.Step();
            Assert.Null(CategoryPopUp.Find());
        }

        [Fact]
        public void J27_PageBuildAndChoice_BuildsTheTabsShowsActivitiesAndKeepsTheSession()
        {
            var controller = OpenPage();
            Assert.Equal(new[] { "Songs", "Chants", "Keyboard" }, Categories.Select(c => c.CategoryName).ToArray());
            Assert.True(Category("Songs").selected);
            Assert.Equal(new[] { "ABC Songs", "Number Songs" }, Category("Songs").SubCategories.Select(s => s.SubcategoryName).ToArray());
            Assert.Equal(new[] { "Alphabet Song", "Animal Songs " }, Tiles);
            Assert.Contains(App.Calls, c => c.StartsWith("trackPageView") && c.Contains("native songs-abc songs-kindergarten"));

            Tap(Category("Songs").SubCategories[1]);
            Engine.RunFrames(3);
            Assert.Equal(new[] { "Counting Song" }, Tiles);

            Tap(Category("Chants"));
            Engine.RunFrames(3);
            Assert.Equal(new[] { "Clap Chant", "Rhyme Time" }, Tiles);
            Assert.False(Category("Songs").selected);
            // The session is stored under the gate key, and it keeps the API key of the chosen
            // category.
            var session = Object.FindObjectOfType<SessionManager>().LoadSessionData("en-tk-mu-kind");
            Assert.Equal("en-tk-mu-ch-kind", session.SelectedCategory);

            // The next visit opens on the kept category.
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{\"id\":\"music\"}}");
            Booted();
            Assert.True(Category("Chants").selected);
            Assert.Equal(new[] { "Clap Chant", "Rhyme Time" }, Tiles);
        }

        [Fact]
        public void J28_StartAnActivity_TileGroupPopupFreeDrawAndKeyboard()
        {
            OpenPage();
            var tiles = GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>();
            Tap(tiles[0]);
            Engine.Step();
            Assert.Contains("navigate /html5/abc/activity/11", App.Calls);
            Assert.Equal("/html5/abc/subject_pages", App.Cookies["continueTo"]);
            Assert.Equal("en-tk-mu-so-kind", Object.FindObjectOfType<SessionManager>().LoadSessionData("en-tk-mu-kind").SelectedCategory);

            // An aggregate opens the activity-group popup (J38): tiles with label, stars, icon; back closes it.
            Tap(tiles[1]);
            Engine.RunUntil(() => CategoryPopUp.Find() != null && CategoryPopUp.Find().GetComponentsInChildren<ActivityButton>().Length == 2 && App.PendingRequests == 0, 500);
            Engine.RunFrames(5);
            var popup = CategoryPopUp.Find();
            var popupTiles = popup.GetComponentsInChildren<ActivityButton>();
            Assert.Equal("Animal Songs ", popup.transform.Find("Header").GetComponent<Text>().text);
            Assert.Equal("3", popupTiles[0].transform.Find("Group/StarCount").GetComponent<Text>().text);
            Assert.Equal(3, popupTiles[0].GetComponentInChildren<Animator>().GetInteger("ID"));
            Engine.RunUntil(() => popupTiles[0].transform.Find("Group/Preview").GetComponent<Image>().sprite != null, 300);
            // The preview picture downloads after the popup opens, hence the wait before checking
            // its width.
            Assert.Equal(16, popupTiles[0].transform.Find("Group/Preview").GetComponent<Image>().sprite.texture.width);
            // The phone app's back event closes the popup.
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Engine.Step();
            Assert.Null(CategoryPopUp.Find());

            // The keyboard category opens the keyboard.
            Tap(Category("Keyboard"));
            Engine.RunUntil(() => GameObject.Find("Keyboard") != null, 1000);
            Assert.NotNull(GameObject.Find("Keyboard").GetComponent<Keyboard>());
            Assert.Empty(GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>());

            // Free draw on the art page.
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{\"id\":\"art\"}}");
            Booted();
            Tap(Category("Free Draw"));
            Engine.Step();
            Assert.Contains("navigate /html5/color/painter", App.Calls);
        }

        [Fact]
        public void J29_ChangeGrade_TheMenuSlidesInAndAGradeReloadsThePage()
        {
            OpenPage();
            var grade = GameObject.Find("Grade").GetComponent<Button>();
            var menu = Object.FindObjectOfType<GradeSelectorMenu>();
            Tap(grade);
            Engine.RunFrames(40);
            // An anchored position of zero means the menu has slid fully in.
            Assert.Equal(Vector2.zero, ((RectTransform)menu.transform).anchoredPosition);
            Assert.Equal(1, App.Calls.Count(c => c.Contains("linkClick")));
            var choices = menu.GetComponentsInChildren<GradeSelectButton>();
            Assert.Equal(new[] { "pres", "prek", "kind" }, choices.Select(c => Field<string>(c, "m_gradePrefix")).ToArray());

            // J43: its close button slides it out without a choice; shown again, a grade reloads the page.
            menu.transform.Find("CloseButton").GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Engine.RunFrames(40);
            Assert.NotEqual(Vector2.zero, ((RectTransform)menu.transform).anchoredPosition);
            Assert.DoesNotContain("navigateScene SubjectPageMain", App.Calls);
            Tap(grade);
            Engine.RunFrames(40);

            // The choice asks for the scene and stores the new id on the gate. The page reloads
            // only once the phone app answers with Navigate.
            Tap(choices[0]);
            Assert.Contains("navigateScene SubjectPageMain", App.Calls);
            Assert.Equal("en-tk-mu-pres", Gate.Find().navigationPendingId);
            PhoneApp.SendMessageToGame("Navigate", "SubjectPageMain");
            var controller = Booted();
            Assert.Equal("Preschool", controller.gradeKey);
            Assert.Equal("en-tk-mu-so-pres", Categories[0].APIKey);
            Assert.Equal("en-tk-mu-kb-pres", Categories.Last().APIKey);
        }

        [Fact]
        public void J30_HoldToHear_CategorySubcategoryAndActivityPlayTheirSound()
        {
            OpenPage();
            var server = Server.Url + "/cdn";
            Hold(Category("Chants"));
            Hold(Category("Songs").SubCategories[0]);
            Hold(GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>()[0]);
            Engine.RunFrames(20);
            // The third word of each addSound call is the URL.
            var added = App.Calls.Where(c => c.StartsWith("addSound")).Select(c => c.Split(' ')[2]).ToArray();
            Assert.Contains(server + "/audio/silence.wav", added);
            Assert.Contains(server + "/artwork/sounds/11.wav", added);
            // Category, subcategory and activity each add one sound from the server.
            Assert.Equal(3, added.Count(a => a.StartsWith(server)));
            Assert.Equal(3, CallCount("playSound"));
            // A hold is not a tap: the category stays as it was.
            Assert.True(Category("Songs").selected);
        }

        [Fact]
        public void SubjectPage_AFailedPageFileAnEmptySessionAndAGradeNotInTheList()
        {
            // One page file fails to load. The rest must still finish loading.
            ServeCopy(dir => File.Delete(Path.Combine(dir, "cdn", "pages", "112.json")));
            StartApp("Native");
            // Opened from inside the game, as a classroom hotspot does: the gate holds the page and its grade.
            Gate.Find().navigationPendingId = "en-tk-mu-kind";
            // The values are, in order: classroom, an empty string, language and grade.
            Gate.Find().navigationPendingJsonParams = "[\"T-K Classroom\",\"\",\"en\",\"2nd Grade\"]";
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{}}");
            Engine.RunUntil(() => Categories.Length > 0 && App.PendingRequests == 0, 3000);
            Engine.RunFrames(40);

            // A page file that does not load: logged, and the loading still ends with the pages that did.
            Assert.True(Logged("Request state isn't valid!"));
            Assert.True(Logged("Download completed!"));
            Assert.NotEmpty(GameObject.Find("Grid").GetComponentsInChildren<ActivityButton>());
            // No session kept yet: the first category is the one shown.
            Assert.Null(Object.FindObjectOfType<SessionManager>().LoadSessionData("en-tk-mu-kind"));
            // With no session kept, every category is built and the first is the one shown.
            Assert.Equal(3, Categories.Length);
            // A grade the page does not know hides the grade button.
            Assert.Equal("2nd Grade", Object.FindObjectOfType<SubjectPageController>().gradeKey);
            Assert.False(GameObject.Find("SubjectPage(Clone)").transform.Find("Header/Grade").gameObject.activeSelf);
        }
    }
}
