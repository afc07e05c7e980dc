/*
 * Reads an audio store file from the layout JSON key LOCATION_STUDENT_HOMEPAGE_UNITY.
 */
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.WebServices;

public class StudentHomepageLayout : Layout
{
    [JsonProperty("LOCATION_STUDENT_HOMEPAGE_UNITY")]
    public AudioStorefile m_storeFile;
}
