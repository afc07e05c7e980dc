/*
 * Draws an immediate-mode test screen with language buttons in the left column and sample plural
 * and context lookups in the middle column. Pressing a button calls SelectLanguage, which first
 * hands the language to TranslationManager so a catalog or key file is loaded and observers
 * retranslate. Only then does it refresh the five cached strings that OnGUI prints on every GUI
 * pass.
 */
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

namespace Core.Localization.LinguaFranca.Testtime
{
    // =======================================================================================
    public class TestLanguageGui : MonoBehaviour
    {
        private bool m_isLanguageSelected = false;

        /// <summary>
        /// Shown unchanged until the first language button is pressed; SelectLanguage overwrites
        /// all five strings.
        /// </summary>
        private string m_pluralFrormStr1 = "{0} minute";
        private string m_pluralFrormStr2 = "{0} minute";
        private string m_pluralFrormStr3 = "{0} minute";
        private string m_strWithContext1 = "File(context=Menu|Open|File)";
        private string m_strWithContext2 = "File(context=Tools)";
        
        void OnGUI()
        {
            var currentLine = 0;
            // Layout divides the screen into three columns and ten rows; on a 1920×1080 screen a
            // cell is 640 by 108 pixels.
            var colomnwidth = (int)Screen.width / 3;
            var  linehieght =(int)Screen.height / 10;
            
            if (GUI.Button(new Rect(0, 0, colomnwidth, linehieght), "to path"))
            {
                Application.LoadLevel("AndroidPathTest");
            }

            // currentLine is incremented after each use, so these five labels fill rows 0–4 of the
            // middle column and the buttons below continue at rows 5–8 of the left column.
            GUI.Label(new Rect(colomnwidth, linehieght * currentLine++, colomnwidth, linehieght), "Plural Form 1: " + m_pluralFrormStr1 );
            GUI.Label(new Rect(colomnwidth, linehieght * currentLine++, colomnwidth, linehieght), "Plural Form 2: " + m_pluralFrormStr2 );
            GUI.Label(new Rect(colomnwidth, linehieght * currentLine++, colomnwidth, linehieght), "Plural Form 3: " + m_pluralFrormStr3 );

            
            GUI.Label(new Rect(colomnwidth, linehieght * currentLine++, colomnwidth, linehieght), "context 1: " + m_strWithContext1 );
            GUI.Label(new Rect(colomnwidth, linehieght * currentLine++, colomnwidth, linehieght), "context 2 " + m_strWithContext2 );


            // The y position is computed from colomnwidth: at 1920×1080 it is 640 − 2×108 = 424,
            // placing this label in the left column between rows 3 and 4.
            GUI.Label(new Rect(0, colomnwidth - 2*linehieght, colomnwidth, linehieght), "Select Language: " + TranslationManager.instance.currentLanguage );

            if (GUI.Button(new Rect(0, linehieght*currentLine++, colomnwidth, linehieght), "russian"))
            {
                SelectLanguage(Language.ru_RU);
            }

            if (GUI.Button(new Rect(0, linehieght*currentLine++, colomnwidth, linehieght), "french"))
            {                
                SelectLanguage(Language.fr_FR);
            }

            if (GUI.Button(new Rect(0, linehieght*currentLine++, colomnwidth, linehieght), "japan"))
            {
                SelectLanguage(Language.ja_JP);
            }

            if (GUI.Button(new Rect(0, linehieght*currentLine++, colomnwidth, linehieght), "english"))
            {
                SelectLanguage(Language.en_US);
            }
        }
        // ===================================================
        void SelectLanguage(Language language)
        {
            // Must run before the lookups below: for languages other than en_US it loads the .mo
            // catalog or JSON keys into TranslationInterpreter.instance, the object those lookups
            // call.
            TranslationManager.instance.SelectLanguage(language);
            
            // Counts 1, 2 and 5 fall into three different plural categories in Russian (one, few,
            // many), so the three labels can show distinct forms.
            m_pluralFrormStr1 = TranslationInterpreter.instance.LocalizeStringPlural("{0} minute",  1);
            m_pluralFrormStr2 = TranslationInterpreter.instance.LocalizeStringPlural("{0} minute",  2);
            m_pluralFrormStr3 = TranslationInterpreter.instance.LocalizeStringPlural("{0} minute",  5);

            
            // Same text "File" with two different first arguments, so the two labels show whether
            // the context picks a different translation.
            m_strWithContext1 = TranslationInterpreter.instance.GetParticularString("Menu|Open|File", "File");
            m_strWithContext2 = TranslationInterpreter.instance.GetParticularString("Tools",           "File");
            
            m_isLanguageSelected = true;
        }
        // ===================================================
    }
}
