/*
 * Tests of the student homepage built from the served homepage_build data: its layout, buttons,
 * carousels, welcome intro and fallbacks. OpenHomepage starts the app and adds an EventSystem so
 * the pointer helpers have an EventSystem.current. It then waits for the homepage instance and for
 * idle requests, navigates to the homepage if the app started elsewhere, and waits until the
 * homepage is the shown persistent scene. Press and Swipe send pointer and drag events through
 * ExecuteEvents and step the engine. The assertions read the phone app's recorded calls and
 * cookies as well as the scene objects.
 */
using System.IO;
using System.Linq;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Classroom.V1;
using CYDAVIK.StudentHomepage.V1;
using GAF.Core;
using NativeHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StudentHomepageTests : StartupTest
    {
        /// <summary>The start-up on the given page; once the homepage is built, the homepage shown.</summary>
        StudentHomepage OpenHomepage(string startOn = "StudentHomepageMain")
        {
            StartApp(startOn);
            // Without this object EventSystem.current would be null for the PointerEventData the
            // helpers create.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // The homepage instance can exist while another scene is shown; the wait also needs
            // the phone app's requests to settle.
            Engine.RunUntil(() => StudentHomepageControl.homepageInstance != null && App.PendingRequests == 0, 3000);
            // Started on another page, the homepage is already built but not shown, so only this
            // Navigate brings it forward.
            if (startOn != "StudentHomepageMain") PhoneApp.SendMessageToGame("Navigate", "StudentHomepageMain");
            Engine.RunUntil(() => App.PendingRequests == 0 && ShownPersistentScene() == "StudentHomepageMain", 3000);
            // Ten more frames let the shown page settle before the caller checks it.
            Engine.RunFrames(10);
            return StudentHomepageControl.homepageInstance;
        }

        /// <summary>
        /// Looks the button up through StudentHomepageButtonViewController.Find, so the button of
        /// that type must exist in the built page.
        /// </summary>
        static GameObject ButtonOf(StudentHomepageButtonType type) { return StudentHomepageButtonViewController.Find(type).gameObject; }

        /// <summary>
        /// The tests compare this sprite's name to tell which teacher art the build picked.
        /// </summary>
        static Sprite CharacterOf(StudentHomepageButtonType type) { return ButtonOf(type).transform.Find("Character").GetComponent<Image>().sprite; }

        static void Press(GameObject button, int frames = 1, float moveX = 0)
        {
            // The press data starts at position zero, so moveX is the distance moved before
            // release. In the MAP test, 40 counts as a swipe and 20 as a tap.
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(button, data, ExecuteEvents.pointerDownHandler);
            // The held frames set the press length; 30 frames is enough for the ZOO button to
            // treat it as a hold.
            Engine.RunFrames(frames);
            data.position = new Vector2(moveX, 0);
            ExecuteEvents.Execute(button, data, ExecuteEvents.pointerUpHandler);
            // One step after release lets the tap or hold handling run before the caller asserts.
            Engine.Step();
        }

        static ScrollSnapRect Carousel(StudentHomepageButtonType type) { return ButtonOf(type).GetComponentInChildren<ScrollSnapRect>(); }

        /// <summary>A quick swipe of the carousel's pages by dx, as the scroll rect moves them, held there for the given frames.</summary>
        static void Swipe(ScrollSnapRect carousel, float dx, int heldFrames = 0)
        {
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(carousel.gameObject, data, ExecuteEvents.beginDragHandler);
            // A first drag event with no movement comes before the Step, and the moving drag
            // follows in the next frame.
            ExecuteEvents.Execute(carousel.gameObject, data, ExecuteEvents.dragHandler);
            Engine.Step();
            // The whole dx arrives in one drag event, which makes the swipe quick. In J41 a
            // positive 200 moved from page 1 back to page 0; in the threshold test a negative dx
            // moves forward.
            data.delta = new Vector2(dx, 0);
            ExecuteEvents.Execute(carousel.gameObject, data, ExecuteEvents.dragHandler);
            data.delta = Vector2.zero;
            // Zero-delta drags, one per held frame, keep the pointer in place while the time
            // between press and release grows.
            for (int i = 0; i < heldFrames; i++) { Engine.Step(); ExecuteEvents.Execute(carousel.gameObject, data, ExecuteEvents.dragHandler); }
            ExecuteEvents.Execute(carousel.gameObject, data, ExecuteEvents.endDragHandler);
            // Sixty frames let the snap finish before currentPage or the dots are read.
            Engine.RunFrames(60);
        }

        static Color[] Dots(StudentHomepageButtonType type)
        {
            // Dot colours in hierarchy order. J41 expects white for the current page and gray for
            // the others, e.g. page 1 of 2 gives gray, white.
            return ButtonOf(type).transform.Find("Dots").GetComponentsInChildren<Image>().Select(i => i.color).ToArray();
        }

        [Fact]
        public void J40_BuildHomepage_TheLayoutAndEachButtonFromTheServersBuild()
        {
            var page = OpenHomepage();
            // The homepage_build payload is requested through the phone app, with that name given
            // as both arguments.
            Assert.Contains("requestApiPayload homepage_build homepage_build", App.Calls);
            // The Clone suffix shows that the layout was instantiated from a prefab.
            Assert.Equal("StudentHomepageLayoutUI(Clone)", page.name);
            Assert.True(page.gameObject.activeInHierarchy);
            // Level 7 is first grade; the teacher of the build picks the classroom's character.
            Assert.Equal(StudentHomepage.School.FIRST_GRADE, page.m_schoolType);
            Assert.Equal("teacher_1_black_images_student_homepage", CharacterOf(StudentHomepageButtonType.CLASSROOM).name);
            // Every button behaviour in the page must have been given its view.
            foreach (var behaviour in page.GetComponentsInChildren<StudentHomepageButtonBehaviour>())
                Assert.NotNull(behaviour.view);
        }

        [Fact]
        public void J40_ServerFailing_TheLocalStudentHomepageInfoIsUsed()
        {
            // With homepage_build.json gone the request fails and the local info is loaded
            // instead, as the log line shows. That info gives PRE_K and the white teacher art.
            ServeCopy(dir => File.Delete(Path.Combine(dir, "api", "homepage_build.json")));
            var page = OpenHomepage();
            Assert.True(Logged("Requesting local JSON"));
            Assert.Equal(StudentHomepage.School.PRE_K, page.m_schoolType);
            Assert.Equal("teacher_k_white_images_student_homepage", CharacterOf(StudentHomepageButtonType.CLASSROOM).name);
        }

        [Fact]
        public void J41_HomepageButtons_TapHoldCarouselAndTheBuildsItems()
        {
            OpenHomepage();
            // The build's items: the featured activity's points and picture, one page per news and thing to do.
            Assert.Equal("+25", ButtonOf(StudentHomepageButtonType.FEATURED_ACTIVITIES).transform.Find("Ticket/Label").GetComponent<Text>().text);
            // The featured activity's ticket is shown and its background has a picture.
            Assert.True(ButtonOf(StudentHomepageButtonType.FEATURED_ACTIVITIES).transform.Find("Ticket").gameObject.activeSelf);
            Assert.NotNull(ButtonOf(StudentHomepageButtonType.FEATURED_ACTIVITIES).transform.Find("Background").GetComponent<Image>().sprite);
            foreach (var type in new[] { StudentHomepageButtonType.WHATSNEW, StudentHomepageButtonType.THINGS_TO_DO })
            {
                var pages = ButtonOf(type).transform.Find("Scroll/Pages");
                // Two pages each, every Picture image has a sprite, and there is one dot per page.
                Assert.Equal(2, pages.childCount);
                Assert.All(pages.GetComponentsInChildren<Image>().Where(i => i.name == "Picture"), i => Assert.NotNull(i.sprite));
                Assert.Equal(2, Dots(type).Length);
            }

            // A hold plays the button's audio and does not navigate.
            int sounds = CallCount("addSound");
            // Held for 30 frames, the ZOO button adds exactly one sound and never asks the phone
            // app to navigate.
            Press(ButtonOf(StudentHomepageButtonType.ZOO), 30);
            Assert.Equal(sounds + 1, CallCount("addSound"));
            Assert.Equal(0, CallCount("navigate /html5/abc/zoo"));

            // The carousel: the arrow and a swipe move a page, the dots follow.
            var carousel = Carousel(StudentHomepageButtonType.THINGS_TO_DO);
            // Clicks the Next arrow's Button directly, then runs 60 frames for the page move.
            ButtonOf(StudentHomepageButtonType.THINGS_TO_DO).transform.Find("Arrows/Next").GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            Engine.RunFrames(60);
            Assert.Equal(1, carousel.currentPage);
            Assert.Equal(new[] { Color.gray, Color.white }, Dots(StudentHomepageButtonType.THINGS_TO_DO));
            // Held over the page for some frames, the swipe is tracked once on reaching it and once on release.
            int swipes = App.Calls.Count(c => c.Contains("things_to_do swipe"));
            // A swipe of 200, held for 3 frames, takes the carousel from page 1 back to page 0.
            Swipe(carousel, 200, 3);
            Assert.Equal(swipes + 2, App.Calls.Count(c => c.Contains("things_to_do swipe")));
            Assert.Equal(0, carousel.currentPage);
            Assert.Equal(new[] { Color.white, Color.gray }, Dots(StudentHomepageButtonType.THINGS_TO_DO));

            // The featured activity opens its group's popup, with the way back in a cookie.
            Press(ButtonOf(StudentHomepageButtonType.FEATURED_ACTIVITIES));
            // Waits, within 300, for the popup with its two activity buttons; by then the
            // continueTo cookie has been set.
            Engine.RunUntil(() => CategoryPopUp.Find() != null && CategoryPopUp.Find().GetComponentsInChildren<ActivityButton>().Length == 2, 300);
            Assert.Equal("/html5/abc/student_home", App.Cookies["continueTo"]);
            Assert.Equal("Featured Activities", CategoryPopUp.Find().transform.Find("Header").GetComponent<Text>().text);

            // A tap asks for the button's scene.
            Press(ButtonOf(StudentHomepageButtonType.CLASSROOM));
            // Only the single Step inside Press runs before the shown persistent scene is read.
            Assert.Equal("ClassroomMain", ShownPersistentScene());
        }

        [Fact]
        public void J42_WelcomeIntro_PlaysOnTheFirstVisitOnly()
        {
            // The app opens on the homepage: it is built hidden, then shown with its intro.
            OpenHomepage();
            // The intro component and its movie clip are found once the homepage is shown.
            var intro = Object.FindObjectOfType<DalneTiaGaf>();
            var clip = intro.GetComponent<GAFMovieClip>();
            // The voice-over is downloaded, then played with the language's sequence.
            Engine.RunUntil(() => CallCount("playSound") > 0, 300);
            // Single requires exactly one addSound call. Its second word is the sound id that the
            // matching playSound must carry.
            var welcome = App.Calls.Where(c => c.StartsWith("addSound ")).Select(c => c.Split(' ')[1]).Single();

            Assert.Contains("playSound " + welcome, App.Calls);
            // The clip plays the sequence for the en_US language.
            Assert.Equal(clip.sequenceNameToIndex("welcome_en_US"), clip.getCurrentSequenceIndex());
            Assert.True(clip.isPlaying());
            var hand = StudentHomepageTutorial.instance.transform.Find("Hand").gameObject;
            Engine.RunFrames(60);
            // After 60 frames the tutorial hand is on screen.
            Assert.True(hand.activeInHierarchy);
            // The hand goes once its animation has played.
            Engine.RunFrames(120);
            Assert.False(StudentHomepageTutorial.instance.gameObject.activeSelf);

            // The next visit: no voice, no hand.
            PhoneApp.SendMessageToGame("Navigate", "Native");
            // Leaves the homepage for Native and comes back; the homepage stays built in between.
            Engine.RunFrames(5);
            PhoneApp.SendMessageToGame("Navigate", "StudentHomepageMain");
            Engine.RunUntil(() => App.PendingRequests == 0, 300);
            Engine.RunFrames(60);
            // The addSound count stays at 1, so the voice-over is neither fetched nor played
            // again.
            Assert.Equal(1, CallCount("addSound"));
            Assert.False(StudentHomepageTutorial.instance.gameObject.activeSelf);
        }

        [Fact]
        public void Payload_EmptyArraysWhereObjectsAreExpected_ReadAsMissing()
        {
            // path_info and layout come as [] when the child has none: no level means pre-K.
            ServeCopy(dir =>
            {
                var file = Path.Combine(dir, "api", "homepage_build.json");
                // Rewrites the served JSON with Newtonsoft: payload.path_info and the top-level
                // layout both become empty arrays.
                var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
                json["payload"]["path_info"] = new Newtonsoft.Json.Linq.JArray();
                json["layout"] = new Newtonsoft.Json.Linq.JArray();
                File.WriteAllText(file, json.ToString());
            });
            var page = OpenHomepage();
            Assert.Equal(StudentHomepage.School.PRE_K, page.m_schoolType);
            // With no level the school is PRE_K. The teacher art is the black variant here, unlike
            // the white one from the local fallback.
            Assert.Equal("teacher_k_black_images_student_homepage", CharacterOf(StudentHomepageButtonType.CLASSROOM).name);
            // With an empty layout the audio paths are never prepared.
            Assert.False(StudentHomepageControl.Find().audioPathsPrepared);
        }

        [Fact]
        public void Swipes_ShorterThanTheThreshold_SnapBackAndDoNotTap()
        {
            OpenHomepage();
            var carousel = Carousel(StudentHomepageButtonType.WHATSNEW);
            // A dx of -60 is below the swipe threshold, so the carousel snaps back to page 0; -150
            // passes it and moves to page 1.
            Swipe(carousel, -60);
            Assert.Equal(0, carousel.currentPage);
            Swipe(carousel, -150);
            Assert.Equal(1, carousel.currentPage);

            // A press that moves more than 35 pixels before release is a swipe, not a tap.
            Press(ButtonOf(StudentHomepageButtonType.MAP), 1, 40);
            // Moving 40 pixels before release is more than 35, so no navigate call is made; moving
            // 20 taps and navigates once.
            Assert.Equal(0, CallCount("navigate /html5/abc/world_map"));
            Press(ButtonOf(StudentHomepageButtonType.MAP), 1, 20);
            Assert.Equal(1, CallCount("navigate /html5/abc/world_map"));
        }
    }
}
