/*
 * Describes cutout puzzle data. CutoutLevelInfo bundles the activity, the puzzle with its pieces,
 * and a string-keyed level map whose value type must derive from Level, such as CutoutLevel.
 * StartCutoutActivityPayload exposes this bundle as its engine info, and the number of levels is
 * carried as a separate int alongside the map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.WebServices
{
    public class CutoutInfo
    {
        [JsonProperty("image_url")]
        public string m_imagePath = string.Empty;

        [JsonProperty("activity_id")]
        public int m_activityId;

        [JsonProperty("puzzle_completion_audio_path")]
        public string m_puzzleCompletionAudioPath = string.Empty;

        [JsonProperty("background_music_path")]
        public string m_backgroundMusicPath = string.Empty;

        [JsonProperty("number_of_levels")]
        public int m_numberOfLevels;

        /// <summary>
        /// Unlike the path strings, this list has no initializer, so it is null when the JSON has
        /// no piece_info.
        /// </summary>
        [JsonProperty("piece_info")]
        public List<PieceInfo> m_pieceInfo;
    }

    /// <summary>
    /// Inherits center_hotspot and tickets_to_reward from Level, so one level object in the JSON
    /// fills both sets of fields.
    /// </summary>
    public class CutoutLevel : Level
    {
        [JsonProperty("sequential")]
        public bool m_sequential;

        [JsonProperty("rotation")]
        public bool m_applyRotation;

        [JsonProperty("click_to_place")]
        public bool m_clickToPlace;

        [JsonProperty("radius")]
        public float m_radius;

        [JsonProperty("rotation_angle")]
        public float m_rotationAngle;

        /// <summary>
        /// Read as sent, and not checked against the length of the puzzle's piece list.
        /// </summary>
        [JsonProperty("number_of_pieces")]
        public int m_piecesNumber;
    }


    /// <summary>
    /// Definition for all of the cutout activity data.
    /// </summary>
    public class CutoutLevelInfo<T> where T : Level
    {
        [JsonProperty("activity_info")]
        public ActivityInfo m_activityInfo;

        /// <summary>
        /// Created up front, so a missing puzzle_info leaves an empty CutoutInfo with empty paths
        /// instead of null.
        /// </summary>
        [JsonProperty("puzzle_info")]
        public CutoutInfo m_puzzleInfo = new CutoutInfo();

        /// <summary>
        /// T fixes the level type, so every entry in this map is deserialized as the same Level
        /// subclass.
        /// </summary>
        [JsonProperty("level_info")]
        public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>();
    }

    /// <summary>
    /// Definition for single cutout piece.
    /// </summary>
    public class PieceInfo
    {
        [JsonProperty("id")]
        public int m_pieceId;

        [JsonProperty("name")]
        public string m_name = string.Empty;

        [JsonProperty("image_path")]
        public string m_imagePath = string.Empty;

        /// <summary>
        /// The piece position, read from the x and y keys as two floats.
        /// </summary>
        [JsonProperty("x")]
        public float m_X;

        [JsonProperty("y")]
        public float m_Y;

        [JsonProperty("audio_path")]
        public string m_audioPath = string.Empty;
    }
}
