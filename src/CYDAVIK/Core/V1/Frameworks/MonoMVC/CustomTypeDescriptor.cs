/*
 * Resolves text converters per type and caches them. GetCustomConverter first checks a static
 * dictionary seeded with three FloatsConverter instances. On a miss it searches the type's own
 * assembly for a type whose full name is the type's full name plus "Converter". If that type
 * derives from CustomTypeConverter, it is created with its parameterless constructor, and the
 * result is stored either way. FloatsConverter turns comma-separated invariant-culture floats into
 * a value and back through two delegates given per type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Finds the converter that writes a type as text: Vector2, Vector3 and Color are built in
    /// ("x,y", "x,y,z", "r,g,b,a"); for any other type it is the CustomTypeConverter named after
    /// the type ("&lt;Type&gt;Converter") in the type's namespace.
    /// </summary>
    public static class CustomTypeDescriptor
    {
        /// <summary>
        /// Keys are exact types, so a lookup for a subclass or any other vector type misses these
        /// entries and goes to the reflection search.
        /// </summary>
        private static readonly Dictionary<Type, CustomTypeConverter> m_converters = new Dictionary<Type, CustomTypeConverter>
        {
            { typeof(Vector2), new FloatsConverter(2, f => new Vector2(f[0], f[1]), o => { var v = (Vector2)o; return new[] { v.x, v.y }; }) },
            { typeof(Vector3), new FloatsConverter(3, f => new Vector3(f[0], f[1], f[2]), o => { var v = (Vector3)o; return new[] { v.x, v.y, v.z }; }) },
            { typeof(Color), new FloatsConverter(4, f => new Color(f[0], f[1], f[2], f[3]), o => { var c = (Color)o; return new[] { c.r, c.g, c.b, c.a }; }) },
        };

        /// <summary>
        /// The converter for the type, or null when it has none.
        /// </summary>
        public static CustomTypeConverter GetCustomConverter(Type type)
        {
            CustomTypeConverter converter;
            // A null stored on an earlier miss also counts as found here, so a type with no
            // converter is searched by reflection only once and gets null from then on.
            if (!m_converters.TryGetValue(type, out converter))
            {
                // Only the type's own assembly is searched; a name it does not contain gives null.
                Type converterType = type.Assembly.GetType(type.FullName + "Converter");
                bool found = converterType != null && typeof(CustomTypeConverter).IsAssignableFrom(converterType);
                converter = found ? (CustomTypeConverter)Activator.CreateInstance(converterType) : null;
                m_converters[type] = converter;
            }
            return converter;
        }

        private class FloatsConverter : CustomTypeConverter
        {
            private readonly int m_count;
            private readonly Func<float[], object> m_create;
            private readonly Func<object, float[]> m_split;

            public FloatsConverter(int count, Func<float[], object> create, Func<object, float[]> split)
            {
                m_count = count;
                m_create = create;
                m_split = split;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                string text = value as string;
                if (text == null)
                {
                    return base.ConvertFrom(context, culture, value);
                }
                float[] values = new float[m_count];
                string[] parts = text.Split(',');
                // Missing parts leave their slot at 0 and parts beyond the count are ignored: for
                // Vector3, "1,2" gives (1,2,0) and "1,2,3,4" gives (1,2,3).
                for (int i = 0; i < m_count && i < parts.Length; i++)
                {
                    // A part that does not parse sets its slot to 0 instead of throwing. The
                    // invariant culture keeps "." as the decimal mark whatever the device locale,
                    // so "," stays free as the separator.
                    float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
                }
                return m_create(values);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType != typeof(string))
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }
                // The "R" round-trip format writes enough digits for each float to parse back
                // unchanged; Vector2(0.5, 2) becomes "0.5,2".
                return string.Join(",", m_split(value).Select(f => f.ToString("R", CultureInfo.InvariantCulture)));
            }
        }
    }
}
