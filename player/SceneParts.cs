using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>What the scene files build objects with: a UI child, a button, and serialized fields set as the editor sets them.</summary>
    static class SceneParts
    {
        public static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>A button child with its image.</summary>
        public static Button ImageButton(Transform parent, string name)
        {
            var button = Child(parent, name);
            button.AddComponent<Image>();
            return button.AddComponent<Button>();
        }

        /// <summary>A prefab's close button, its onClick calling the handler as the prefab holds it.</summary>
        public static void CloseButton(Transform parent, UnityAction onClick)
        {
            Engine.AddPersistentListener(ImageButton(parent, "CloseButton").onClick, onClick);
        }

        /// <summary>The named serialized field, private ones of base classes too.</summary>
        public static FieldInfo Field(object target, string name)
        {
            FieldInfo field = null;
            for (var type = target.GetType(); field == null; type = type.BaseType)
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return field;
        }

        /// <summary>Sets each named field, private ones of base classes too, to the value after it.</summary>
        public static void Set(object target, params object[] fieldsAndValues)
        {
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                Field(target, (string)fieldsAndValues[i]).SetValue(target, fieldsAndValues[i + 1]);
        }
    }
}
