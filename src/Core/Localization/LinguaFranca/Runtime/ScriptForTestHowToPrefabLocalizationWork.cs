/*
 * Sample components whose Text and string fields, across public, protected, private and
 * [SerializeField] combinations, carry TranslationKeyIsValueInInspector. LFHandlerComponent's scan
 * adds a component to its list once if any of its fields has that attribute. It then adds a
 * TranslationKeyInInspectorDump to the component's object unless one already exists, and calls
 * ReplaceFieldValueToLocalizationKeys on that dump, with true when translating back. The derived
 * class adds marked fields of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;
namespace Core.Localization.LinguaFranca.Runtime
{
    // =======================================================================================
    public class ScriptForTestHowToPrefabLocalizationWork : MonoBehaviour
    {
        /// <summary>
        /// Text references and plain strings are both marked; the scan checks only for the
        /// attribute, never the field type.
        /// </summary>
        [TranslationKeyIsValueInInspector(null, null, true)]
        public Text notNullText_yes;

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        private Text notNullText_no;

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]        
        private Text nullText;

        [TranslationKeyIsValueInInspector(null, null, true)]
        public string testPublicValue = "testPublicValue_hardcode_in_code_and_not_changed_in_inspector";

        /// <summary>
        /// Differs from the field above only in its first attribute argument, "Context_1".
        /// </summary>
        [TranslationKeyIsValueInInspector("Context_1", null, true)]        
        public string testPublicValueWithContext = "testPublicValue_hardcode_in_code_and_not_changed_in_inspector_context";

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        private string testProtectedValue = "testProtectedValue_hardcode_in_code_and_not_changed_in_inspector";

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        private string testPrivateValue = "testPrivateValue_in_inspector_in_code_and_not_changed_in_inspector";

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        private string testPrivateValue333 = "private_test_1";

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]    
        protected string testPrivateValue777 = "private_test_1";
    }
    // =======================================================================================
    public class ScriptForTestHowToPrefabLocalizationWorkDerived : ScriptForTestHowToPrefabLocalizationWork
    {        
        /// <summary>
        /// Each marked field here is enough on its own for the scan to select a component of this
        /// derived type.
        /// </summary>
        [TranslationKeyIsValueInInspector(null, null, true)]
        public Text textInDerived;

        [TranslationKeyIsValueInInspector(null, null, true)]
        public string testPublicValueInDerived = "derived__hardcode_in_code_and_not_changed_in_inspector";

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        private string testPrivateValue444 = "private_test_1";

    }
    // =======================================================================================
}
