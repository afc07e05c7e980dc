/*
 * Drives the gate layer as the phone app would, after start-up on the student homepage. Messages
 * sent by name become scene loads, language changes, decoded commands and lifecycle calls to the
 * app, and back events pop the action stack before falling through to the app. The tests also
 * cover routing between persistent scenes, Unity scenes and app pages; pairing API replies with
 * their requests and retrying empty ones; the international flag and the login token; and mapping
 * analytics items to tracking calls. Outgoing calls are read from App.Calls as text made of a name
 * and its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.WebServices;
using Core.Localization.LinguaFranca.Runtime;
using NativeHost;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GateTests : StartupTest
    {
        /// <summary>AppInitMain after start-up, on the homepage.</summary>
        void Started()
        {
            StartApp("StudentHomepageMain");
            // The homepage, built from the server's answer, selects its language when it is made.
            Engine.RunUntil(() => CYDAVIK.StudentHomepage.V1.StudentHomepageControl.homepageInstance != null, 3000);
        }

        [Fact]
        public void J04_PhoneAppMessages_BecomeCommandsAndCalls()
        {
            Started();
            // A Navigate message loads a Unity scene by name, and the change shows after one step.
            PhoneApp.SendMessageToGame("Navigate", "BasicsLandingMain");
            Engine.Step();
            Assert.Equal("BasicsLandingMain", Engine.SceneName);

            // The JSON carries the scene and its parameters. user_language "zhs" switches to
            // zh_CN, and the remaining parameters are kept for the target scene to consume.
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"SubjectPageMain\",\"parameters\":{\"user_language\":\"zhs\",\"grade\":\"1\"}}");
            Engine.Step();
            Assert.Equal("SubjectPageMain", Engine.SceneName);
            Assert.Equal(Language.zh_CN, TranslationManager.instance.currentLanguage);
            Assert.Equal("1", Gate.Find().ConsumeNavigationParams()["grade"]);

            // ReceiveCommand takes a serialized command. A persistent scene is shown at once,
            // without a step.
            PhoneApp.SendMessageToGame("ReceiveCommand", CYDAVIK.Core.V1.Frameworks.Serialization.Saver.instance.ConvertObjectToString(new LoadSceneSC("ClassroomMain")));
            Assert.Equal("ClassroomMain", ShownPersistentScene());

            // "zht" selects zh_TW. An unparseable string keeps the previous language and only
            // logs.
            PhoneApp.SendMessageToGame("SetUserLanguage", "zht");
            Assert.Equal(Language.zh_TW, TranslationManager.instance.currentLanguage);
            PhoneApp.SendMessageToGame("SetUserLanguage", "klingon");
            Assert.Equal(Language.zh_TW, TranslationManager.instance.currentLanguage);
            Assert.Contains(Engine.Log, l => l.Contains("Unable to parse language string klingon"));

            // Pause hides the persistent scene that is showing.
            var classroom = PersistentScene("ClassroomMain");
            Assert.True(classroom.activeSelf);
            PhoneApp.SendMessageToGame("Pause", "home");
            Assert.False(classroom.activeSelf);
            PhoneApp.SendMessageToGame("Resume", "home");
            PhoneApp.SendMessageToGame("Stop", "");
            PhoneApp.SendMessageToGame("Stop", "exit");
            PhoneApp.SendMessageToGame("Recycle", "all");
            Engine.RunFrames(5);
            // Stop with an empty argument makes no call. Resume was sent before stop and recycle
            // but comes last, so its call is delayed until the frames run, while the others are
            // made at once.
            Assert.Equal(new[] { "pause home", "stop exit", "recycle all", "resume home" },
                App.Calls.Where(c => new[] { "pause", "resume", "stop", "recycle" }.Contains(c.Split(' ')[0])).ToArray());
        }

        [Fact]
        public void J05_BackNavigation_PopsPushedActionsThenHandsBackToThePhoneApp()
        {
            Started();
            // Actions are popped last-in first-out, and each callback receives the action whose
            // lastActionName it records. navigateBack goes to the app only once the stack is
            // empty.
            var popped = new List<string>();
            var stack = Gate.Find().actionStack;
            stack.Push(new StackAction("first", a => popped.Add(a.lastActionName)));
            stack.Push(new StackAction("second", a => popped.Add(a.lastActionName), new Dictionary<string, string>()));

            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Assert.Equal(new[] { "second", "first" }, popped);
            Assert.Equal(0, CallCount("navigateBack"));

            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Assert.Equal(1, CallCount("navigateBack"));
        }

        [Fact]
        public void J06_SceneNavigation_RoutesEachKindOfSceneAndGoesBack()
        {
            // Loading a Unity scene hides the persistent homepage.
            Started();
            Transmitter.instance.ReceiveCommand(new LoadSceneSC("BasicsLandingMain"));
            Engine.Step();
            Transmitter.instance.ReceiveCommand(new LoadSceneSC("SubjectPageMain"));
            Engine.Step();
            Assert.Equal("SubjectPageMain", Engine.SceneName);
            Assert.False(PersistentScene("StudentHomepageMain").activeSelf);

            // Back goes to the Unity scene before.
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Engine.Step();
            Assert.Equal("BasicsLandingMain", Engine.SceneName);

            // A name that is neither a persistent nor a Unity scene goes to the phone app; back
            // from there returns to the last Unity scene, and then to the phone app.
            Transmitter.instance.ReceiveCommand(new LoadSceneSC("/html5/abc/parent_home"));
            // A name the game cannot route is handed to the app as a "navigate <name>" call.
            Assert.Equal(1, CallCount("navigate /html5/abc/parent_home"));
            Application.LoadLevel("SubjectPageMain");
            Engine.Step();
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Engine.Step();
            Assert.Equal("BasicsLandingMain", Engine.SceneName);
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Assert.Equal(1, CallCount("navigateBack"));
        }

        [Fact]
        public void SceneLoader_HandlesCommandsBeforeAContainerExists()
        {
            // The app-init scene is loaded without start-up, so no persistent container exists
            // yet. A Unity scene still loads, and a persistent scene name is sent to the app
            // instead.
            LoadAppInitScene();
            Transmitter.instance.ReceiveCommand(new LoadSceneSC("SubjectPageMain"));
            Engine.Step();
            Assert.Equal("SubjectPageMain", Engine.SceneName);
            Transmitter.instance.ReceiveCommand(new LoadSceneSC("StudentHomepageMain"));
            Assert.Equal(1, CallCount("navigate StudentHomepageMain"));
        }

        [Fact]
        public void J11_ApiClient_PairsRepliesWithRequestsAndRetriesEmptyOnes()
        {
            Started();
            var client = Client.instance;
            var replies = new Dictionary<string, string>();
            // Each callback receives the reply for its own request; the bundles reply echoes its
            // request id. The last argument, 1, allows one retry of an empty reply, so the missing
            // endpoint is asked twice before "" is delivered.
            client.ApiRequest("unity_get_bundles", m => replies["bundles"] = m, "bundles-id");
            client.ApiRequest("download_assets", m => replies["assets"] = m, "assets-id");
            client.ApiRequest("no_such_endpoint", m => replies["missing"] = m, "missing-id", 1);
            Engine.RunUntil(() => replies.Count == 3);

            Assert.Contains("\"bundles-id\"", replies["bundles"]);
            Assert.Contains("bundle_paths", replies["bundles"]);
            Assert.Contains("DLC_4.1", replies["assets"]);
            // The empty reply was asked for once more before the callback got "".
            Assert.Equal("", replies["missing"]);
            Assert.Equal(2, App.Calls.Count(c => c.EndsWith(" no_such_endpoint")));

            // The endpoint-keyed form allows no retry.
            string plain = null;
            // The endpoint-keyed form sends once and delivers "", which brings the total for that
            // endpoint to three.
            client.ApiRequest("no_such_endpoint", m => plain = m);
            Engine.RunUntil(() => plain != null);
            Assert.Equal("", plain);
            Assert.Equal(3, App.Calls.Count(c => c.EndsWith(" no_such_endpoint")));
        }

        [Fact]
        public void Client_PlainRequestsCarryTheInternationalFlagAndLoginKeepsTheToken()
        {
            Started();
            var client = Client.instance;
            // Without the flag, the URL goes out unchanged.
            Assert.Equal(Server.Url + "/cdn/dlc/content.zip", client.SendHTTPRequest(Server.Url + "/cdn/dlc/content.zip").Uri.ToString());

            // Initialize rereads the cookie, after which plain requests get the query flag
            // appended.
            App.Cookies["international_school"] = "1";
            client.Initialize(null, null);
            var request = client.SendHTTPRequest(Server.Url + "/cdn/dlc/content.zip");
            Assert.EndsWith("?international_school=1", request.Uri.ToString());
            Engine.RunUntil(() => request.Response != null);
            Assert.True(request.Response.IsSuccess);

            bool? loggedIn = null;
            // Login reports success through UserLoggedIn and stores the token both on the client
            // and under the PlayerPrefs key "Client_Login_token".
            client.UserLoggedIn += ok => loggedIn = ok;
            client.Login();
            Engine.RunUntil(() => loggedIn != null);
            Assert.True(loggedIn);
            Assert.Equal("stand-in-token", client.token);
            Assert.Equal("stand-in-token", PlayerPrefs.GetString("Client_Login_token"));
        }

        /// <summary>
        /// TrackAnalyticsEvent hands the item to the reporter. The expected calls show the mapping:
        /// VIEW becomes trackPageView with the id, CLICK becomes a link-click page action, and
        /// KEYBOARD_INTERACTION becomes trackEvent with the id as its payload.
        /// </summary>
        class Item : IAnalyticsItem
        {
            public AnalyticsEventTypeEnum eventType { get; set; }
            public string analyticsId { get; set; }
            public void TrackAnalyticsEvent() { AnalyticsReporter.TrackItem(this); }
        }

        [Fact]
        public void J12_Analytics_TurnsItemsIntoTrackingCalls()
        {
            Started();
            // Only calls made after this count are compared, so calls from start-up are left out.
            int before = App.Calls.Count;
            new Item { eventType = AnalyticsEventTypeEnum.VIEW, analyticsId = "homepage" }.TrackAnalyticsEvent();
            new Item { eventType = AnalyticsEventTypeEnum.CLICK, analyticsId = "reading" }.TrackAnalyticsEvent();
            new Item { eventType = AnalyticsEventTypeEnum.KEYBOARD_INTERACTION, analyticsId = "{\"key\":\"C\"}" }.TrackAnalyticsEvent();
            Assert.Equal(new[] { "trackPageView homepage", "trackPageAction @linkClick linkName=reading", "trackEvent {\"key\":\"C\"}" },
                App.Calls.Skip(before).Where(c => c.StartsWith("track")).ToArray());
        }
    }
}
