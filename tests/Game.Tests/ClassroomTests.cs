/*
 * Drives the classroom scene through the phone app's messages and checks the room it builds: the
 * grade, teacher, level badge, calendar and toggle, the hotspots and props, and the teacher's
 * greeting. Other tests cover forgetting the stored classroom after a long pause, the room built
 * after a bundle arrives late, and the room built when the info reply fails. OpenClassroom starts
 * the app, asks for ClassroomMain if the start page is a different one, adds an EventSystem, and
 * waits for RoomBuilt. Room and Press read ClassroomControl.ClassroomInstance afresh on every
 * call. LateServer sits in front of the test server and holds back one bundle until released,
 * which forces the order in which the two bundles arrive.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.Gate;
using GAF.Core;
using NativeHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ClassroomTests : StartupTest
    {
        public override void Dispose()
        {
            // Input.touches is set by hand in the greeting test, so it is emptied before the base
            // teardown.
            Input.touches = new Touch[0];
            base.Dispose();
        }

        /// <summary>The start-up on the given page, then the classroom shown, as the phone app asks for it.</summary>
        Classroom OpenClassroom(string startOn = "ClassroomMain")
        {
            StartApp(startOn);
            if (startOn != "ClassroomMain") PhoneApp.SendMessageToGame("Navigate", "ClassroomMain");
            // Adding the EventSystem sets EventSystem.current, which every PointerEventData in
            // this class is built with.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Engine.RunUntil(RoomBuilt, 3000);
            Engine.RunFrames(5);
            return ClassroomControl.ClassroomInstance;
        }

        /// <summary>The room stands with its teacher, and no request is waiting for its reply.</summary>
        bool RoomBuilt() { return ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.GetComponentInChildren<Teacher>() != null && App.PendingRequests == 0; }

        /// <summary>
        /// Reads the instance anew on each access and fails when no classroom exists, so it may
        /// only be used after the room is built.
        /// </summary>
        static Transform Room { get { return ClassroomControl.ClassroomInstance.transform; } }

        /// <summary>
        /// Holds a room item down for the given number of frames before sending the pointer up. One
        /// frame reads as a tap. Books held for 30 frames reads as a hold, which plays its sound
        /// without navigating.
        /// </summary>
        static void Press(string item, int frames = 1)
        {
            var target = Room.Find(item).gameObject;
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            Engine.RunFrames(frames);
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        }

        [Fact]
        public void J34_BuildTheClassroom_RoomTeacherLevelCalendarAndToggle()
        {
            var room = OpenClassroom();
            // The plain start builds the pre-K room with the TeacherCaucasianK clone and shows the
            // level badge with sprite Level03.
            Assert.Equal(Classroom.Type.PRE_K, room.type);
            Assert.NotNull(Room.Find("TeacherPlaceholder/TeacherCaucasianK(Clone)"));
            Assert.Equal("Level03", Room.Find("Level").GetComponent<Image>().sprite.name);
            Assert.True(Room.Find("Level").GetComponent<Image>().enabled);
            // The calendar follows the local clock. The day name and day number come from
            // DateTime.Now, and the month picture's sprite carries the same name as the month
            // text.
            var now = DateTime.Now;
            Assert.Equal(now.DayOfWeek.ToString(), Room.Find("Calendar/day").GetComponent<Text>().text);
            Assert.Equal(now.Day.ToString(), Room.Find("Calendar/date").GetComponent<Text>().text);
            Assert.Equal(Room.Find("Calendar/month").GetComponent<Text>().text, Room.Find("Calendar/Image").GetComponent<Image>().sprite.name);
            Assert.NotNull(Room.Find("TogglePlaceholder/ClassroomToggle(Clone)"));
        }

        [Fact]
        public void J35_SwitchGrade_TheToggleRebuildsTheRoomForTheOtherGrade()
        {
            OpenClassroom();
            // The toggle is pressed only after the first-grade package has been logged as not
            // found and no request is pending.
            Engine.RunUntil(() => Logged("Package not found:Classroom_FirstGrade.unity3d") && App.PendingRequests == 0, 300);
            Engine.RunFrames(10);
            var toggle = Room.Find("TogglePlaceholder/ClassroomToggle(Clone)").GetComponent<Button>();
            // The click rebuilds the room as first grade. The type, the prefab name, the stored
            // lastClassroomType and the toggle's analytics id all change, and the same toggle
            // object now sits under the new room's TogglePlaceholder.
            toggle.OnPointerClick(new PointerEventData(EventSystem.current));
            Engine.Step();
            Assert.Equal(Classroom.Type.FIRST_GRADE, ClassroomControl.ClassroomInstance.type);
            Assert.Equal("Classroom1stGradeUI(Clone)", Room.name);
            Assert.Same(toggle.transform.parent, Room.Find("TogglePlaceholder"));
            Assert.Equal((int)Classroom.Type.FIRST_GRADE, PlayerPrefs.GetInt("lastClassroomType"));
            Assert.Equal(ClassroomControl.TOGGLE_1STGRADE_ANALYTICS_ID, toggle.GetComponent<ClassroomItem>().analyticsId);
        }

        [Fact]
        public void J36_TeacherGreeting_VoiceAndAnimationThenMusicAndReplayOnTap()
        {
            // The app opens on the classroom: it is built hidden, then shown, and the teacher greets.
            OpenClassroom();
            var teacher = Room.GetComponentInChildren<Teacher>();
            var clip = teacher.GetComponent<GAFMovieClip>();
            // The voice the teacher plays with its animation; the music comes once the animation has ended.
            Engine.RunUntil(() => Field<string>(teacher, "m_teacherAudioID") != "", 300);
            var voice = Field<string>(teacher, "m_teacherAudioID");
            Assert.Contains("playSound " + voice, App.Calls);
            Assert.Equal(clip.sequenceNameToIndex("welcome_next"), clip.getCurrentSequenceIndex());
            // The teacher may be set up more than once; whichever music request is ready first plays.
            var music = App.Calls.Where(c => c.StartsWith("addSound ") && c.EndsWith("classroom_music.mp3")).Select(c => "playSound " + c.Split(' ')[1]).ToList();
            Engine.RunUntil(() => App.Calls.Any(music.Contains), 300);
            Assert.False(clip.isPlaying());
            // The voice comes first: its playSound sits earlier in App.Calls than the first
            // matching music call, and by then the clip has stopped.
            Assert.True(App.Calls.IndexOf("playSound " + voice) < App.Calls.FindIndex(music.Contains));

            // A tap on the teacher plays the greeting again.
            voice = Field<string>(teacher, "m_teacherAudioID");
            int voices = App.Calls.Count(c => c == "playSound " + voice);
            // One touch at the screen centre lasts for a single step. It replays the voice once
            // more and restarts the clip. Touches are emptied at once, so the following frames see
            // no touch.
            Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2f, Screen.height / 2f) } };
            Engine.Step();
            Input.touches = new Touch[0];
            Assert.Equal(voices + 1, App.Calls.Count(c => c == "playSound " + voice));
            Assert.True(clip.isPlaying());
        }

        [Fact]
        public void J37_Hotspots_TapHoldAndTheRoomsProps()
        {
            OpenClassroom();
            // A hold plays the hotspot's sound and does not navigate.
            int sounds = CallCount("addSound");
            // Held for 30 frames, Books adds exactly one sound and makes no navigate call.
            Press("Books", 30);
            Assert.Equal(sounds + 1, CallCount("addSound"));
            Assert.Equal(0, CallCount("navigate /html5/abc/reading"));

            // An activity group opens the popup with its tiles.
            Press("MusicCorner");
            // The test waits until the popup holds both ActivityButton tiles. Then it checks the
            // header and the continueTo cookie, which points at the classroom path, and closes the
            // popup with a back event.
            Engine.RunUntil(() => CategoryPopUp.Find() != null && CategoryPopUp.Find().GetComponentsInChildren<ActivityButton>().Length == 2, 300);
            Assert.Equal("Music Corner", CategoryPopUp.Find().transform.Find("Header").GetComponent<Text>().text);
            Assert.Equal("/html5/abc/classroom", App.Cookies["continueTo"]);
            PhoneApp.SendMessageToGame("HandleBackEvent", null);
            Engine.Step();

            // The props: a student who speaks, a glow that follows the press, the clock, the poster.
            sounds = CallCount("addSound");
            var student = Room.Find("Student").gameObject;
            // The student is driven through OnMouseDown and OnMouseUp messages. The glow is white
            // while pressed and clear after release, one sound is added, and the press is tracked.
            student.SendMessage("OnMouseDown");
            Engine.RunFrames(10);
            Assert.Equal(sounds + 1, CallCount("addSound"));
            Assert.Equal(Color.white, Room.Find("Student/Glow").GetComponent<Image>().color);
            student.SendMessage("OnMouseUp");
            Engine.RunFrames(10);
            Assert.Equal(Color.clear, Room.Find("Student/Glow").GetComponent<Image>().color);
            Assert.Contains(App.Calls, c => c.EndsWith("native classroom main:student"));
            // The minute hand's z angle is 360 minus 6 degrees per minute, wrapped into 0 to 360.
            // At minute 15 this gives 270, and at minute 0 it gives 0.
            var minute = Room.Find("Clock/Minute").rotation.eulerAngles.z;
            Assert.Equal((360f - DateTime.Now.Minute * 6f) % 360f, minute, 0);
            // The poster may use either of two sprites, so both are accepted.
            Assert.Contains(Room.Find("Poster/Image").GetComponent<Image>().sprite.name, new[] { "poster_a", "poster_b" });

            // A tap asks for the hotspot's page: a native one, tracked.
            Press("Books");
            Engine.Step();
            Assert.Contains("navigate /html5/abc/reading", App.Calls);
            Assert.Contains("trackPageAction @linkClick linkName=native classroom main:kindergarten classroom:books", App.Calls);

            // Back in the classroom, a Unity link to a subject page hands the page to the gate and loads it.
            PhoneApp.SendMessageToGame("Navigate", "ClassroomMain");
            // The wait is on the classroom object being active in the hierarchy, not merely on it
            // existing.
            Engine.RunUntil(() => ClassroomControl.ClassroomInstance != null && ClassroomControl.ClassroomInstance.gameObject.activeInHierarchy && App.PendingRequests == 0, 1000);
            Engine.RunFrames(5);
            Press("SubjectShelf");
            Engine.Step();
            // The subject shelf is a Unity link. The scene switches to SubjectPageMain within one
            // step, and the gate holds the pending page id.
            Assert.Equal("SubjectPageMain", Engine.SceneName);
            Assert.Equal("en-tk-mu-kind", Gate.Find().navigationPendingId);
        }

        [Fact]
        public void J39_ForgetTheClassroom_AfterMoreThanAnHourAway()
        {
            OpenClassroom();
            Assert.True(PlayerPrefs.HasKey("lastClassroomType"));
            // Away while another scene is shown.
            PhoneApp.SendMessageToGame("Navigate", "BasicsLandingMain");
            Engine.RunUntil(() => Engine.SceneName == "BasicsLandingMain" && App.PendingRequests == 0, 300);
            // Showing another scene keeps the classroom object in place but inactive.
            Assert.False(PersistentScene("ClassroomMain").activeInHierarchy);
            // A pause with a sleep of 1800 keeps the stored type. A later pause of 3601 removes
            // both the type and the teacher keys.
            Engine.ApplicationPause(true);
            Engine.Sleep(1800);
            Engine.ApplicationPause(false);
            Assert.True(PlayerPrefs.HasKey("lastClassroomType"));
            Engine.ApplicationPause(true);
            Engine.Sleep(3601);
            Engine.ApplicationPause(false);
            Assert.False(PlayerPrefs.HasKey("lastClassroomType"));
            Assert.False(PlayerPrefs.HasKey("lastClassroomTeacher"));
        }

        /// <summary>Stands between the app and the game server, holding back the files of one name until released.</summary>
        sealed class LateServer : IDisposable
        {
            /// <summary>
            /// A single HttpClient, shared by all instances, forwards every request.
            /// </summary>
            static readonly HttpClient s_client = new HttpClient();
            readonly HttpListener m_listener = new HttpListener();
            /// <summary>
            /// Completed once, by Release. Every held request awaits it, and requests that arrive
            /// after completion pass straight through.
            /// </summary>
            readonly TaskCompletionSource<bool> m_released = new TaskCompletionSource<bool>();
            public readonly string Url;

            public LateServer(string server, string heldFile)
            {
                // Binding to port 0 lets the system pick a free loopback port. The probe reads
                // that port and stops, and the listener is then started on it through its URL
                // prefix.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start(); Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
                m_listener.Prefixes.Add(Url + "/");
                m_listener.Start();
                // The accept loop runs in the background until the listener closes.
                // GetContextAsync then throws, and the catch ends the loop.
                Task.Run(async () =>
                {
                    while (m_listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = await m_listener.GetContextAsync(); }
                        catch (Exception) { return; }
                        // Each request is handled on its own task, so a held bundle does not block
                        // the requests that arrive after it.
                        _ = Task.Run(async () =>
                        {
                            // Only paths ending in the held file name wait. Each request is then
                            // forwarded to the real server with the same method, path and query,
                            // and the reply's status and body are copied back.
                            if (context.Request.Url.AbsolutePath.EndsWith(heldFile)) await m_released.Task;
                            var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), server + context.Request.Url.PathAndQuery);
                            if (context.Request.HasEntityBody) request.Content = new StreamContent(context.Request.InputStream);
                            using (var reply = await s_client.SendAsync(request))
                            {
                                context.Response.StatusCode = (int)reply.StatusCode;
                                await reply.Content.CopyToAsync(context.Response.OutputStream);
                            }
                            context.Response.Close();
                        });
                    }
                });
            }

            public void Release() { m_released.TrySetResult(true); }

            /// <summary>
            /// Releases first so that held handlers can finish forwarding, then closes the
            /// listener, which ends the accept loop.
            /// </summary>
            public void Dispose() { Release(); m_listener.Close(); }
        }

        [Fact]
        public void Classroom_TheGradeBundleBeforeTheAssetsBundle_TheRoomIsBuiltWhenBothHaveLoaded()
        {
            using (var server = new LateServer(Server.Url, "Classroom_Assets.unity3d"))
            {
                // The app is pointed at the holding server, so Classroom_Assets.unity3d arrives
                // only after the grade bundle.
                App = PhoneApp.Start(server.Url);
                // The start-up ends only once the room is ready, so it is not waited for here.
                LoadAppInitScene();
                PhoneApp.SendMessageToGame("AppInit", "ClassroomMain");
                Assert.True(Engine.RunUntil(() => Logged("Classroom_Kinder.unity3d bundle type"), 3000));
                Engine.RunFrames(10);
                // Even after the Kinder bundle type is logged and ten more frames have run, no
                // room exists while the assets bundle is held.
                Assert.True(ClassroomControl.ClassroomInstance == null);

                // Release lets the assets bundle through. The room must then be built without any
                // logged exception, under a ClassroomControl parent, with the same badge and
                // teacher as the plain start.
                server.Release();
                Assert.True(Engine.RunUntil(RoomBuilt, 3000));
                Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
                Assert.NotNull(Room.parent.GetComponent<ClassroomControl>());
                Assert.Equal("Level03", Room.Find("Level").GetComponent<Image>().sprite.name);
                Assert.NotNull(Room.Find("TeacherPlaceholder/TeacherCaucasianK(Clone)"));
            }
        }

        [Fact]
        public void Classroom_InternationalRoomAndTheLocalInfoWhenTheReplyFails()
        {
            PlayerPrefs.SetString("MarketAndLanguage_Market", "INTERNATIONAL");
            var room = OpenClassroom();
            // The INTERNATIONAL market gives an INT_A or INT_B room, the international teacher, no
            // grade toggle and an empty calendar day.
            Assert.Contains(room.type, new[] { Classroom.Type.INT_A, Classroom.Type.INT_B });
            Assert.NotNull(Room.Find("TeacherPlaceholder/TeacherInternational(Clone)"));
            Assert.Null(Room.Find("TogglePlaceholder/ClassroomToggle(Clone)"));
            Assert.Equal("", Room.Find("Calendar/day").GetComponent<Text>().text);

            // A failed classroom-info reply: the local one is used; its level of 00 hides the badge.
            PlayerPrefs.DeleteAll();
            ServeCopy(dir => File.WriteAllText(Path.Combine(dir, "api", "user_get_classroom_info.json"), "{\"success\":false,\"payload\":{}}"));
            // The prefs are cleared and the info reply is served as a failure. The engine is then
            // reset with DataDir so that the app starts over.
            Engine.Reset(DataDir);
            room = OpenClassroom();
            // The log shows the retries gave up and the local JSON was requested, and that local
            // data yields the pre-K room.
            Assert.True(Logged("Api GetClassroomInfo failed too many times. Requesting local JSON"));
            Assert.False(Room.Find("Level").GetComponent<Image>().enabled);
            Assert.Equal(Classroom.Type.PRE_K, room.type);
        }
    }
}
