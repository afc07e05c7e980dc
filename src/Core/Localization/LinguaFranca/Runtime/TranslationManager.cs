using UnityEngine;
using System.Collections.Generic;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Globalization;

#if STRIP_PLUGIN_LOGS
using Debug=LFDummyDebug;
#endif


namespace Core.Localization.LinguaFranca.Runtime                               
{
    // =======================================================================================
    public class TranslationManager
    {
        // =============================================================================
        /// <summary>
        /// Instance of the TranslationManager singleton
        /// </summary>
        private static TranslationManager m_instance;
        // =============================================================================
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static TranslationManager instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new TranslationManager ();
                }

                return m_instance;
            }
        }
        // =============================================================================
        /// <summary>
        /// Gets the name of the currently selected language.
        /// </summary>
        public Language currentLanguage { get; private set; }     
        // =============================================================================
        // =============================================================================
        private List<LFHandlerComponent>       m_observers         = new List<LFHandlerComponent>();
        public  System.Action<Language> m_observerDelegates = delegate{};
        // =============================================================================
        // =============================================================================
        /// <summary>
        /// Prevents a default instance of the <see cref="TranslationManager"/> class from being created.
        /// </summary>
        private TranslationManager ()
        {
            
        }
        // =============================================================================
        /// <summary>
        /// Registers the observer.
        /// </summary>
        /// <param name="observer">Observer.</param>
        public void AddObserver(LFHandlerComponent observer)
        {
            m_observers.Add(observer);
        }
        // =============================================================================
        /// <summary>
        /// Deregister the observer.
        /// </summary>
        /// <param name="observer">Observer.</param>
        public void RemoveObserver(LFHandlerComponent observer)
        {
            if (m_observers.Count > 0)
            {
                m_observers.Remove(observer);
            }
        }
        // =============================================================================
        /// <summary>
        /// Deregister all the observer.
        /// </summary>
        public void RemoveAllObserver()
        {
            if (m_observers.Count > 0)
            {
                m_observers.Clear();
            }
        }
        // =============================================================================
        /// <summary>
        /// Notifies all the registered observers of the TranslationManager
        /// of the changed language
        /// </summary>
        private void NotifyObservers (Language newLanguage)
        {
            foreach (LFHandlerComponent obs in m_observers)
            {
                obs.Translate ();
            }
        }
        // =============================================================================
        private void NotifyObserversTranslateBack ()
        {
            foreach (LFHandlerComponent obs in m_observers)
            {
                obs.TranslateBack ();
            }
        }
        // =============================================================================
        /// <summary>
        /// You should call this methdo for select new language                
        /// </summary>
        /// <param name="languageName">The name of the language to select.</param>
        public void SelectLanguage (Language languageName)
        {           

            currentLanguage = languageName;
            if(languageName == Language.en_US)
            {
                NotifyObserversTranslateBack ();
            }
            else
            {
                if(TryLoadLocalizationFile(languageName))
                {                
                    NotifyObservers (languageName);
                }
            }

            m_observerDelegates (languageName);
        }

        // =============================================================================
        public void SendTranslationMessage()
        {
            if(currentLanguage == Language.en_US)
            {
                NotifyObserversTranslateBack ();
            }
            else
            {
                NotifyObservers (currentLanguage);
            }

            m_observerDelegates (currentLanguage);
        }
        // =============================================================================
        // =============================================================================
        private bool TryLoadLocalizationFile(Language languageName)
        {
            if(TranslationInterpreter.useGetTextLibrary)
            {
                return LoadMo(languageName);
            }
            else
            {
                return LoadJson(languageName);
            }
        }
        // =============================================================================
        private bool LoadJson(Language languageName)
        {
            string str = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileSystem.instance.GetFileContent(
                DocumentFolderType.STREAMING_ASSETS,
                "filelocalizationkeys",
                "all_language",
                languageName.ToString(),
                "main.json"
            );
            if (str == null)
            {
                Debug.LogError("Language file not found in StreamingAssets/filelocalizationkeys/all_language/" + languageName + "/main.json" );
                return false;
            }
            

            LocalizationKeyContainer keys = CYDAVIK.Core.V1.Frameworks.Serialization.Loader.instance.LoadObjectFromString(str, typeof(LocalizationKeyContainer)) as LocalizationKeyContainer;
            if(keys == null)
            {
                Debug.LogError("Bad language file was found in StreamingAssets/filelocalizationkeys/all_language/" + languageName + "/main.json" );                
                return false;
            }
            TranslationInterpreter.instance.keys = keys;
            return true;
        }
        // =============================================================================
        private bool LoadMo(Language languageName)
        {
            string langNameStr = languageName.ToString();
            var moStream = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileSystem.instance.GetFileStream(
                DocumentFolderType.STREAMING_ASSETS,
                "locales",
                LanguageToString.languageToString[languageName],
                "po",
                "main.mo"
            );

            if (moStream == null)
            {
                Debug.LogError("Language file not found in StreamingAssets/locales/" + LanguageToString.languageToString[languageName] + "/po/main.mo" );
                return false;
            }

            var catalog = new NGettext.Catalog(moStream, CultureInfo.CreateSpecificCulture(LanguageToString.languageToString[languageName]));
            if(catalog == null)
            {
                Debug.LogError("Language file not found in StreamingAssets/locales/" + LanguageToString.languageToString[languageName] + "/po/main.mo" );                
                return false;
            }
            TranslationInterpreter.instance.catalog = catalog;
            return true;
        }
    }
    // =======================================================================================
}
