/*
 * Sample component with two string fields marked Translation("yes") and two unmarked ones; the
 * handler overwrites only the marked pair, so both "no" values stay as set.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;


namespace Core.Localization.LinguaFranca.Testtime
{
    // =======================================================================================
    public class TestScriptForLocalization : MonoBehaviour
    {
        [Translation("yes")]
        public string localizedFieldYes;

        public string nonLocalizedWordNo = "no";
        // =============================================
        [Translation("yes")]
        public string localizedPropertyYes;
        
        
        public string nonLocalizedPropertyNo = "no";
        
    }
}
