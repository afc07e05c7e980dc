/*
 * Start-up tests that drive the app's initialisation through the phone-app messages and helpers of
 * StartupTest, then check fields, log lines and the scene tree. The base constructor already
 * serves the default data, so most tests call StartApp straight away. A test that needs different
 * server data calls ServeCopy before starting, because that restarts both the server and the phone
 * app on the changed copy. StartApp runs frames until m_wasInitialized is set and then steps once
 * more, so every later check sees a finished start-up.
 */
using System.IO;
using System.Linq;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.Scenes;
using NativeHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartupTests : StartupTest
    {
        /// <summary>
        /// Finds a child by its path under LoadingScreen and returns only its own active flag, so a
        /// child under an inactive parent still counts as active.
        /// </summary>
        static bool Active(string path) { return GameObject.Find("LoadingScreen").transform.Find(path).gameObject.activeSelf; }

        [Fact]
        public void J01_StartUp_DownloadsBundlesBuildsContainerAndShowsTheScene()
        {
            var appInit = StartApp("StudentHomepageMain");

            // Two bundles in the default data, both expected to finish; the failing-requests test
            // checks that the same counter stays at 0.
            Assert.Equal(2, Field<int>(appInit, "m_totalBundleComplete"));
            Assert.Equal("StudentHomepageMain", ShownPersistentScene());
            Assert.True(Field<Component>(appInit, "m_persistentContainer") != null);
            Assert.Equal(1f, GameObject.Find("LoadingScreen").GetComponentInChildren<Slider>().value);
            Assert.True(Active("abc_logo_com") && Active("ela_text_com"));
            Assert.False(Active("abc_logo_cn"));
            // The first call the phone app records is the progress indicator being switched off.
            Assert.Equal("toggleProgressIndicator False", App.Calls[0]);

            // A load command that names the market switches the loading screen to it.
            PhoneApp.SendMessageToGame("NavigateWithParameters", "{\"scene\":\"BasicsLandingMain\",\"parameters\":{\"market\":\"cn\"}}");
            // The loading screen is checked before the Step, so the market switch must happen
            // while the message is handled and not when the scene loads.
            Assert.True(Active("abc_logo_cn") && Active("generic_popup/Button/retry_cn"));
            Assert.False(Active("abc_logo_com"));
            Engine.Step();
            Assert.Equal("BasicsLandingMain", Engine.SceneName);
        }

        [Fact]
        public void J01_StartUpOnAUnityScene_ThePersistentScenesBuiltHiddenFirst()
        {
            StartApp("BasicsLandingMain");
            // Waits until no phone-app requests and no file work are pending, then 30 more frames,
            // so the hidden persistent scenes have time to finish building before they are
            // checked.
            Engine.RunUntil(() => App.PendingRequests == 0 && Engine.PendingIO == 0, 2000);
            Engine.RunFrames(30);
            Assert.Equal("BasicsLandingMain", Engine.SceneName);
            // The search includes inactive children, so every persistent scene is checked, not
            // only the visible ones.
            foreach (var scene in PersistentContainer.instance.GetComponentsInChildren<PersistentContainerChild>(true))
            {
                Assert.True(scene.isReady);
                Assert.False(scene.gameObject.activeSelf);
            }
            // Any exception logged during this background build fails the test.
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
        }

        [Fact]
        public void J02_ContentZips_ExtractedWithHashAndFetchedAgainOnlyWhenChanged()
        {
            StartApp("BasicsLandingMain");
            Assert.Equal("Welcome to the content pack.\n", File.ReadAllText(Path.Combine(DataDir, "welcome.txt")));
            Assert.Equal("content-1", File.ReadAllText(Path.Combine(DataDir, "dlc", "content.zip_hashInfo.txt")));
            // Matches the log text exactly as written, with two spaces after the word.
            Assert.Equal(1, Engine.Log.Count(l => l.Contains("Downloading  path = /dlc/content.zip")));

            // The same hash on the next start fetches nothing.
            Engine.Reset(DataDir);
            // The Reset is given the same DataDir, so this second start sees the extracted files
            // and the stored hash from the first start.
            StartApp("BasicsLandingMain");
            Assert.Equal("BasicsLandingMain", Engine.SceneName);
            Assert.Equal(0, Engine.Log.Count(l => l.Contains("Downloading")));

            // A new hash fetches the zip again.
            ServeCopy(dir => File.WriteAllText(Path.Combine(dir, "api", "download_assets.json"),
                File.ReadAllText(Path.Combine(dir, "api", "download_assets.json")).Replace("content-1", "content-2")));
            // ServeCopy has served download_assets.json with content-1 replaced by content-2. The
            // stored hash no longer matches, so one download follows and the hash file is
            // rewritten.
            Engine.Reset(DataDir);
            StartApp("BasicsLandingMain");
            Assert.Equal(1, Engine.Log.Count(l => l.Contains("Downloading")));
            Assert.Equal("content-2", File.ReadAllText(Path.Combine(DataDir, "dlc", "content.zip_hashInfo.txt")));
        }

        [Fact]
        public void StartUp_GoesOnWithoutBundlesOrZipsWhenTheirRequestsFail()
        {
            // Deleting both JSON files makes the manifest request and the bundle request fail.
            ServeCopy(dir =>
            {
                File.Delete(Path.Combine(dir, "api", "download_assets.json"));
                File.Delete(Path.Combine(dir, "api", "unity_get_bundles.json"));
            });

            // Starting on ClassroomMain shows that the container is still built and navigated to,
            // even with no bundles at all.
            var appInit = StartApp("ClassroomMain");

            Assert.Contains(Engine.Log, l => l.Contains("Nothing to download because DownloadableManifestPayload was not correctly downloaded."));
            Assert.Contains(Engine.Log, l => l.Contains("unity_get_bundles failed. Starting InitPersistentContainer without bundles."));
            Assert.Equal(0, Field<int>(appInit, "m_totalBundleComplete"));
            Assert.Equal("ClassroomMain", ShownPersistentScene());
        }

        [Fact]
        public void AppInit_WaitsForThePhoneAppBeforeStarting()
        {
            // Loads the scene without sending AppInit; after 100 frames no requestApiPayload call
            // has been made, so nothing starts on its own.
            var appInit = LoadAppInitScene();
            Engine.RunFrames(100);
            Assert.Equal(0, CallCount("requestApiPayload"));

            // A second AppInit after the start loads its scene at once.
            PhoneApp.SendMessageToGame("AppInit", "StudentHomepageMain");
            Engine.RunUntil(() => Field<bool>(appInit, "m_wasInitialized"), 5000);
            // Once m_wasInitialized is set, a second AppInit reaches its scene after a single
            // Step.
            PhoneApp.SendMessageToGame("AppInit", "SubjectPageMain");
            Engine.Step();
            Assert.Equal("SubjectPageMain", Engine.SceneName);
        }
    }
}
