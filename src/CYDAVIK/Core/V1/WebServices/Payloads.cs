/*
 * Declares response payloads for starting art activities, experience assets, bundle paths and
 * manifests, activity groups and the classroom. Each type extends Payload or ApiResponse<T>, or is
 * nested inside one, and JsonProperty maps snake_case JSON keys onto m_-prefixed fields. Several
 * payload and layout fields are read through ObjectOrEmptyArrayConverter. The generic types take a
 * Level subclass for per-level data or a Payload subclass for the response body.
 */
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.Bundles.V1B;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// T is the level type read into m_levelInfo and also passed to ArtEngineInfo&lt;T&gt;, so both
    /// use the same Level subclass.
    /// </summary>
    public class StartArtActivityPayload<T> : Payload where T : Level
    {
        [JsonProperty("log_id")]
        public long m_logID;
        [JsonProperty("rating")]
        public int m_rating;
        [JsonProperty("activity_info")]
        public ActivityInfo m_activityInfo; // info about activity
        [JsonProperty("engine_info")]
        public ArtEngineInfo<T> m_engineInfo = new ArtEngineInfo<T>(); // info about activity engine
        [JsonProperty("level_info")]
        public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>(); // info about levels
        [JsonProperty("art_info")]
        public ArtInfo m_artInfo = new ArtInfo(); // info about data used in the activity
    }

    public class ExperienceAssetsPayload : Payload
    {
        /// <summary>
        /// Has two levels of string keys ending in string values and starts empty. AssetPathPayload
        /// maps the same asset_info key with no initializer, so its field stays null when the key
        /// is absent.
        /// </summary>
        [JsonProperty("asset_info")]
        public Dictionary<string, Dictionary<string, string>> m_assets = new Dictionary<string, Dictionary<string,string>>();
    }

    public class AssetPathPayload : Payload
    {
        [JsonProperty("asset_info")]
        public Dictionary<string, Dictionary<string, string>> assetInfo;
    }


    /// <summary>
    /// Adds no members; it only narrows ApiResponse&lt;T&gt; to a Payload type.
    /// </summary>
    public class BundlePathApiResponse<T> : ApiResponse<T> where T : Payload
    {

    }

    public class BundlePathPayload : Payload
    {
        [JsonProperty("bundle_file")]
        public string m_bundle_file;
        [JsonProperty("bundle_json_file")]
        public string m_bundle_json_file;
    }

    public class BundledSystemPayload : Payload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths; // "image":"internal://expedMod_file_0"
        /// <summary>
        /// Here BundleInfo wraps only a manifest, while MultiBundlePathPayload maps the same
        /// bundle_info key to BundledSystemContainer values.
        /// </summary>
        [JsonProperty("bundle_info")]
        public Dictionary<string, BundleInfo> m_bundleInfo;

    }

    public class BundleInfo
    {
        [JsonProperty("manifest")]
        public BundledSystemManifest m_manifest;
    }

    public class MultiBundlePathPayload : Payload
    {
        [JsonProperty("bundle_paths")]
        public Dictionary<string, string> m_bundlePaths; // "image":"internal://expedMod_file_0"
        [JsonProperty("bundle_info")]
        public Dictionary<string, BundledSystemContainer> m_bundleInfo;
    }

    
    [Serializable]
    public class ActivityGroupInfoPayload : Payload
    {
        [JsonProperty("id")]
        public string m_pageId;

        [JsonProperty("name")]
        public string m_pageName;

        /// <summary>
        /// Has no initializer, so it is null when activity_ids is absent.
        /// </summary>
        [JsonProperty("activity_ids")]
        public int[] m_acitvityIds;

        [JsonProperty("activity_info")]
        public Dictionary<string, ActivityGroupInfo> m_activityInfo;
    }

    [Serializable]
    public class ActivityGroupInfo
    {
        /// <summary>
        /// A public delegate that takes an int, with no JsonProperty key of its own.
        /// </summary>
        public Action<int> receivedPlayCount;

        [JsonProperty("id")]
        public int m_id;

        [JsonProperty("name")]
        public string m_activityName;

        [JsonProperty("url")]
        public string m_url; // URL for flash file

        [JsonProperty("icon")]
        public string m_iconUrl;

        [JsonProperty("icontext")]
        public string m_iconLabel;

        [JsonProperty("description")]
        public string m_description; // If it is an art activity, this may be set

        [JsonProperty("type")]
        public string m_type; // art, cutout, misunderstoodmind, swf, interactive (link/url), factmachine

        [JsonProperty("flash_only")]
        public int m_flashOnly; // perhaps corresponds to device compatibility info

        [JsonProperty("sound")]
        public string m_soundUrl; // This is a visual sound (used, i .e., for 'Composer' activity)

        /// <summary>
        /// Starts at -1, a value no count of plays can take, so it stays apart from a received
        /// count of zero.
        /// </summary>
        public int m_playCount = -1; // Not in JSON Data File
    }

    [Serializable]
    public class ActivityGroupApiResponse : ApiResponse<ActivityGroupInfoPayload>
    {
        /// <summary>
        /// Defaults to false, so a response without "success" reads as unsuccessful.
        /// </summary>
        [JsonProperty("success")]
        public bool m_success = false;

        /// <summary>
        /// Starts null and is read through ObjectOrEmptyArrayConverter.
        /// </summary>
        [JsonProperty("payload")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<ActivityGroupInfoPayload>))]
        public ActivityGroupInfoPayload m_payload = null;
    }

    public class ClassroomApiResponse<T> : ApiResponse<T> where T : Payload
    {
        /// <summary>
        /// Adds the classroom layout beside the body held by ApiResponse&lt;T&gt;, and stays null
        /// until a layout key is read.
        /// </summary>
        [JsonProperty("layout")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<ClassroomLayout>))]
        public ClassroomLayout m_layout = null;
    }
    
    public class ClassroomInfoPayload : Payload
    {
        /// <summary>
        /// Has no initializer, so PathInfo stays null when path_info is absent.
        /// </summary>
        [JsonProperty("path_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<PathInfo>))]
        public PathInfo m_pathInfo;

        [JsonProperty("teacher")]
        public string m_teacher = null;

        [JsonProperty("greeting")]
        public string m_greeting = null;
    }


    public class ClassroomLayout : Layout
    {
        /// <summary>
        /// The value under this key is read into AudioStorefile's list of key/value entries.
        /// </summary>
        [JsonProperty("LOCATION_CLASSROOM_UNITY")]
        public AudioStorefile m_storeFile = null;
    }
}

/// <summary>
/// Declared outside the namespace, so it sits in the global namespace and needs no using directive.
/// </summary>
public class PathInfo
{
    /// <summary>
    /// The defaults of 0 and an empty name remain when the JSON leaves these keys out.
    /// </summary>
    [JsonProperty("level")]
    public int m_level = 0;

    [JsonProperty("name")]
    public string m_name = string.Empty;
}
