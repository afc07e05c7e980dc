using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Writes objects in the framework's JSON form: the object's read-write properties and public
    /// fields, "$type" naming the type wherever it differs from the declared one (and at the top),
    /// values with a custom converter as text, [NoSerialization] members left out.
    /// </summary>
    public class Saver
    {
        private static Saver m_instance;

        public static Saver instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Saver();
                }
                return m_instance;
            }
        }

        public string ConvertObjectToString(object obj)
        {
            return JsonConvert.SerializeObject(obj, typeof(object), Formatting.Indented, Loader.settings);
        }
    }
}
