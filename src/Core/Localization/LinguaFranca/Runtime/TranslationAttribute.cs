namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Marks a field or property whose text is the translation of key (in the context, with the
    /// plural form when given).
    /// </summary>
    public class TranslationAttribute : BaseTranslationAttribute
    {
        public TranslationAttribute(string key, string context = null, string pluralForm = null, bool allowDuplicatedkey = true)
            : base(key, context, pluralForm, allowDuplicatedkey)
        {
        }
    }
}
