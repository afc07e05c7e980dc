/*
 * Defines a data element with a position, a number and a color, plus two type converters that turn
 * it, and lists of it, into text and back. An element becomes "x,y;number;r,g,b,a" with
 * invariant-culture numbers, and a list joins the element strings with '|'. The list converter
 * gets its per-element converter by looking up the element type in CustomTypeDescriptor. The
 * element converter looks up its Vector2 and Color converters the same way. Conversions to or from
 * anything other than string fall through to the CustomTypeConverter base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
	public class SipmpleElementExample : SerializableObject
    {
        public SipmpleElementExample()
            : base()
        {

        }

        public SipmpleElementExample(Vector2 position, int number, Color color) : base()
        {
            this.position = position;
            this.number = number;
            this.color = color;

        }
        #region Public properties
        
        public Vector2 position { get; set; }

        public int number { get; set; }

        public Color color { get; set; }

        #endregion
    }

    /// <summary>
    /// Converts List&lt;SipmpleElementExample&gt; to and from a single '|'-separated string.
    /// </summary>
    public class ListSimpleElementExampleConverter : CustomTypeConverter
    {
        public ListSimpleElementExampleConverter() : base()
        {

        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override System.Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value)
        {
            // Looked up for the element type on every call, including calls that end in the base
            // conversion.
            CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter(typeof(SipmpleElementExample));
            if (value is string)
            {
                var returnValue = new List<SipmpleElementExample>();
                string data = value as string;
                // empty container, it is fine
                if (string.IsNullOrEmpty(data))
                {
                    // A null value is not a string and takes the base path, so only "" reaches
                    // here; returning an empty list lets an empty list round-trip through "".
                    return returnValue;
                }

                // Each '|' piece is parsed separately: "a|b" yields two elements, and "a|" makes a
                // second call with an empty piece.
                string[] arrayData = ((string)value).Split('|');

                foreach (string elementData in arrayData)
                {
                    // The as-cast adds null whenever the element converter returns something that
                    // is not a SipmpleElementExample.
                    var elementDataValue = converter.ConvertFrom(context, culture, elementData) as SipmpleElementExample;
                    returnValue.Add(elementDataValue);
                }

                return returnValue;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string) ? true : base.CanConvertTo(context, destinationType));
        }

        public override System.Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value, Type destinationType)
        {
            CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter(typeof(SipmpleElementExample));
            if (destinationType == typeof(string))
            {
                // The direct cast throws InvalidCastException if value is not a
                // List<SipmpleElementExample>.
                List<SipmpleElementExample> castedValue = (List<SipmpleElementExample>)value;
                string returnValue = string.Empty;
                int valueCount = 0;
                foreach (SipmpleElementExample elementValue in castedValue)
                {
                    returnValue += converter.ConvertTo(context, culture, elementValue, destinationType);
                    // A separator goes after every element but the last: three elements give
                    // "e0|e1|e2", and an empty list gives "".
                    if (valueCount < castedValue.Count - 1)
                    {
                        returnValue += '|';
                    }

                    valueCount++;
                }

                return returnValue;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }





    public class SipmpleElementExampleConverter : CustomTypeConverter
    {
        /// <summary>
        /// These are static, so they are shared by all instances; each is filled lazily on the
        /// first ConvertFrom and then reused.
        /// </summary>
        private static CustomTypeConverter vector2Converter;
        private static CustomTypeConverter colorConverter;
        public SipmpleElementExampleConverter() : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override System.Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value)
        {
            if (vector2Converter == null)
            {
                vector2Converter = CustomTypeDescriptor.GetCustomConverter(typeof(Vector2));
            }

            if (colorConverter == null)
            {
                colorConverter = CustomTypeDescriptor.GetCustomConverter(typeof(Color));
            }

            if (value is string)
            {
                // Expects three ';' parts: "1.5,2;3;1,0,0,1" splits into position "1.5,2", number
                // "3" and color "1,0,0,1". Fewer parts throw IndexOutOfRangeException.
                string[] elements = ((string)value).Split(';');

                Vector2 position = (Vector2)vector2Converter.ConvertFrom(context, culture, elements[0]);
                int number = 0;
                // A non-numeric middle part leaves number at 0, because the result of TryParse is
                // ignored.
                int.TryParse(elements[1], out number);
                Color color = (Color)colorConverter.ConvertFrom(context, culture, elements[2]);

                return new SipmpleElementExample(position, number, color);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string) ? true : base.CanConvertTo(context, destinationType));
        }

        public override System.Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                SipmpleElementExample castedValue = (SipmpleElementExample)value;
                System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
                // Writes in the invariant culture whatever culture is passed: position (1.5, 2),
                // number 3 and opaque red give "1.5,2;3;1,0,0,1".
                string returnValue = castedValue.position.x.ToString(inv) + "," + castedValue.position.y.ToString(inv) + ";" + castedValue.number.ToString(inv) + ";" + castedValue.color.r.ToString(inv) + "," + castedValue.color.g.ToString(inv) + "," + castedValue.color.b.ToString(inv) + "," + castedValue.color.a.ToString(inv);
                return returnValue;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
