/*
 * Lets Json.NET read a value declared as T, or as a type assignable to T, when the server sends
 * either an object or an array in its place. Writing is left to the serializer's own handling.
 */
using System;
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.WebServices
{
    /// <summary>
    /// Reads an object the server may send as an empty array instead: "[]" keeps the existing
    /// value, null gives null.
    /// </summary>
    public class ObjectOrEmptyArrayConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Returning false makes Json.NET write these values itself, so the serializer does not
        /// call WriteJson.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            if (reader.TokenType == JsonToken.StartArray)
            {
                // Skip moves the reader past the whole array and its closing bracket, so an array
                // with elements is dropped the same way as an empty one.
                reader.Skip();
                return existingValue;
            }
            return serializer.Deserialize<T>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
