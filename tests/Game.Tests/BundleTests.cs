/*
 * Checks that asset bundles fetched from the test server's cdn folder give their assets back by
 * name, both through the current BundleLoadTool and through the legacy BundleUtility and
 * BundleLoadTool. Each test starts a load with callbacks that set local flags, runs the engine
 * until a flag is set, and only then asserts.
 */
using System.IO;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BundleTests : StartupTest
    {
        [Fact]
        public void J03_AssetBundles_PackagesLoadedByNameGiveTheirAssets()
        {
            // The response file is read from disk rather than asked of the server, so both bundle
            // tables keep every key instead of only the keys a request would name.
            var payload = JsonConvert.DeserializeObject<ApiResponse<MultiBundlePathPayload>>(
                File.ReadAllText(Path.Combine(Server.DataDir, "api", "unity_get_bundles.json"))).m_payload;
            // Failures are counted too, so the wait below ends even when a load fails; the
            // equality that follows then tells a failure apart from a success.
            int done = 0, failed = 0;
            foreach (var key in new[] { "StartupUI", "StartupAudio" })
                BundleLoadTool.instance.LoadBundle(payload.m_bundleInfo[key], Server.Url + "/cdn/" + payload.m_bundlePaths[key], () => done++, null, () => failed++);
            Engine.RunUntil(() => done + failed == 2);
            Assert.Equal(2, done);

            var ui = BundleLoadTool.instance.GetBundlePackage<MixedBundlePackage>("StartupUI.unity3d");
            var logo = (Texture2D)ui.GetAsset("logo");
            Assert.Equal(64, logo.width);
            GameObject panel = null;
            // The assertion right after this relies on the callback having run before GetAsset
            // returns.
            ui.GetAsset<GameObject>("StartupPanel", p => panel = p, null);
            Assert.NotNull(Object.Instantiate(panel).transform.Find("Title"));
            var audio = BundleLoadTool.instance.GetBundlePackage<AudioBundlePackage>("StartupAudio.unity3d");
            Assert.Equal(1.5f, ((AudioClip)audio.GetAsset("welcome")).length, 3);
            Assert.Null(BundleLoadTool.instance.GetBundlePackage<MixedBundlePackage>("Missing.unity3d"));
            Assert.Null(ui.GetAsset("missing"));
        }

        [Fact]
        public void LegacyBundles_LoadThroughTheUtilityAndUnloadOnAMemoryWarning()
        {
            bool ok = false;
            BundleUtility.instance.BundleLoader(Server.Url + "/cdn/bundles/legacy/Layout.json", Server.Url + "/cdn/bundles/legacy/Layout.unity3d", () => ok = true, null, null);
            Engine.RunUntil(() => ok);
            var package = BundleUtility.instance.bundledSystem.GetBundlePackage<CYDAVIK.Core.V1.Bundles.LayoutBundlePackage>("Layout.unity3d");
            var background = (Sprite)package.GetAsset("background");
            Assert.Equal(96, background.texture.height);

            new GameObject("Synapse").AddComponent<CYDAVIK.Core.Synapse.V1.Transmitter>();
            MemoryManager.Create().ReceivedMemoryWarning("low memory");
            // Unity's overloaded equality treats a destroyed object as null, which Assert.Null,
            // checking only the reference, would not.
            Assert.True(background == null);
        }

        [Fact]
        public void LegacyBundles_TheToolLoadsAManifestOnItsOwn()
        {
            var manifest = JsonConvert.DeserializeObject<CYDAVIK.Core.V1.Bundles.BundledSystemContainer>(
                File.ReadAllText(Path.Combine(Server.DataDir, "cdn", "bundles", "legacy", "Layout.json"))).m_manifest;
            // The url is replaced because the server's address is only fixed when it starts.
            manifest.m_packages[0].m_url = Server.Url + "/cdn/bundles/legacy/Layout.unity3d";
            bool ok = false;
            var tool = CYDAVIK.Core.V1.Bundles.BundleLoadTool.instance;
            tool.LoadAllBundles(manifest, () => ok = true, null, null);
            Engine.RunUntil(() => ok, 500);
            Assert.NotNull(tool.bundledSystem.GetBundlePackage<CYDAVIK.Core.V1.Bundles.LayoutBundlePackage>("Layout.unity3d"));
        }

        [Fact]
        public void LegacyBundles_ReportAFailedManifest()
        {
            bool failed = false;
            // None.json is not in the data folder, so the server answers 404 and the failure
            // callback is what ends the wait.
            BundleUtility.instance.BundleLoader(Server.Url + "/cdn/bundles/legacy/None.json", Server.Url + "/cdn/none", null, null, () => failed = true);
            Engine.RunUntil(() => failed, 500);
            Assert.True(failed);
        }
    }
}
