/*
 * Download wraps the requested URL and the "NoVariant" variant in a double-nested JSON array,
 * stores it as the gate's pending parameters, and calls the "unity_get_bundles" API. For every
 * returned bundle system, each package's URL becomes the CDN root plus the bundle path at the same
 * position. Each package is then downloaded through BundleManager with callbacks that only log.
 */
using UnityEngine;
using System.Linq;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.Utils.V2;
using Newtonsoft.Json;
using CYDAVIK.Core.Bundles.V2;

namespace CYDAVIK.Core.Bundles.V2
{
	public class BundleKeysUpdater : BaseUpdater<BundleKeysUpdater>
	{
		protected override void Download (string url, string pathToSave)
		{			
			string jsonWithArgs = "[[" + JsonConvert.SerializeObject(new CYDAVIK.Core.V1.WebServices.BundleArguments(url, "NoVariant")) + "]]";
			Gate.Find().pendingJsonParams = jsonWithArgs;
			Client.instance.ApiRequest("unity_get_bundles", bundleJson => {
				ApiResponse<MultiBundlePathPayload> responseData = JsonConvert.DeserializeObject<ApiResponse<MultiBundlePathPayload>>(bundleJson);
				for(int i = 0; i < responseData.m_payload.m_bundleInfo.Count; ++i)
				{
					var systemData = responseData.m_payload.m_bundleInfo.ElementAt(i);
					for(int j = 0; j < systemData.Value.m_manifest.m_packages.Count; ++j)
					{					
						BundlePackageMetadata bundle = systemData.Value.m_manifest.m_packages[j];
						// Bundle info and bundle paths are paired by position through ElementAt,
						// so both must list systems in the same order; all packages of one system
						// get the same URL.
						bundle.m_url = Client.instance.resources.m_apiDomains["cdn_content_root_url"] + "/" + responseData.m_payload.m_bundlePaths.ElementAt(i).Value;
						StartCoroutine(BundleManager.instance.DownloadBundle(bundle, bundlePackage => {Debug.Log("Downloaded " + bundlePackage.name);}, bundlePackageMetadata => {Debug.Log("Failed " + bundlePackageMetadata.m_packageName);}));
					}
				}
			}, 1);
		}
	}
}
