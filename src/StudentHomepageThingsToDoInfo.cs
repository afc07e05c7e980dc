/*
 * Holds one things-to-do entry of the homepage payload; a JSON key that is absent leaves its field
 * null.
 */
using Newtonsoft.Json;

/// <summary>
/// A part of the homepage payload (StudentHomepageInfoPayload).
/// </summary>
public class StudentHomepageThingsToDoInfo
{
    [JsonProperty("navigation_url")]
    public string m_navigationUrl;

    [JsonProperty("background_path")]
    public string m_background_path;

    [JsonProperty("character_path")]
    public string m_character_path;

    [JsonProperty("image_path")]
    public string m_imagePath;

    [JsonProperty("display_method")]
    public string m_displayMethod;
}
