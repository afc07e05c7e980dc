/*
 * Turns the framework's JSON text back into objects, and shares its settings with Saver so both
 * directions name types and choose members the same way. Types are written as full names with no
 * assembly. When reading, the binder searches every loaded assembly and builds only
 * SerializableObject types. The contract resolver drops properties without a setter and
 * [NoSerialization] members, and sends values that have a custom converter through TextConverter
 * as invariant-culture text. A failed read is logged and returns null instead of throwing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Reads the framework's JSON form written by Saver, building the types it names.
    /// </summary>
    public class Loader
    {
        private static Loader m_instance;

        /// <summary>
        /// Internal so that Saver writes with the same binder and resolver. Auto writes "$type"
        /// only where the runtime type differs from the declared one, and Ignore skips a member
        /// that would loop back to an object already being written.
        /// </summary>
        internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new FrameworkTypeBinder(),
            ContractResolver = new FrameworkContractResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static Loader instance
        {
            get
            {
                // Created lazily on first use, with no locking.
                if (m_instance == null)
                {
                    m_instance = new Loader();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Builds the object of the type the text names; null when the text cannot be read.
        /// </summary>
        public object LoadObjectFromString(string json)
        {
            return LoadObjectFromString(json, typeof(object));
        }

        public object LoadObjectFromString(string json, Type type)
        {
            try
            {
                // With typeof(object) as the target, the "$type" in the text decides what gets
                // built.
                return JsonConvert.DeserializeObject(json, type, settings);
            }
            catch (Exception ex)
            {
                // Malformed JSON, a refused type name and a failing converter all end here, so
                // callers must expect null.
                Debug.LogError("Can not load object of type " + type + " from string: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Loads "&lt;model&gt;/&lt;sub&gt;/&lt;document&gt;/main.json" from the folder; type
        /// receives the loaded object's type name.
        /// </summary>
        public object LoadObjectInFolder(DocumentFolderType folderType, string modelName, string subFolderName, string documentName, ref string type, Type objectType)
        {
            string content = FileSystem.instance.GetFileContent(folderType, modelName, subFolderName, documentName, "main.json");
            object result = content == null ? null : LoadObjectFromString(content, objectType);
            // If the file has no content, type is empty. Otherwise it is the runtime type's full
            // name, which may be a subclass of objectType.
            type = result == null ? string.Empty : result.GetType().FullName;
            return result;
        }

        /// <summary>
        /// Names types by their full name and builds only SerializableObject types from names.
        /// </summary>
        private class FrameworkTypeBinder : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName)
            {
                // assemblyName is ignored, since BindToName writes none. The first assembly, in
                // load order, that has a type of that name wins.
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
                // A type that exists but is not a SerializableObject is refused the same way as an
                // unknown one.
                if (type == null || !typeof(SerializableObject).IsAssignableFrom(type))
                {
                    throw new JsonSerializationException("Unknown type " + typeName);
                }
                return type;
            }

            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = serializedType.FullName;
            }
        }

        private class FrameworkContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                PropertyInfo propertyInfo = member as PropertyInfo;
                if (propertyInfo != null)
                {
                    // GetSetMethod(true) also finds private setters, so "private set" properties
                    // still round-trip. Get-only ones such as count are ignored.
                    property.Writable = propertyInfo.GetSetMethod(true) != null;
                    property.Ignored |= !property.Writable;
                }
                property.Ignored |= member.IsDefined(typeof(NoSerialization), true);
                // Applies only when a custom converter exists for the property's declared type.
                CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter(property.PropertyType);
                if (converter != null)
                {
                    property.Converter = new TextConverter(converter);
                }
                return property;
            }
        }

        private class TextConverter : JsonConverter
        {
            private readonly System.ComponentModel.TypeConverter m_converter;

            public TextConverter(System.ComponentModel.TypeConverter converter)
            {
                m_converter = converter;
            }

            public override bool CanConvert(Type objectType)
            {
                // Always true, because this converter is attached to single properties and never
                // registered for all types.
                return true;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(m_converter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(string)));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A JSON null keeps the existing value. Any other token is turned into text first,
                // so numbers also go through the converter's string parsing.
                return reader.TokenType == JsonToken.Null ? existingValue : m_converter.ConvertFrom(null, CultureInfo.InvariantCulture, reader.Value.ToString());
            }
        }
    }
}
