/*
 * Adds a student homepage layout field to the generic API response, read from the JSON key layout.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYDAVIK.Core.V1.WebServices;

public class StudentHomepageApiResponse <T>: ApiResponse<T> where T: Payload
{

    [JsonConverter(typeof(ObjectOrEmptyArrayConverter<StudentHomepageLayout>))]
    [JsonProperty("layout")]
    public StudentHomepageLayout m_layout;
}
