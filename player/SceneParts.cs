using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>What the scene files build objects with: a UI child, and serialized fields set as the editor sets them.</summary>
    static class SceneParts
    {
        public static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>Sets each named field, private ones of base classes too, to the value after it.</summary>
        public static void Set(object target, params object[] fieldsAndValues)
        {
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                FieldInfo field = null;
                for (var type = target.GetType(); field == null; type = type.BaseType)
                    field = type.GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                field.SetValue(target, fieldsAndValues[i + 1]);
            }
        }
    }
}
