/*
 * Holds a Text reference whose inspector value is marked as a classroom translation key.
 */
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1 {
    public class TextToBeTranslated : MonoBehaviour {
        [SerializeField]
        [TranslationKeyIsValueInInspector("classroom")]
        private Text text;
    }
}
