using System.ComponentModel;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Base of the converters that write a property's value as text in the saved form.
    /// </summary>
    public class CustomTypeConverter : TypeConverter
    {
        public CustomTypeConverter()
        {
        }
    }
}
