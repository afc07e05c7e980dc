using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Struct for processing either /assets/manifest.dat
/// or the downloadable_manifest data in json payload
/// </summary>
public class DownloadableManifest
{
	[JsonProperty("file_location")]
	public string m_fileLocation;

	[JsonProperty("file_location_v2")]
	public string m_fileLocationV2;

	/// <summary>
	/// Parallel to m_fileSize, one size per name.
	/// </summary>
	[JsonProperty("file_names")]
	public string[] m_fileNames;

	[JsonProperty("file_size")]
	public int[] m_fileSize; 

	[JsonProperty("files")]
	public DownloadableManifestFile[] m_files;
}

/// <summary>
/// First download version of downloadable zips returns this structure
/// </summary>
public class DownloadableManifestFile
{
	[JsonProperty("name")]
	public string m_name;

	/// <summary>
	/// Passed on as the expected size when the zip is downloaded.
	/// </summary>
	[JsonProperty("size")]
	public float m_size;

	[JsonProperty("priority")]
	public int m_priority;

	/// <summary>
	/// Compared with the stored hash file; when they differ the zip is downloaded again.
	/// </summary>
	[JsonProperty("hash")]
	public string m_hash;

	[JsonProperty("manifest")]
	public string[] m_manifest; // files within the zip
}
