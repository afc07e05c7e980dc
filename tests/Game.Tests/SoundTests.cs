using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.UnityAudio;
using CYDAVIK.Puzzles.V1.Audio;
using NativeHost;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Covers both audio paths: sounds forwarded to the phone app by id, and Sound2D objects played
    /// in Unity by channel.
    /// </summary>
    public class SoundTests : StartupTest
    {
        /// <summary>
        /// Every phone-app sound here points at this one served clip. The expected calls compare
        /// against it as text.
        /// </summary>
        string Wav { get { return Server.Url + "/cdn/audio/silence.wav"; } }

        [Fact]
        public void J17_PhoneAppSoundsById_PlayAndCallBackOnce()
        {
            StartApp("StudentHomepageMain");
            var player = AudioPlayerController.Find();
            var ready = new List<string>();
            var complete = new List<string>();
            // The first argument is the ready callback. It must fire before play is asked for, so
            // the test waits on it.
            var sound = new Sound(id => ready.Add(id), "42", Wav, "CONTENT");
            player.AddAudio(sound);
            player.AddAudioComplete("42", id => complete.Add(id));
            Assert.Contains("addSound 42 " + Wav, App.Calls);
            // Ready comes back from the phone app rather than inside AddAudio, so frames have to
            // run before it arrives.
            Engine.RunUntil(() => ready.Count > 0, 2000);
            Assert.Equal(new[] { "42" }, ready);

            player.PlayAudio("42");
            // Play, pause and play again on the same id. The expected call list holds one addSound
            // only, so resuming must not add the sound a second time.
            Engine.RunFrames(5);
            player.PauseAudio("42");
            player.PlayAudio("42");
            Engine.RunUntil(() => complete.Count > 0, 200);
            Assert.Equal(new[] { "42" }, complete);
            player.StopAudio("42");
            // Only calls for id 42 are kept, and their order is checked as well as their presence.
            Assert.Equal(new[] { "addSound 42 " + Wav, "playSound 42", "pauseSound 42", "playSound 42", "stopSound 42" },
                App.Calls.Where(c => c.Contains("Sound 42") || c.StartsWith("addSound 42")).ToArray());

            // Once only: a second ready or complete for the same id runs nothing.
            PhoneApp.SendMessageToGame("NotifySoundReady", "42");
            // Repeats of both notifications come after the callbacks have already run once. The
            // two counts must stay at one.
            PhoneApp.SendMessageToGame("NotifySoundComplete", "42");
            Assert.Single(ready);
            Assert.Single(complete);

            // The baseline is taken here because the earlier plays are already counted.
            // PlayOrLoadAndPlay by URL must add exactly one more playSound.
            int played = CallCount("playSound");
            player.PlayOrLoadAndPlay(Wav);
            Engine.RunUntil(() => CallCount("playSound") > played, 2000);
            Assert.Equal(played + 1, CallCount("playSound"));
        }

        /// <summary>
        /// A Sound2D's object is named by its id. Null means the sound is gone, which is how the
        /// asserts check that a sound ended itself. GameObject.Find sees active objects only.
        /// </summary>
        static Sound2D Sound(string id) { var go = GameObject.Find(id); return go == null ? null : go.GetComponent<Sound2D>(); }

        [Fact]
        public void J18_UnitySoundsByChannel_PlayPauseStopAndEndThemselves()
        {
            StartApp("StudentHomepageMain");
            // The creator needs one Step before UnityAudioPlayerController.instance and
            // AudioController2D exist.
            new GameObject("Audio").AddComponent<UnityAudioCreator>();
            Engine.Step();
            var player = UnityAudioPlayerController.instance;
            Assert.NotNull(GameObject.Find("AudioController2D"));

            player.PlayAudio("voice", ChannelType.NO_CHANNEL, "Audio/silence", false);
            // The fx sound is loaded from a URL and starts frames later. The voice sound comes
            // from Resources and is checked without waiting.
            player.PlayAudio("fx", ChannelType.FX, Wav);
            Engine.RunUntil(() => Sound("fx").GetComponent<AudioSource>().isPlaying, 2000);
            Assert.True(Sound("voice").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(ChannelType.FX, Sound("fx").channel);
            // Sounds on a channel are parented under an object named after that channel.
            Assert.Equal("FX", Sound("fx").transform.parent.name);
            // A sound paused on its channel resumes by its ID; no second one is made.
            player.PauseAudio("fx", ChannelType.FX);
            Assert.True(Sound("fx").isPaused);
            player.PlayAudio("fx", ChannelType.FX, Wav);
            Assert.False(Sound("fx").isPaused);
            // Resuming by id must leave exactly one Sound2D on the channel.
            Assert.Single(Sound("fx").transform.parent.GetComponentsInChildren<Sound2D>());

            player.PauseAudio("voice", ChannelType.NO_CHANNEL);
            Assert.True(Sound("voice").isPaused);
            player.PlayAudio("voice", ChannelType.NO_CHANNEL, null, false);
            Assert.False(Sound("voice").isPaused);
            // An empty id stops the whole channel. Unity destroys objects at the end of the frame,
            // so a Step is needed before the check.
            player.StopAudio("", ChannelType.FX);
            Engine.Step();
            Assert.Null(Sound("fx"));

            // The app in the background pauses what plays and resumes only that.
            Engine.ApplicationPause(true);
            Assert.True(Sound("voice").isPaused);
            Engine.ApplicationPause(false);
            Assert.False(Sound("voice").isPaused);

            // A sound ends itself when its clip has played.
            Engine.RunUntil(() => Sound("voice") == null, 100);
            Assert.Null(Sound("voice"));

            // A scene load stops everything.
            player.PlayAudio("music", ChannelType.NO_CHANNEL, "Audio/silence", false);
            // LoadSceneSC goes through the Transmitter like any other scene command. One Step lets
            // the stop take effect.
            Transmitter.instance.ReceiveCommand(new LoadSceneSC("ClassroomMain"));
            Engine.Step();
            Assert.Null(Sound("music"));

            // The phone-app forwarder made by the gate.
            UnityAudio.Find().AddSound("7", Wav, "CONTENT", false, false);
            UnityAudio.Find().PlaySound("7");
            Assert.Contains("addSound 7 " + Wav, App.Calls);
            Assert.Contains("playSound 7", App.Calls);
        }

        [Fact]
        public void J18_AudioData_FiresItsTimestampsAndMovesTheCaptionOn()
        {
            // Both objects start inactive, so Awake and OnEnable wait until the private fields
            // below are set by reflection.
            var captionObject = new GameObject("Caption");
            captionObject.SetActive(false);
            var caption = captionObject.AddComponent<CaptionText>();
            SetField(caption, "m_font", new Font());
            SetField(caption, "m_text", "C is Candle");
            var dataObject = new GameObject("AudioData");
            dataObject.SetActive(false);
            var data = dataObject.AddComponent<AudioData>();
            SetField(data, "m_clip", Resources.Load<AudioClip>("Audio/silence"));
            SetField(data, "m_captionText", caption);
            SetField(data, "m_timestamps", new List<float> { 0.1f, 0.3f });
            // The event list starts empty so that the two AddTimestampEvent calls fill it in
            // order, one event per timestamp: 0.1 and 0.3.
            SetField(data, "TimestampsEvent", new List<UnityEvent>());
            data.AddTimestampEvent(data.OnTimestampActionOne);
            data.AddTimestampEvent(data.OnTimestampActionTwo);
            // What the caption shows right after each timestamp's actions ran.
            var shown = new List<string>();
            var text = captionObject.GetComponent<TextMesh>();
            // These listeners are added after each event's action. They record the caption as it
            // stands once that action has run.
            foreach (var e in Field<List<UnityEvent>>(data, "TimestampsEvent")) e.AddListener(() => shown.Add(text.text));
            // The caption is activated before the data, so it is ready when the data starts
            // firing.
            captionObject.SetActive(true);
            dataObject.SetActive(true);
            Engine.Step();

            Engine.RunUntil(() => Field<int>(data, "m_timestampsCounter") == 1, 100);
            Assert.Equal(new[] { "C is Candle" }, shown);
            Assert.Equal(1, Field<int>(caption, "m_indexer"));
            // The counter reaches 1 only after the 0.1 timestamp. The 0.16 bound leaves room for
            // the frame in which it fired.
            Assert.InRange(Time.time, 0.1f, 0.16f);
            Engine.Step();
            // On the next frame the word at index 1 gets the colour tag.
            Assert.Contains(">is</color>", text.text);
            Engine.RunUntil(() => Field<int>(data, "m_timestampsCounter") == 2, 100);
            Assert.Equal(new[] { "C is Candle", "D is Drink" }, shown);
            // Once both timestamps have fired, none are left.
            Assert.False(Field<bool>(data, "m_timestampsAvailable"));
        }

        [Fact]
        public void UnityAudio_StoppedChannelUnknownIdAndLoopingSound()
        {
            StartApp("StudentHomepageMain");
            new GameObject("Audio").AddComponent<UnityAudioCreator>();
            Engine.Step();
            var player = UnityAudioPlayerController.instance;

            // Nothing on a channel that was never played, nor for an id nobody knows.
            player.StopAudio("", ChannelType.MONSTERS);
            player.PauseAudio("nobody", ChannelType.NO_CHANNEL);
            player.PlayAudio("nobody", ChannelType.NO_CHANNEL, null, false);
            Assert.Null(GameObject.Find("nobody"));

            // A looping sound does not end itself.
            var loop = Sound2D.Play("Audio/silence", ChannelType.NO_CHANNEL, 1, false, 1, true, "loop");
            // 200 frames with no end, while still playing, shows the looping sound does not
            // destroy itself.
            Engine.RunFrames(200);
            Assert.NotNull(Sound("loop"));
            Assert.True(loop.GetComponent<AudioSource>().isPlaying);
        }

        /// <summary>
        /// Reaches public and private instance fields. A wrong name makes GetField return null, and
        /// the call then throws NullReferenceException.
        /// </summary>
        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }
    }
}
