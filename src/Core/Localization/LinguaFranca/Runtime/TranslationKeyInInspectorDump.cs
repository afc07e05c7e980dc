/*
 * Snapshots the text of every field marked TranslationKeyIsValueInInspector on the other
 * components of this object, then writes either the translations of those snapshots or the
 * snapshots themselves back into the fields. MakeLocalizationKeyInInspectorDump has to run while
 * the fields still hold their inspector values, because each replacement starts from the stored
 * original rather than from the current field value. That is what lets repeated language switches,
 * or a switch back to English, avoid translating text that is already translated.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Keeps the inspector values of the marked fields on its object, so they can be replaced by
    /// their translations and put back for English.
    /// </summary>
    public class TranslationKeyInInspectorDump : MonoBehaviour
    {
        private class Entry
        {
            public Component component;
            public FieldInfo field;
            /// <summary>
            /// The text read at dump time; it serves both as the translation key and as the value
            /// restored for English.
            /// </summary>
            public string original;
            /// <summary>
            /// The marker's context, given to GetParticularString, where null or empty means a
            /// lookup without context.
            /// </summary>
            public string scope;
        }

        private List<Entry> m_entries = new List<Entry>();

        public void MakeLocalizationKeyInInspectorDump()
        {
            // Clearing keeps a second call from adding duplicate entries, but it re-reads the
            // fields, so a call made after a replacement would store translations as originals.
            m_entries.Clear();
            foreach (Component component in GetComponents<Component>())
            {
                // Skips components whose scripts are missing, as well as this component.
                if (component == null || component == this)
                {
                    continue;
                }
                FieldInfo[] fields = component.GetType().GetFieldInfosIncludingBaseClasses(
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                foreach (FieldInfo field in fields)
                {
                    foreach (object attr in field.GetCustomAttributes(false))
                    {
                        TranslationKeyIsValueInInspector marker = attr as TranslationKeyIsValueInInspector;
                        if (marker == null)
                        {
                            continue;
                        }
                        // A field whose value is null, or is neither a string nor a Text, adds no
                        // entry.
                        string original = ReadText(component, field);
                        if (original != null)
                        {
                            m_entries.Add(new Entry { component = component, field = field, original = original, scope = marker.context });
                        }
                        // Only the first marker found on a field is used.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the translations (the originals where there is none), or the originals back
        /// when restoreOriginal is true.
        /// </summary>
        public void ReplaceFieldValueToLocalizationKeys(bool restoreOriginal)
        {
            foreach (Entry entry in m_entries)
            {
                // A component destroyed since the dump compares equal to null here, so its entry
                // is skipped.
                if (entry.component == null)
                {
                    continue;
                }
                string value = entry.original;
                if (!restoreOriginal)
                {
                    // The ?? keeps the original if the lookup returns null; with no catalog loaded
                    // the lookup already returns the key.
                    value = TranslationInterpreter.instance.GetParticularString(entry.scope, entry.original) ?? entry.original;
                }
                WriteText(entry.component, entry.field, value);
            }
        }

        private static string ReadText(Component component, FieldInfo field)
        {
            object value = field.GetValue(field.IsStatic ? null : component);
            UnityEngine.UI.Text text = value as UnityEngine.UI.Text;
            if (value is UnityEngine.UI.Text)
            {
                return text != null ? text.text : null;
            }
            return value as string;
        }

        private static void WriteText(Component component, FieldInfo field, string value)
        {
            object target = field.IsStatic ? null : component;
            // A string field is set directly. Otherwise the field's current object is read again,
            // so a field that now points to a different Text writes to that Text.
            if (field.FieldType == typeof(string))
            {
                field.SetValue(target, value);
                return;
            }
            UnityEngine.UI.Text text = field.GetValue(target) as UnityEngine.UI.Text;
            if (text != null)
            {
                text.text = value;
            }
        }
    }
}
