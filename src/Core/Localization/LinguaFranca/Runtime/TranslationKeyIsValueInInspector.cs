using System;

namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Marks a field whose value set in the inspector (a string or a Text's text) is itself the
    /// key to translate, in the scope given as context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TranslationKeyIsValueInInspector : BaseTranslationAttribute
    {
        public TranslationKeyIsValueInInspector(string scope = null, string pluralForm = null, bool allowDuplicatedkey = true)
            : base(null, scope, pluralForm, allowDuplicatedkey)
        {
        }
    }
}
