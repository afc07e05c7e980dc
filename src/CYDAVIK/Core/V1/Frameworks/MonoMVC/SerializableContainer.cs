using System.Linq;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A SerializableObject whose children are elements of type T.
    /// </summary>
    public class SerializableContainer<T> : SerializableObject where T : SerializableObject
    {
        public SerializableContainer()
        {
        }

        public void Add(SerializableObject element)
        {
            AddToChildren(element);
        }

        public T GetById(int elementId)
        {
            SerializableObject element;
            return children.TryGetValue(elementId, out element) ? element as T : null;
        }

        /// <summary>
        /// The element at the index, in the order the elements were added.
        /// </summary>
        public T GetElementByIndex(int index)
        {
            return children.Values.ElementAt(index) as T;
        }

        public void DeleteChildById(int elementId)
        {
            children.Remove(elementId);
        }
    }
}
