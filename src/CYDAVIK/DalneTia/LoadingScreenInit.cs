/*
 * Shows the loading screen's logo, text and retry button for the market named in a parameter
 * dictionary, falling back to the "com" set. Initialize runs from Awake when a dictionary is
 * already stored, or when a LoadSceneSC command arrives. It stores the dictionary, hides the "com"
 * children, then shows the children for the market and remembers the logo and text. A later
 * FinishDownloadAllAssets command hides that remembered logo and text, while the retry button
 * keeps whatever state Initialize gave it.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.DalneTia
{
    public class LoadingScreenInit : MonoBehaviour, ISynapseListener<FinishDownloadAllAssets>, ISynapseListener<LoadSceneSC>
    {
        //Global constants for loading screen elements
        private const string LOGO_PREFIX = "abc_logo";
        private const string TEXT_PREFIX = "ela_text";
        private const string RESET_BUTTON_PREFIX = "retry";
        private const string LANGUAGE_KEY = "user_language";
        private const string MARKET_KEY = "market";
        private const string COM = "com";
        
        //Plays based on market, with "com" reserved for default set
        private Transform m_currLogo;
        private Transform m_currText;
        /// <summary>
        /// Static, so a dictionary stored by one instance is seen by every later instance, which
        /// lets Awake reapply the last parameters.
        /// </summary>
        private static Dictionary<string, string> m_parameters;

        // Use this for initialization
        void Awake()
        {
            // Null until Initialize has stored a non-null dictionary, so on a first load nothing
            // is shown until a LoadSceneSC command arrives.
            if (m_parameters != null)
            {
                Initialize(m_parameters);
            }
        }

        /**
         * Called when Loading Screen is told to start.
         * */
        public void HandleSC(LoadSceneSC command)
        {
            Initialize(command.m_parameters);
        }

        public void HandleSC(FinishDownloadAllAssets command)
        {
            // Unity's bool test on a Transform is false when it was never set or has been
            // destroyed; these fields are set only when a matching child was found.
            if(m_currLogo)
            {
                m_currLogo.gameObject.SetActive(false);
            }
            if(m_currText)
            {
                m_currText.gameObject.SetActive(false);
            }
        }

        private void Initialize(Dictionary<string, string> p_parameters)
        {
            // Stored even when null, in which case a later Awake skips initializing.
            m_parameters = p_parameters;
            //Start off at the default default, which is "com". 
            string market = COM;
            // With no dictionary, or no "market" entry, the market stays "com".
            if (p_parameters != null)
            {
                if (p_parameters.ContainsKey(MARKET_KEY))        	//If there is a market setting,
                {
                    market = p_parameters[MARKET_KEY]; 		//then set the market value to it. If not, default to English.
                }
            }

            // Child names are prefix, underscore, market; for a market of "uk" the names are
            // "abc_logo_uk", "ela_text_uk" and "retry_uk".
            string logoName = LOGO_PREFIX + "_" + market;
            string textName = TEXT_PREFIX + "_" + market;
            string resetName = RESET_BUTTON_PREFIX + "_" + market;

            Transform logo = transform.FindChild(logoName);
            Transform text = transform.FindChild(textName);
            // The retry button is not a direct child; it is looked up under the
            // "generic_popup/Button/" path.
            Transform resetButton = transform.FindChild("generic_popup/Button/" + resetName);

            Transform defaultLogo = transform.FindChild(LOGO_PREFIX + "_com");
            Transform defaultText = transform.FindChild(TEXT_PREFIX + "_com");
            Transform defaultReset = transform.FindChild("generic_popup/Button/" + RESET_BUTTON_PREFIX + "_com");

            // The "com" children are hidden before the market children are shown, so when the
            // market is "com" the same objects are hidden and then turned back on.
            if(defaultLogo != null)
            {
                defaultLogo.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Couldn't find English Logo!");
            }

            if(defaultText != null)
            {
                defaultText.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Couldn't find English text!");
            }
            
            if(defaultReset != null)
            {
                defaultReset.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Couldn't find English reset!");
            }

            // If no child matches the market, the "com" logo stays hidden and m_currLogo keeps its
            // earlier value, so no logo shows.
            if (logo != null)
            {
                logo.gameObject.SetActive(true);
                m_currLogo = logo;
            }
            else
            {
                Debug.LogWarning("Couldn't find Logo for market " + market);
            }

            if (text != null)
            {
                text.gameObject.SetActive(true);
                m_currText = text;
            }
            else
            {
                Debug.LogWarning("Couldn't find text for market " + market);
            }

            if (resetButton != null)
            {
                resetButton.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogWarning("Couldn't find reset button for market " + market);
            }
            
        }
    }
}
