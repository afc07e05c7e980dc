/*
 * Connects a Unity UI hierarchy to plain objects by reflection. Values move both ways:
 * InitViewByModelObject and InitModelByViewObject walk the model's public instance properties,
 * find each one's view object through FindViewObject and FindByName, and convert through ShowValue
 * or TryReadValue. The four Subcribe methods scan the widgets under a root, ask FindHandlers for
 * matching methods across the source's type chain, and add one listener for each widget, handler
 * and owner triple not yet recorded in m_bindings. formChildren is a separate list of child views
 * that AddChild fills and ClearChild empties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CYDAVIK.Core.V1.Forms;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A view bound to a model object by names: each model property shows in the view object of
    /// the same name (or its [AlternativeFormObjectName]), nearest first, and the view's buttons,
    /// toggles, input fields and drop slots call the handler named after them,
    /// __binded_handler_{button|toggle|field|drop}_&lt;object name&gt;, or for buttons a method
    /// marked [BindedHandlerForButton(name)]. A "(Clone)" suffix is not part of an object's name.
    /// </summary>
    public class BindedObject : MonoBehaviour
    {
        /// <summary>
        /// Handler names join this prefix, the widget kind and the object name, e.g.
        /// __binded_handler_toggle_Sound for a toggle named Sound.
        /// </summary>
        private const string HANDLER_PREFIX = "__binded_handler_";

        /// <summary>
        /// The widget, handler and handler owner of each binding made, so binding again adds no
        /// second listener.
        /// </summary>
        private readonly HashSet<Tuple<UnityEngine.Object, MethodInfo, object>> m_bindings = new HashSet<Tuple<UnityEngine.Object, MethodInfo, object>>();

        public int id { get; set; }

        /// <summary>
        /// Stays null until the first AddChild, so a view with no children yet gives null here, not
        /// an empty list.
        /// </summary>
        public List<BindedObject> formChildren { get; private set; }

        public void AddChild(BindedObject child)
        {
            if (formChildren == null)
            {
                formChildren = new List<BindedObject>();
            }
            formChildren.Add(child);
        }

        /// <summary>
        /// Destroys the child views and forgets them.
        /// </summary>
        public void ClearChild()
        {
            if (formChildren == null)
            {
                return;
            }
            foreach (BindedObject child in formChildren)
            {
                // A child already destroyed elsewhere compares equal to null under Unity's
                // overloaded ==, so it is skipped.
                if (child != null)
                {
                    Destroy(child.gameObject);
                }
            }
            // The list is emptied but kept, so later AddChild calls reuse it.
            formChildren.Clear();
        }

        /// <summary>
        /// Shows the model's values in the view objects under root (this object by default):
        /// a bool on a Toggle, a texture or sprite on an Image, a number on a Slider, anything
        /// else as text on an InputField or a Text.
        /// </summary>
        public void InitViewByModelObject(SerializableObject model, Transform root = null, bool includeInactive = false)
        {
            foreach (PropertyInfo property in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers would need index arguments for GetValue, so they are skipped along with
                // write-only properties.
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                Transform target = FindViewObject(root, property, includeInactive);
                // The getter runs only when a view object exists; a null value leaves the view as
                // it is.
                object value = target == null ? null : property.GetValue(model, null);
                if (value != null)
                {
                    ShowValue(target, value);
                }
            }
        }

        /// <summary>
        /// The reverse of InitViewByModelObject: the model's properties take the values the view
        /// objects under root hold, where the types fit.
        /// </summary>
        public void InitModelByViewObject(SerializableObject model, Transform root = null, bool includeInactive = false)
        {
            foreach (PropertyInfo property in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanWrite || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                Transform target = FindViewObject(root, property, includeInactive);
                object value;
                // Only a view value that TryReadValue can convert to the property's type is
                // written; otherwise the property keeps its value.
                if (target != null && TryReadValue(target, property.PropertyType, out value))
                {
                    property.SetValue(model, value, null);
                }
            }
        }

        /// <summary>
        /// Fills this view's component properties (Text, Toggle, InputField, Image, ...) with the
        /// component of that type on the child object of the same name.
        /// </summary>
        public void InitPropertyBySelfChildObject()
        {
            // NonPublic is included so private component properties are filled too; properties
            // whose type is not a Component are ignored.
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!property.CanWrite || !typeof(Component).IsAssignableFrom(property.PropertyType))
                {
                    continue;
                }
                // Inactive children are searched as well, nearest first; e.g. a Text property
                // named title gets the Text on the object named title.
                Transform child = FindByName(transform, property.Name, true);
                // An object without a component of the property's type leaves the property
                // unchanged.
                Component component = child == null ? null : child.GetComponent(property.PropertyType);
                if (component != null)
                {
                    property.SetValue(this, component, null);
                }
            }
        }

        /// <summary>
        /// Binds the buttons under root (this object by default) to the handlers of source (this
        /// view by default).
        /// </summary>
        public void SubcribeButons(Transform root = null, object source = null, bool includeInactive = false)
        {
            foreach (Button button in (root ?? transform).GetComponentsInChildren<Button>(includeInactive))
            {
                // One button can get several handlers: the prefixed one and any methods marked
                // with its name.
                foreach (MethodInfo handler in FindHandlers(source, "button", ObjectName(button.transform)))
                {
                    object target = source ?? this;
                    // HashSet.Add returns false for a triple already bound, so calling this again
                    // adds no second onClick listener.
                    if (m_bindings.Add(Tuple.Create((UnityEngine.Object)button, handler, target)))
                    {
                        // The handler is invoked with no arguments, so a button handler must take
                        // none; handler and target are locals of each iteration, so each lambda
                        // keeps its own pair.
                        button.onClick.AddListener(() => handler.Invoke(target, null));
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme as buttons: a toggle handler receives the new isOn value as its single bool
        /// argument.
        /// </summary>
        public void SubcribeToggles(Transform root = null, object source = null, bool includeInactive = false)
        {
            foreach (Toggle toggle in (root ?? transform).GetComponentsInChildren<Toggle>(includeInactive))
            {
                foreach (MethodInfo handler in FindHandlers(source, "toggle", ObjectName(toggle.transform)))
                {
                    object target = source ?? this;
                    if (m_bindings.Add(Tuple.Create((UnityEngine.Object)toggle, handler, target)))
                    {
                        toggle.onValueChanged.AddListener(value => handler.Invoke(target, new object[] { value }));
                    }
                }
            }
        }

        /// <summary>
        /// A field handler receives the text after each change, so it runs on every edit, not only
        /// when editing ends.
        /// </summary>
        public void SubcribeFields(Transform root = null, object source = null, bool includeInactive = false)
        {
            foreach (InputField field in (root ?? transform).GetComponentsInChildren<InputField>(includeInactive))
            {
                foreach (MethodInfo handler in FindHandlers(source, "field", ObjectName(field.transform)))
                {
                    object target = source ?? this;
                    if (m_bindings.Add(Tuple.Create((UnityEngine.Object)field, handler, target)))
                    {
                        field.onValueChanged.AddListener(value => handler.Invoke(target, new object[] { value }));
                    }
                }
            }
        }

        /// <summary>
        /// A drop slot passes two values, the dropped object and then the item, so a drop handler
        /// takes both in that order.
        /// </summary>
        public void SubcribeDragDrop(Transform root = null, object source = null, bool includeInactive = false)
        {
            foreach (DroppableItem slot in (root ?? transform).GetComponentsInChildren<DroppableItem>(includeInactive))
            {
                foreach (MethodInfo handler in FindHandlers(source, "drop", ObjectName(slot.transform)))
                {
                    object target = source ?? this;
                    if (m_bindings.Add(Tuple.Create((UnityEngine.Object)slot, handler, target)))
                    {
                        slot.onDrop.AddListener((dropped, item) => handler.Invoke(target, new object[] { dropped, item }));
                    }
                }
            }
        }

        /// <summary>
        /// Collects the methods named for one widget, from the source's own type up its base types,
        /// stopping at MonoBehaviour or the end of the chain.
        /// </summary>
        private List<MethodInfo> FindHandlers(object source, string kind, string objectName)
        {
            var handlers = new List<MethodInfo>();
            for (Type type = (source ?? this).GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                // DeclaredOnly makes each level contribute just its own methods, so an inherited
                // method is not met again on every level.
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    bool named = method.Name == HANDLER_PREFIX + kind + "_" + objectName;
                    if (!named && kind == "button")
                    {
                        // Attribute naming applies to buttons only; toggles, fields and drops
                        // match by the prefixed name alone.
                        foreach (BindedHandlerForButton attribute in method.GetCustomAttributes(typeof(BindedHandlerForButton), true))
                        {
                            named |= attribute.buttonName == objectName;
                        }
                    }
                    // The most derived type is scanned first, so comparing base definitions keeps
                    // an override and drops the base version it replaces; methods that merely
                    // share a name, such as private ones on two levels, are not overrides and are
                    // all kept.
                    if (named && !handlers.Exists(m => m.GetBaseDefinition() == method.GetBaseDefinition()))
                    {
                        handlers.Add(method);
                    }
                }
            }
            return handlers;
        }

        private Transform FindViewObject(Transform root, PropertyInfo property, bool includeInactive)
        {
            var alternative = (AlternativeFormObjectName)Attribute.GetCustomAttribute(property, typeof(AlternativeFormObjectName));
            // The alternative name is tried first; if no object has it, the search falls back to
            // the property's own name.
            Transform found = alternative == null ? null : FindByName(root ?? transform, alternative.objectName, includeInactive);
            return found ?? FindByName(root ?? transform, property.Name, includeInactive);
        }

        /// <summary>
        /// The nearest object under root with this name (breadth first).
        /// </summary>
        private static Transform FindByName(Transform root, string name, bool includeInactive)
        {
            // Breadth first from root, so a shallower match beats a deeper one and, on one level,
            // the earlier sibling wins; root itself is never compared.
            var queue = new Queue<Transform>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                Transform parent = queue.Dequeue();
                for (int i = 0; i < parent.childCount; i++)
                {
                    Transform child = parent.GetChild(i);
                    // An inactive child is skipped together with its whole subtree, since it is
                    // never queued.
                    if (!includeInactive && !child.gameObject.activeSelf)
                    {
                        continue;
                    }
                    if (ObjectName(child) == name)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        private static string ObjectName(Transform target)
        {
            // Strips the (Clone) suffix of instantiated objects, e.g. "Title(Clone)" becomes
            // "Title", so copies match the same property and handler names.
            return target.name.Replace("(Clone)", string.Empty).Trim();
        }

        private static bool IsNumber(Type type)
        {
            // Only these four types count as numbers; a short or decimal is shown as text by
            // ShowValue but TryReadValue returns false for it.
            return type == typeof(int) || type == typeof(float) || type == typeof(double) || type == typeof(long);
        }

        private static void ShowValue(Transform target, object value)
        {
            Toggle toggle = target.GetComponent<Toggle>();
            Image image = target.GetComponent<Image>();
            Slider slider = target.GetComponent<Slider>();
            InputField field = target.GetComponent<InputField>();
            Text text = target.GetComponent<Text>();
            Texture2D texture = value as Texture2D;
            // Checks run in order and the first match wins, so a bool on an object with a Toggle
            // never reaches the text branches, and a value that fits no widget there is not shown.
            if (value is bool && toggle != null)
            {
                toggle.isOn = (bool)value;
            }
            else if (texture != null && image != null)
            {
                // A new Sprite covering the whole texture, pivot at its centre, is made on each
                // call.
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            else if (value is Sprite && image != null)
            {
                image.sprite = (Sprite)value;
            }
            else if (IsNumber(value.GetType()) && slider != null)
            {
                // Slider values are floats, so a double or long is narrowed by Convert.ToSingle.
                slider.value = Convert.ToSingle(value);
            }
            else if (field != null)
            {
                // Invariant culture always writes a dot, e.g. 1.5 shows as "1.5" on any system,
                // which matches how TryReadValue parses it.
                field.text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            else if (text != null)
            {
                text.text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static bool TryReadValue(Transform target, Type type, out object value)
        {
            value = null;
            Toggle toggle = target.GetComponent<Toggle>();
            Slider slider = target.GetComponent<Slider>();
            InputField field = target.GetComponent<InputField>();
            Text text = target.GetComponent<Text>();
            // Read order mirrors ShowValue: Toggle for bool, Slider for numbers, then the text of
            // an InputField or, failing that, a Text.
            if (type == typeof(bool) && toggle != null)
            {
                value = toggle.isOn;
                return true;
            }
            if (IsNumber(type) && slider != null)
            {
                // For an int property the float is rounded to nearest even, e.g. 2.5 becomes 2 and
                // 3.5 becomes 4.
                value = Convert.ChangeType(slider.value, type, CultureInfo.InvariantCulture);
                return true;
            }
            // An InputField takes precedence over a Text on the same object.
            string shown = field != null ? field.text : text != null ? text.text : null;
            if (shown == null)
            {
                return false;
            }
            if (type == typeof(string))
            {
                value = shown;
                return true;
            }
            // A bool without a Toggle, or any other non-numeric type, is not read from text.
            if (!IsNumber(type))
            {
                return false;
            }
            double number;
            // Invariant parsing accepts "1.5" and "1e3" but not "1,5" or an empty field, which
            // leave the property unchanged.
            if (!double.TryParse(shown, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return false;
            }
            // Converting to int rounds, e.g. "2.7" becomes 3; a number beyond the target type's
            // range makes ChangeType throw OverflowException.
            value = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            return true;
        }
    }
}
