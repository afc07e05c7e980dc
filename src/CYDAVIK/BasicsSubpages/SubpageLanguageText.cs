/*
 * Component whose Translate forwards to an LFHandlerComponent on the same GameObject, logging a
 * warning when none is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.BasicsSubpages
{
    public class SubpageLanguageText : MonoBehaviour
    {
        [TranslationKeyIsValueInInspector(scope: "Basics Subpages")]
        [SerializeField]
        Text m_title;

        public void Translate()
        {
            LFHandlerComponent lfHandlerComponent = GetComponent<LFHandlerComponent>();
            // With no handler, Translate only warns and changes nothing.
            if(lfHandlerComponent != null)
            {
                lfHandlerComponent.Translate();
            }
            else
            {
                Debug.LogWarning("No lfhandlercomponent attached here and there really should be...");
            }
        }
    }
}
