/*
 * Tests for localization and start-up behaviour, run on a StartupTest base. The tests cover market
 * and language chosen from navigation parameters and kept in PlayerPrefs, translation of component
 * trees with observer notification, a missing language file, and the key container after a save
 * and load. They also cover the device class read from the screen, a content-sync panel download,
 * resets during start-up, and internet reachability. TranslationManager.instance is a static
 * singleton shared by every test, so Dispose reselects English, and tests that add an observer
 * remove it before asserting. Frames are driven through Engine, whose Log collects the messages
 * that several assertions search.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Localization.LinguaFranca.Runtime;
using Core.Localization.LinguaFranca.Testtime;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.DalneTia;
using NativeHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LocalizationTests : StartupTest
    {
        /// <summary>
        /// Runs after each test: the language a test selected would otherwise stay in the singleton
        /// and change what the next test sees.
        /// </summary>
        public override void Dispose()
        {
            // English is reselected before base.Dispose so the reset happens while the test's
            // set-up is still in place.
            TranslationManager.instance.SelectLanguage(Language.en_US);
            base.Dispose();
        }

        [Fact]
        public void J13_MarketAndLanguage_FromNavigationParametersKeptInPrefs()
        {
            StartApp("StudentHomepageMain");
            MarketLocation market;
            Language language;

            // The game maps market "cn" and language "zhs" to INTERNATIONAL and zh_CN, as the next
            // asserts check.
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"BasicsLandingMain\",\"parameters\":{\"market\":\"cn\",\"user_language\":\"zhs\"}}");
            MarketAndLanguage.Initialize(out market, out language);
            Assert.Equal(MarketLocation.INTERNATIONAL, market);
            Assert.Equal(Language.zh_CN, language);

            // A launch with no parameters: the kept values come back.
            typeof(CYDAVIK.Core.V1.Scenes.SceneLoader).GetField("m_navigateParameters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            MarketAndLanguage.Initialize(out market, out language);
            Assert.Equal(MarketLocation.INTERNATIONAL, market);
            Assert.Equal(Language.zh_CN, language);

            // An unknown language leaves English and does not change the kept one.
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"BasicsLandingMain\",\"parameters\":{\"market\":\"com\",\"user_language\":\"xx\"}}");
            MarketAndLanguage.Initialize(out market, out language);
            // Market "com" maps to US, while the unknown "xx" falls back to en_US for this launch
            // only.
            Assert.Equal(MarketLocation.US, market);
            Assert.Equal(Language.en_US, language);
            Assert.Equal("zh_CN", PlayerPrefs.GetString("MarketAndLanguage_Language"));
        }

        [Fact]
        public void J14_Localization_TranslatesTreesAndRestoresEnglish()
        {
            // Builds a tree whose root holds the fixture and a child "Window". The Text sits on
            // its own GameObject outside that tree and is reached only through the button_1 field.
            var root = new GameObject("Screen");
            var fixture = root.AddComponent<TestScriptForLocalization>();
            var windows = new GameObject("Window");
            windows.transform.SetParent(root.transform, false);
            var texts = windows.AddComponent<TestScriptForLocalizationWIndows>();
            var text = new GameObject("Text").AddComponent<Text>();
            text.text = "yes";
            texts.button_1 = text;
            // LFHandlerComponent on the root is the handler whose Translate is called again near
            // the end of the test.
            root.AddComponent<LFHandlerComponent>();
            var heard = new List<Language>();
            // Records each language the manager announces. It is added before the first
            // SelectLanguage so that every notification in the test is captured.
            System.Action<Language> observer = l => heard.Add(l);
            TranslationManager.instance.m_observerDelegates += observer;

            TranslationManager.instance.SelectLanguage(Language.zh_CN);
            // Only the localized field is translated to Chinese; nonLocalizedWordNo keeps its
            // English word.
            Assert.Equal("是", fixture.localizedFieldYes);
            Assert.Equal("no", fixture.nonLocalizedWordNo);
            Assert.Equal("是", text.text);

            TranslationManager.instance.SelectLanguage(Language.en_US);
            // Going back to English restores the key text on the Text object, not the Chinese
            // word.
            Assert.Equal("yes", text.text);

            // Re-sent, and on a second enable.
            TranslationManager.instance.SelectLanguage(Language.fr_FR);
            // The text is set back to the key "yes" before resending, so "oui" can only come from
            // the resend and not from a leftover value.
            text.text = "yes";
            TranslationManager.instance.SendTranslationMessage();
            Assert.Equal("oui", text.text);
            // Turning the component off and on again fires its enable handler, which translates
            // the tree again; the text is reset to "yes" first for the same reason as above.
            var rerun = root.AddComponent<RunTranslateOnEnable>();
            text.text = "yes";
            rerun.enabled = false;
            rerun.enabled = true;
            Assert.Equal("oui", text.text);
            // The observer is removed before the check, so nothing later in the test adds to
            // heard.
            TranslationManager.instance.m_observerDelegates -= observer;
            // Five notifications: one per SelectLanguage (zh_CN, en_US, fr_FR), then fr_FR again
            // from SendTranslationMessage and fr_FR again from the re-enable.
            Assert.Equal(new[] { Language.zh_CN, Language.en_US, Language.fr_FR, Language.fr_FR, Language.fr_FR }, heard);

            // A key with no translation keeps its text.
            Assert.Equal("Untranslated", TranslationInterpreter.instance.LocalizeString("Untranslated"));

            // The test GUI's plural and context look-ups.
            var gui = new GameObject("Gui").AddComponent<TestLanguageGui>();
            // Field<T> reads private fields of the GUI. The counts 1, 2 and 5 pick the three
            // Russian plural forms, and the two context strings show that one English word gives
            // different translations depending on context.
            PressGUI("russian");
            Assert.Equal("1 минута", Field<string>(gui, "m_pluralFrormStr1"));
            Assert.Equal("2 минуты", Field<string>(gui, "m_pluralFrormStr2"));
            Assert.Equal("5 минут", Field<string>(gui, "m_pluralFrormStr3"));
            Assert.Equal("Файл", Field<string>(gui, "m_strWithContext1"));
            Assert.Equal("Напильник", Field<string>(gui, "m_strWithContext2"));

            // English again: the look-ups give back their keys, and a tree translated anew stays English.
            PressGUI("english");
            // Under English the plural look-up returns its key as stored, with the {0} placeholder
            // unformatted.
            Assert.Equal("{0} minute", Field<string>(gui, "m_pluralFrormStr2"));
            Assert.Equal("File", Field<string>(gui, "m_strWithContext1"));
            // A fresh Translate on the root after the switch gives back the English key for the
            // localized field.
            root.GetComponent<LFHandlerComponent>().Translate();
            Assert.Equal("yes", fixture.localizedFieldYes);
        }

        [Fact]
        public void Localization_MissingLanguageFileAndDuplicateJsonKeys()
        {
            // es-ES ships no file: nothing is translated, the observers still hear of it.
            var heard = new List<Language>();
            System.Action<Language> observer = l => heard.Add(l);
            TranslationManager.instance.m_observerDelegates += observer;
            // es_ES has no .mo file, yet observers are still told of the change, and a log line
            // names the missing path.
            TranslationManager.instance.SelectLanguage(Language.es_ES);
            TranslationManager.instance.m_observerDelegates -= observer;
            Assert.Equal(new[] { Language.es_ES }, heard);
            Assert.Contains(Engine.Log, l => l.Contains("Language file not found in StreamingAssets/locales/es-ES/po/main.mo"));

            var keys = new LocalizationKeyContainer();
            // The same name is added twice; after the Saver/Loader round trip, the look-up returns
            // the first entry's tanslatedString.
            keys.Add(new LocalizationKeyInfo { name = "hello", tanslatedString = "first" });
            keys.Add(new LocalizationKeyInfo { name = "hello", tanslatedString = "second" });
            var copy = (LocalizationKeyContainer)Loader.instance.LoadObjectFromString(Saver.instance.ConvertObjectToString(keys), typeof(LocalizationKeyContainer));
            Assert.Equal("first", copy.GetFromSortedKeys("hello"));
            // A missing key gives null here, whereas LocalizeString gives back the key itself.
            Assert.Null(copy.GetFromSortedKeys("missing"));
        }

        [Fact]
        public void J15_DeviceClass_FromTheScreen()
        {
            // Screen values are static and shared across tests, so they are saved here and put
            // back in finally.
            int width = Screen.width, height = Screen.height;
            float dpi = Screen.dpi;
            try
            {
                new GameObject("Camera").AddComponent<Camera>();
                Screen.width = 1920; Screen.height = 1080; Screen.dpi = 400f;
                // The 1920×1080 diagonal is about 2202.9 px; divided by 400 dpi that is about
                // 5.507 inches, hence the 5.5–5.51 range, a phone and 16:9.
                Assert.InRange(QualityManager.GetDisplaySize(), 5.5f, 5.51f);
                Assert.Equal(HandheldType.PHONE, QualityManager.GetDeviceType());
                Assert.Equal(AspectRatio.WIDE_16_9, QualityManager.GetAspect());

                // The 2048×1536 diagonal is 2560 px; at 264 dpi that is about 9.7 inches, which
                // gives a tablet and 4:3.
                Screen.width = 2048; Screen.height = 1536; Screen.dpi = 264f;
                Assert.Equal(HandheldType.TABLET, QualityManager.GetDeviceType());
                Assert.Equal(AspectRatio.STANDARD_4_3, QualityManager.GetAspect());
            }
            finally { Screen.width = width; Screen.height = height; Screen.dpi = dpi; }
        }

        [Fact]
        public void J10_ContentSyncPanel_DownloadsTheListedFiles()
        {
            var saved = Path.Combine(Application.streamingAssetsPath, "configexamplemodel");
            new GameObject("NetworkController").AddComponent<NetworkController>();
            var panel = new GameObject("ABSwitcherPanel").AddComponent<ABSwitcherPanel>();
            // One frame runs so the panel is up before its GUI button is pressed.
            Engine.Step();
            try
            {
                PressGUI("download AB version config from server to SA");
                // Waits up to 2000 frames for three "loaded one file" lines. They are sorted
                // before comparing, so the check does not depend on the order in which downloads
                // finish.
                Engine.RunUntil(() => Engine.Log.Count(l => l.Contains("loaded one file")) == 3, 2000);

                Assert.Equal(new[] { "[Log] loaded one file  1 of 3", "[Log] loaded one file  2 of 3", "[Log] loaded one file  3 of 3" },
                    Engine.Log.Where(l => l.Contains("loaded one file")).OrderBy(l => l).ToArray());
                Assert.True(File.Exists(Path.Combine(saved, "initialdocs_a", "model", "main.json")));
                Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "drawingmodel", "initialdocs_a", "model", "main.json")));
                // The paintbymodel file is the one that failed with the 404, so nothing is written
                // for it.
                Assert.False(File.Exists(Path.Combine(Application.streamingAssetsPath, "paintbymodel", "initialdocs_a", "doc_1", "main.json")));
                Assert.Contains(Engine.Log, l => l.Contains("WWW Error: 404"));
                // Completion comes once, after the last file, with the one that failed.
                Assert.Equal("[Log] falied  file  1 of 3", Engine.Log.Single(l => l.Contains("falied  file")));
            }
            finally
            {
                // Deletes what the download wrote under StreamingAssets, so later tests start
                // without these folders.
                foreach (var dir in new[] { "configexamplemodel", "drawingmodel/initialdocs_a", "fileinfocontainer" })
                    Directory.Delete(Path.Combine(Application.streamingAssetsPath, dir), true);
            }
        }

        [Fact]
        public void J16_ResetWhileStarting_ClearsAndStartsAgain()
        {
            var appInit = LoadAppInitScene();
            PhoneApp.SendMessageToGame("AppInit", "BasicsLandingMain");
            // The pause comes only after m_init is true, so the reset happens partway through
            // start-up.
            Engine.RunUntil(() => Field<bool>(appInit, "m_init"), 100);

            Engine.ApplicationPause(true);
            // Uses Unity's overloaded ==, which reports a destroyed object as null; Assert.Null
            // would see a reference that is still non-null.
            Assert.True(appInit == null);
            Assert.NotNull(Object.FindObjectOfType<ResetApp>());

            // Resuming lets ResetApp start the app again on the scene passed to AppInit, after
            // which ResetApp is gone.
            Engine.ApplicationPause(false);
            Engine.RunUntil(() => Engine.SceneName == "BasicsLandingMain", 5000);
            Assert.Equal("BasicsLandingMain", Engine.SceneName);
            Assert.Null(Object.FindObjectOfType<ResetApp>());
        }

        [Fact]
        public void J16_AutoReset_ProbesThenResetsAndStartsAgain()
        {
            var appInit = LoadAppInitScene();
            // ResetWhenConnected gets the scene to start on; the asserts show the init scene
            // destroyed, that scene reached, and the AutoResetApp removed.
            new GameObject("AutoReset").AddComponent<AutoResetApp>().ResetWhenConnected("BasicsLandingMain");
            Engine.RunUntil(() => Engine.SceneName == "BasicsLandingMain", 5000);
            Assert.Equal("BasicsLandingMain", Engine.SceneName);
            Assert.True(appInit == null);
            Assert.Null(Object.FindObjectOfType<AutoResetApp>());
        }

        [Fact]
        public void J16_InternetChecker_ReachableOnlyWhenTheServerAnswers()
        {
            StartApp("StudentHomepageMain");
            InternetChecker.interval = 0f;
            // null means no report has arrived yet; RunUntil waits for any value.
            bool? reported = null;
            InternetChecker.InternetReachabilityDelegate listener = r => reported = r;
            InternetChecker.OnInternetReachabilityChange += listener;
            InternetChecker.CheckConnection();
            Engine.RunUntil(() => reported != null, 2000);
            Assert.True(reported);

            // The server gone, its port is closed.
            Server.Dispose();
            // Cleared again so the earlier true report cannot end the second wait.
            reported = null;
            InternetChecker.CheckConnection();
            Engine.RunUntil(() => reported != null, 2000);
            // The listener is removed before asserting, so later checks in other tests don't write
            // to this local.
            InternetChecker.OnInternetReachabilityChange -= listener;
            Assert.False(reported);
        }
    }
}
