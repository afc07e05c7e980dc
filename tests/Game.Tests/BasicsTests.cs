/*
 * Drives the basics landing page and its alphabet subpage from end to end through the started app.
 * The checks read the UI hierarchy, the calls the app records, its cookies and player prefs.
 * OpenLanding must run before OpenAlphabet, because the alphabet tile is found under the landing
 * page's transform. Both helpers wait until the scene object exists and App.PendingRequests is
 * zero, then run ten more frames before any lookup. Tap sends pointer down, up and click to one
 * object, and results are read back from App.Calls in the order they arrived.
 */
using System.IO;
using System.Linq;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using GAF.Core;
using NativeHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BasicsTests : StartupTest
    {
        /// <summary>
        /// Puts back the state the tests change, namely the language (en_US) and Input.touches
        /// (empty), before the base teardown runs.
        /// </summary>
        public override void Dispose()
        {
            TranslationManager.instance.SelectLanguage(Language.en_US);
            Input.touches = new Touch[0];
            base.Dispose();
        }

        /// <summary>
        /// Starts the app on BasicsLandingMain. Then waits, bounded by 2000, until the manager
        /// instance exists, no request is pending and the log holds the deserialize message.
        /// </summary>
        void OpenLanding()
        {
            StartApp("BasicsLandingMain");
            Engine.RunUntil(() => BasicLandingPageManagerMVC.Instance != null && App.PendingRequests == 0 && Logged("It will deserialize"), 2000);
            Engine.RunFrames(10);
        }

        /// <summary>
        /// Both are looked up by name on every read, so each read sees the current scene. Subpage
        /// is null once no ALPHABET object exists, which the back and failure checks rely on.
        /// Landing throws if the landing page is gone.
        /// </summary>
        static Transform Landing { get { return GameObject.Find("BasicsLandingPage").transform; } }
        static GameObject Subpage { get { return GameObject.Find("ALPHABET"); } }

        /// <summary>
        /// One shared PointerEventData carries the whole down, up, click sequence, so handlers that
        /// act on up and handlers that act on click both fire.
        /// </summary>
        static void Tap(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Taps the first tile of section one, whose label the first test shows is Alphabet. Then
        /// waits for the ALPHABET object and for no pending request.
        /// </summary>
        void OpenAlphabet()
        {
            Tap(Landing.Find("SectionOne/SectionOneTile0/Activity").gameObject);
            Engine.RunUntil(() => Subpage != null && App.PendingRequests == 0, 2000);
            Engine.RunFrames(10);
        }

        [Fact]
        public void J31_BasicsLandingPage_BuildsTheSectionsFromThePayloadAndTracksTheView()
        {
            OpenLanding();
            // The hover sound maps to the served silence file. Exactly two basics bundle keys are
            // registered, and they are compared sorted so that registration order does not matter.
            Assert.Equal("/audio/silence.wav", MainController.instance.GetAudioAsset("alphabet_hover.mp3"));
            Assert.Equal(new[] { "alphabet_subpage_basics", "landingpage_basics" }, MainController.instance.BundlePath.Keys.Where(k => k.Contains("basics")).OrderBy(k => k).ToArray());
            Assert.Equal("Reading", Landing.Find("SectionOne/Title").GetComponent<Text>().text);
            Assert.Equal("Math", Landing.Find("SectionTwo/Title").GetComponent<Text>().text);
            // Tile labels come from the payload in tile order: tile 0 reads Alphabet and tile 1
            // reads My Cards.
            Assert.Equal(new[] { "Alphabet", "My Cards" }, new[] { 0, 1 }.Select(i => Landing.Find("SectionOne/SectionOneTile" + i + "/Label").GetComponent<Text>().text).ToArray());
            Assert.Equal(1f, Landing.GetComponent<CanvasGroup>().alpha);
            // The page view is matched by searching for pageDetail us inside the JSON text of the
            // recorded trackPageView call.
            Assert.Contains(App.Calls, c => c.StartsWith("trackPageView") && c.Contains("\"pageDetail\":\"us\""));
        }

        [Fact]
        public void J32_BasicsSubpages_OpenBackNativeLinkLanguageHoldSongAndTrail()
        {
            OpenLanding();
            OpenAlphabet();
            // The subpage items are built from the alphabet payload, two entries in child order.
            Assert.Equal(new[] { "Letter a", "Letter b" }, Subpage.transform.Find("Items").GetComponentsInChildren<Text>().Select(t => t.text).ToArray());
            Assert.Equal("alphabet", Subpage.transform.Find("Title").GetComponent<Text>().text);
            Assert.Contains(App.Calls, c => c.StartsWith("trackPageView") && c.Contains("\"pageDetail\":\"alphabet\""));
            // The title sound's id is read from the component's m_sound field, and the test then
            // waits for a playSound call carrying that id.
            var titleSound = Field<CYDAVIK.Core.V1.Audio.Sound>(Subpage.GetComponent<CYDAVIK.BasicsSubpages.Utils.SubpageTitleSound>(), "m_sound").uniqueId;
            Engine.RunUntil(() => App.Calls.Contains("playSound " + titleSound), 100);
            Assert.Contains("playSound " + titleSound, App.Calls);

            // A hold plays the item's sound; the song button plays, then pauses, its song.
            int sounds = CallCount("addSound");
            var item = Subpage.transform.Find("Items").GetChild(0).gameObject;
            // Down and up are sent as separate events with engine steps between them, so the item
            // sees a hold rather than a tap. The addSound count must rise by exactly one.
            ExecuteEvents.Execute(item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            Engine.RunUntil(() => CallCount("addSound") > sounds, 100);
            ExecuteEvents.Execute(item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            Assert.Equal(sounds + 1, CallCount("addSound"));
            var song = Subpage.transform.Find("SongButton/Song").gameObject;
            Tap(song);
            Tap(song);
            var songId = Field<string>(Subpage.GetComponentInChildren<SubpageSongButton>(), "m_subpageSong");
            // Two taps toggle the song. The calls ending in the song's id, with addSound left out,
            // must be exactly one play followed by one pause.
            Assert.Equal(new[] { "playSound " + songId, "pauseSound " + songId }, App.Calls.Where(c => c.EndsWith(" " + songId) && !c.StartsWith("addSound")).ToArray());

            // Chinese reloads the content from the _cn payload.
            TranslationManager.instance.SelectLanguage(Language.zh_CN);
            // Selecting zh_CN reloads the items. The test waits first for the first item's text,
            // then for the page view tracked as alphabet_cn, and checks the text again after that
            // tracking call.
            Engine.RunUntil(() => Subpage.transform.Find("Items").GetComponentsInChildren<Text>()[0].text == "字母 a", 500);
            Assert.Equal("字母 a", Subpage.transform.Find("Items").GetComponentsInChildren<Text>()[0].text);
            Engine.RunUntil(() => App.Calls.Any(c => c.StartsWith("trackPageView") && c.Contains("\"pageDetail\":\"alphabet_cn\"")), 300);
            Assert.Contains(App.Calls, c => c.StartsWith("trackPageView") && c.Contains("\"pageDetail\":\"alphabet_cn\""));
            Assert.Equal("字母 a", Subpage.transform.Find("Items").GetComponentsInChildren<Text>()[0].text);
            // English is selected again here, so the back and link steps run in the language the
            // test began with.
            TranslationManager.instance.SelectLanguage(Language.en_US);

            // Back closes the subpage and shows the landing page.
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            // A single step lets the back event close the subpage, and the landing page's
            // CanvasGroup alpha of 1 shows that the page is visible again.
            Engine.Step();
            Assert.Null(Subpage);
            Assert.Equal(1f, Landing.GetComponent<CanvasGroup>().alpha);
            OpenAlphabet();

            // A native link in the subpage goes to the phone app and keeps the trail.
            Tap(Subpage.transform.Find("Items").GetChild(1).gameObject);
            // The second item is a native link. It goes to the phone app as a navigate call, the
            // continueTo cookie points back to the basics home page, and the kept trail is stored
            // in player prefs as [0].
            Assert.Contains("navigate /html5/abc/letter/b", App.Calls);
            Assert.Equal("/html5/abc/basics_homepage", App.Cookies["continueTo"]);
            Assert.Equal("[0]", PlayerPrefs.GetString("SUBPAGE_PLAYER_PREFS"));

            // Coming back from the native page with back=true reopens the kept trail.
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"BasicsLandingMain\",\"parameters\":{\"back\":\"true\"}}");
            Engine.RunUntil(() => Subpage != null && App.PendingRequests == 0, 2000);
            Assert.NotNull(Subpage);

            // A native link on the landing page.
            Tap(Landing.Find("SectionOne/SectionOneTile1/Activity").gameObject);
            Assert.Contains("navigate /html5/abc/mycards", App.Calls);
        }

        [Fact]
        public void J33_ZooAndFarm_LoadTheirUIGreetAndNavigate()
        {
            StartApp("StudentHomepageMain");
            var farm = new GameObject("Farm").AddComponent<LoadFarmUI>();
            var zoo = new GameObject("Zoo").AddComponent<LoadZooUI>();
            Engine.RunUntil(() => zoo.GetComponentInChildren<ZooLandingPage>() != null && farm.GetComponentInChildren<FarmLandingPage>() != null, 1000);
            Assert.NotNull(farm.GetComponentInChildren<FarmLandingPage>());
            var page = zoo.GetComponentInChildren<ZooLandingPage>();
            var keeper = page.GetComponentInChildren<GAFMovieClip>();

            // The greeting plays on arrival, then the intro and the idle, then the music.
            Engine.RunUntil(() => keeper.isPlaying(), 300);
            Assert.Equal(keeper.sequenceNameToIndex("_zoogirl_intro"), keeper.getCurrentSequenceIndex());
            Engine.RunUntil(() => keeper.getCurrentSequenceIndex() == keeper.sequenceNameToIndex("_zoogirl_idle"), 300);
            Engine.RunUntil(() => App.Calls.Any(c => c.StartsWith("addSound") && c.EndsWith("zootheme.mp3")), 300);
            Assert.Contains(App.Calls, c => c.StartsWith("addSound") && c.EndsWith("/artwork/snd/nav/zoogirl/greeting_click_zoogirl.mp3"));

            // A tap on the keeper greets again.
            Engine.RunUntil(() => !keeper.isPlaying(), 300);
            int plays = CallCount("playSound");
            Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2f, Screen.height / 2f) } };
            Engine.Step();
            Input.touches = new Touch[0];
            Engine.RunUntil(() => keeper.isPlaying(), 300);
            Assert.True(CallCount("playSound") > plays);

            // Tour and games ask for their scenes with a tracked click.
            var data = new PointerEventData(EventSystem.current);
            var tour = page.transform.Find("Tour").gameObject;
            ExecuteEvents.Execute(tour, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(tour, data, ExecuteEvents.pointerUpHandler);
            Engine.Step();
            Assert.Contains("trackPageAction @linkClick linkName=native zoo main:native zoo tour", App.Calls);
            Assert.Contains("navigate /html5/abc/zoo/zootour", App.Calls);
        }

        [Fact]
        public void Basics_ASubpagePayloadThatFailsAndBackWithAnEmptyTrail()
        {
            // ServeCopy deletes alphabet.json from the served copy, so the subpage payload request
            // fails. The navigateBack baseline is taken before the subpage is attempted.
            ServeCopy(dir => File.Delete(Path.Combine(dir, "cdn", "basics", "alphabet.json")));
            OpenLanding();
            int back = CallCount("navigateBack");
            OpenAlphabet();
            // A failed payload leaves no subpage. The failure message is logged, and no
            // NullReferenceException appears in the log.
            Assert.Null(Subpage);
            Assert.True(Logged("Subpage payload could not be loaded."));
            Assert.False(Logged("NullReferenceException"));

            // Back with no subpage to close: the pushed action runs and the landing page stays.
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Assert.Equal(1f, Landing.GetComponent<CanvasGroup>().alpha);
            // The second back reaches the phone app: navigateBack rises by exactly one over the
            // baseline.
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Assert.Equal(back + 1, CallCount("navigateBack"));
        }
    }
}
