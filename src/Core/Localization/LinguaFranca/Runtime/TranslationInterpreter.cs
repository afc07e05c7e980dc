/*
 * Translates keys into display text through one lazily created shared instance, using a gettext
 * Catalog when useGetTextLibrary is set and the JSON key container otherwise. Both sources are
 * assigned from outside through catalog and keys. While the source in use is null, or
 * TranslationManager reports en_US, each method returns its input untranslated (for plurals, the
 * form n picks). Context and plural lookups go through the catalog only on the gettext path; the
 * JSON path falls back to a plain key lookup.
 */
using NGettext;

namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Translates keys with the loaded language: the gettext catalog, or the JSON keys. With
    /// nothing loaded, or English selected, a key translates to itself.
    /// </summary>
    public class TranslationInterpreter
    {
        /// <summary>
        /// Static, so changing it switches every caller, including LocalizePlural's catalog check,
        /// to the other source.
        /// </summary>
        public static bool useGetTextLibrary = true;

        private static TranslationInterpreter m_instance;

        public static TranslationInterpreter instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new TranslationInterpreter();
                }
                return m_instance;
            }
        }

        public Catalog catalog { get; set; }

        public LocalizationKeyContainer keys { get; set; }

        private static bool english { get { return TranslationManager.instance.currentLanguage == Language.en_US; } }

        public string LocalizeString(string text)
        {
            if (text == null || english)
            {
                return text;
            }
            if (useGetTextLibrary)
            {
                return catalog == null ? text : catalog.GetString(text);
            }
            return keys == null ? text : keys.GetFromSortedKeys(text);
        }

        public string GetParticularString(string context, string text)
        {
            if (string.IsNullOrEmpty(context))
            {
                return LocalizeString(text);
            }
            if (useGetTextLibrary)
            {
                // The English check is repeated here because this branch does not go through
                // LocalizeString.
                return catalog == null || english ? text : catalog.GetParticularString(context, text);
            }
            return LocalizeString(text);
        }

        public string LocalizeStringPlural(string text, int n)
        {
            return LocalizePlural(text, text, n);
        }

        public string LocalizeAttribute(TranslationAttribute attribute)
        {
            if (attribute.pluralForm != null)
            {
                // Plural attributes are always asked for n = 1, so they get the singular
                // translation, and their context is not passed.
                return LocalizePlural(attribute.key, attribute.pluralForm, 1);
            }
            return GetParticularString(attribute.context, attribute.key);
        }

        private string LocalizePlural(string text, string pluralForm, int n)
        {
            if (useGetTextLibrary && catalog != null && !english)
            {
                // n is passed twice, once as the count that picks the plural form and once as the
                // format argument for the resulting text.
                return catalog.GetPluralString(text, pluralForm, n, n);
            }
            return LocalizeString(n == 1 ? text : pluralForm);
        }
    }
}
