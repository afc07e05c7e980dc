/*
 * Sample component whose four Text fields carry TranslationKeyIsValueInInspector; any one of them
 * makes the handler's scan select this component once, attach a TranslationKeyInInspectorDump to
 * its object and call ReplaceFieldValueToLocalizationKeys on it.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;


namespace Core.Localization.LinguaFranca.Testtime
{
    // =======================================================================================
    public class TestScriptForLocalizationWIndows : MonoBehaviour
    {
        [TranslationKeyIsValueInInspector(null, null, true)]
        public Text button_1;
        
        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        protected Text button_2;

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        private Text message;

        [SerializeField]
        [TranslationKeyIsValueInInspector(null, null, true)]
        private Text duplicated_message;
    }
}
