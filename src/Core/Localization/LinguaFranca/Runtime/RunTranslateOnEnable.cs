using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime
{
    // =======================================================================================
    /// <summary>
    /// Helper class for send translation message on enable.
    /// </summary>
    public class RunTranslateOnEnable : MonoBehaviour
    {
        /// <summary>
        /// The first OnEnable usually comes right after the handlers' own Awake registration, so
        /// skipping it avoids a second translation pass at startup.
        /// </summary>
        [SerializeField]
        private bool skipFirst = true;
        // =============================================================================
        /// <summary>
        /// Sends the translation message, skipping the first enable if requested.
        /// </summary>
        void OnEnable()
        {
            // Later enables resend the current language, so objects that were inactive during a
            // language switch catch up when shown again.
            if(skipFirst == false)
                TranslationManager.instance.SendTranslationMessage();
            skipFirst = false;
        }
    }
}
