using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Object stored by its read-write properties, with children of its own kept by id. Each new
    /// object gets a fresh id.
    /// </summary>
    public class SerializableObject
    {
        private static int m_lastId;

        public SerializableObject()
        {
            id = ++m_lastId;
            children = new Dictionary<int, SerializableObject>();
        }

        public int id { get; set; }

        public string name { get; set; }

        public int protoId { get; set; }

        public Dictionary<int, SerializableObject> children { get; set; }

        public int count
        {
            get { return children.Count; }
        }

        public void AddToChildren(SerializableObject child)
        {
            children[child.id] = child;
        }

        /// <summary>
        /// A deep copy made through the saved form, with the same ids.
        /// </summary>
        public virtual SerializableObject Clone()
        {
            return Loader.instance.LoadObjectFromString(Saver.instance.ConvertObjectToString(this), GetType()) as SerializableObject;
        }
    }
}
