/*
 * Maps the student homepage info JSON object onto fields, one field per key, through Newtonsoft
 * attributes. path_info goes through ObjectOrEmptyArrayConverter, and teacher_types becomes a
 * string-to-string dictionary.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using CYDAVIK.Core.V1.WebServices;

public class StudentHomepageInfoPayload : Payload
{
    [JsonProperty("path_info")]
    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<PathInfo>))]
    public PathInfo m_pathInfo;

    [JsonProperty("teacher")]
    public string m_teacher;

    [JsonProperty("teacher_types")]
    public Dictionary<string, string> m_teacherTypes;

    [JsonProperty("featured_info")]
    public StudentHomepageFeaturedInfo m_featuredInfo;
    
    /// <summary>
    /// things_to_do_info is read as an array of entries, unlike the single objects around it.
    /// </summary>
    [JsonProperty("things_to_do_info")]
    public StudentHomepageThingsToDoInfo[] m_thingsToDo;

    [JsonProperty("whats_new_info")]
    public StudentHomepageWhatsNewInfo m_whatsNewInfo;

    [JsonProperty("welcome_back_info")]
    public StudentHomepageWelcomeBackInfo m_welcomeBackInfo;

    [JsonProperty("child_info")]
    public StudentHomepageChildInfo m_child;

}
