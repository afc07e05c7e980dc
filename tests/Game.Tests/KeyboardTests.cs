/*
 * Runs the keyboard subject page end to end. After start-up, a gate bundle request loads the
 * keyboard bundle, MainExample builds the keyboard, and notes and songs arrive through API payload
 * requests. Tests press keys and buttons through Unity's event system, then read the phone app's
 * sound, tracking and page-action calls along with the key sprites and labels. The last test
 * serves a changed asset list in which one note has no sound and one song file is missing.
 */
using System.Linq;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class KeyboardTests : StartupTest
    {
        /// <summary>
        /// The start-up, the bundle loaded as the subject page loads it, then the keyboard made by the
        /// example scene's MainExample, its notes loaded.
        /// </summary>
        Keyboard OpenKeyboard(int songs = 2)
        {
            // m_startSounds records the sounds added during start-up, so later counts include only
            // the keyboard's sounds.
            StartApp("StudentHomepageMain");
            m_startSounds = CallCount("addSound");
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Gate.Find().pendingJsonParams = "[[{\"bundle_key\":\"sp_keyboard\",\"variant\":\"V4_1_4\",\"platform\":\"android\"}]]";
            Client.instance.ApiRequest("unity_get_bundles", json => Keyboard.LoadBundle(
                JsonConvert.DeserializeObject<GatePackage<ApiResponse<MultiBundlePathPayload>, MultiBundlePathPayload>>(WWW.UnEscapeURL(json)).m_response), 1);
            // Waits up to 2000 frames for the bundle to provide the keyboard object.
            Engine.RunUntil(() => Keyboard.KeyboardObject != null, 2000);
            new GameObject("Example").AddComponent<MainExample>();
            // songs is the number of song buttons expected when this returns. The missing-song
            // test passes 0 and waits for its one button afterwards.
            Engine.RunUntil(() => GameObject.Find("Keyboard") != null && CallCount("requestApiPayload") >= 4 && ButtonCount() == songs, 1000);
            Engine.RunFrames(5);
            return GameObject.Find("Keyboard").GetComponent<Keyboard>();
        }

        int m_startSounds;

        /// <summary>
        /// Returns 0 while there is no Grid, so it can be polled before the song list is built.
        /// </summary>
        static int ButtonCount() { var grid = GameObject.Find("Grid"); return grid == null ? 0 : grid.GetComponentsInChildren<MusicPlayButton>().Length; }

        /// <summary>
        /// Sends down, up and click in the order of a real tap. ExecuteEvents delivers them to
        /// handlers on the target, using the EventSystem made in OpenKeyboard.
        /// </summary>
        static void Press(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        }

        static Transform Key(string note) { return GameObject.Find("Keys").transform.Find(note); }

        [Fact]
        public void J23_PlayANote_AKeyPressPlaysItsNoteThroughThePhoneApp()
        {
            OpenKeyboard();
            // One sound a key, beside the homepage's welcome.
            Assert.Equal(6, CallCount("addSound") - m_startSounds);

            // A played sound is named by the id that an earlier addSound registered; the second
            // word of the playSound call is looked up among the addSound calls.
            int before = CallCount("playSound");
            Press(Key("E").gameObject);
            var played = App.Calls.Last(c => c.StartsWith("playSound"));
            Assert.Equal(before + 1, CallCount("playSound"));
            Assert.StartsWith("playSound ", played);
            Assert.Contains(App.Calls, c => c.StartsWith("addSound " + played.Split(' ')[1]));
            Assert.Equal(1, CallCount("trackEvent {\"actionName\":\"@keyboardInteraction\"}"));

            // Only the first press is tracked.
            Press(Key("C").gameObject);
            Assert.Equal(1, CallCount("trackEvent"));
        }

        [Fact]
        public void J24_Songs_ASongButtonPlaysItsTuneAndLightsItsKeys()
        {
            OpenKeyboard();
            // The page-action text asserted below for the song button corresponds to this gate
            // key.
            Keyboard.CURRENT_GATE_KEY = "en-tk-mu-kind";
            var buttons = GameObject.Find("Grid").GetComponentsInChildren<MusicPlayButton>(true);
            Assert.Equal(new[] { "Twinkle", "Scale" }, buttons.Select(b => b.MusicEntry.name).ToArray());

            Press(buttons[0].gameObject);
            Assert.Contains(App.Calls, c => c == "trackPageAction @linkClick linkName=native subject hub:native music and songs:keyboard:twinkle");
            // C lights first. When G lights, C is already dark, so keys light one at a time in the
            // order of the tune.
            var pressed = Key("C").GetComponent<UIKeyButton>().m_pressedSprite;
            Engine.RunUntil(() => Key("C").GetComponent<Image>().sprite == pressed, 300);
            Assert.Equal(pressed, Key("C").GetComponent<Image>().sprite);
            Assert.NotEqual(pressed, Key("G").GetComponent<Image>().sprite);
            Engine.RunUntil(() => Key("G").GetComponent<Image>().sprite == pressed, 300);
            Assert.NotEqual(pressed, Key("C").GetComponent<Image>().sprite);

            // At the end of the tune the keys are cleared.
            Engine.RunUntil(() => !Key("A").GetComponentInParent<Keyboard>().GetComponentInChildren<AudioPlayer>().enabled || Field<bool>(AudioPlayer.Instance, "playing") == false, 300);
            // After the tune ends, no key keeps the pressed sprite.
            Assert.All("CDEFGA", n => Assert.NotEqual(pressed, Key(n.ToString()).GetComponent<Image>().sprite));
        }

        [Fact]
        public void J25_NoteNames_TheLabelsButtonShowsAndHidesThem()
        {
            OpenKeyboard();
            // Names start hidden. The NotesOff button shows each key's name and activates NotesOn,
            // and the NotesOn button hides the names again.
            Keyboard.CURRENT_GATE_KEY = "en-fi-mu";
            var labels = GameObject.Find("Labels").transform;
            Assert.False(labels.Find("NotesOn").gameObject.activeSelf);

            Press(labels.Find("NotesOff/Button").gameObject);
            Assert.All("CDEFGA", n => Assert.True(Key(n.ToString()).Find("Name").gameObject.activeSelf));
            Assert.All("CDEFGA", n => Assert.Equal(n.ToString(), Key(n.ToString()).Find("Name").GetComponent<Text>().text));
            Assert.True(labels.Find("NotesOn").gameObject.activeSelf);
            Assert.Contains(App.Calls, c => c.EndsWith("native first grade art and music:keyboard:name of notes on"));

            Press(labels.Find("NotesOn/Button").gameObject);
            Assert.All("CDEFGA", n => Assert.False(Key(n.ToString()).Find("Name").gameObject.activeSelf));
        }

        [Fact]
        public void Keyboard_ANoteWithNoSoundAndASongWhoseFileIsMissing()
        {
            // The served copy renames the A note's sound so that no key finds it, and points one
            // song at a file that does not exist.
            ServeCopy(dir =>
            {
                var assets = System.IO.Path.Combine(dir, "api", "unity_get_assets.json");
                System.IO.File.WriteAllText(assets, System.IO.File.ReadAllText(assets).Replace("\"Note_a\"", "\"Note_x\"").Replace("/keyboard/songs/scale.json", "/keyboard/songs/missing.json"));
            });
            OpenKeyboard(0);
            int played = CallCount("playSound");
            // A key with no sound makes no playSound call and only logs.
            Press(Key("A").gameObject);
            Assert.Equal(played, CallCount("playSound"));
            Assert.True(Logged("No key with name Note_a was found in the sound notes dictionary."));

            // A song whose file is missing is left out: the other song's button shows.
            Engine.RunUntil(() => ButtonCount() == 1, 1000);
            // The missing song is logged and left out, and the other song's button is still made.
            Assert.True(Logged("Error downloading song json"));
            Assert.Equal(1, ButtonCount());
        }
    }
}
