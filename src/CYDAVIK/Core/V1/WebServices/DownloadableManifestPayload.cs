using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices 
{
	/// <summary>
	/// Structs for et_server call "download_assets"
	/// currently this is the  RESPONSE payload structure for the 
	/// "DLC_4.X"  "assets" "downloadable_manifest" data
	/// </summary>
	public class DownloadableManifestPayload : Payload 
	{
		/// <summary>
		/// The key names the DLC version section of the response; when it is missing, m_assets is
		/// null and the manifest path falls back to bundles.
		/// </summary>
		[JsonProperty("DLC_4.1")]
		public DownloadableManifestAssets m_assets;
	}

	public class DownloadableManifestAssets
	{
		[JsonProperty("assets")]
		public DownloadableManifest m_manifest;
	}

}
