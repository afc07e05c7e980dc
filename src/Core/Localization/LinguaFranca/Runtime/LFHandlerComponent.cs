using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

#if STRIP_PLUGIN_LOGS
using Debug=LFDummyDebug;
#endif

namespace Core.Localization.LinguaFranca.Runtime
{
    // =======================================================================================
    /// <summary>
    /// LFHandlerComponent localize SerializeFields and setter for Properties with tag Translation 
    /// in this component and it's childs.
    /// </summary>
    public class LFHandlerComponent : MonoBehaviour
    {        
        [SerializeField]
        protected bool m_translateChild = true;

        [SerializeField]        
        protected bool m_translateInactive = true;
        // =============================================================================
        private void Awake()
        {
            TranslationManager.instance.AddObserver(this);
        }
        // =============================================================================
        private void OnDestroy()
        {
            TranslationManager.instance.RemoveObserver(this);
        }
        // =============================================================================
        /// <summary>
        /// Translates this instance.
        /// </summary>
        public void Translate()
        {
            TranslateAllFieldAndPropertyWithAttribureInAllComponet();

            TranstaleAllTextSetInInspectorWithAttribute();
        }
        // =============================================================================
        public void TranslateBack()
        {
            TranslateBackAllTranslationKeyInInspectorDumps();
        }
        // =========================================================
        // работа с инспекторными значениями
        private void TranstaleAllTextSetInInspectorWithAttribute()
        {
            var comps = GetAllComponentInChildrenWichHasMarkerInInspector();
            // забиваем инспекторные данные на объекты
            foreach(var comp in comps)
            {
                var dump = comp.GetComponent<TranslationKeyInInspectorDump>();
                if(dump != null)
                    continue;

                dump = comp.gameObject.AddComponent<TranslationKeyInInspectorDump>();
                dump.MakeLocalizationKeyInInspectorDump();
            }
            // подменяем на них данные
            foreach (var comp in comps)
            {
                var dump = comp.GetComponent<TranslationKeyInInspectorDump>();
                if (dump != null)
                {
                    dump.ReplaceFieldValueToLocalizationKeys(false);
                }
            }
        }
        // =========================================================
        private void TranslateBackAllTranslationKeyInInspectorDumps()
        {
            var dumps = gameObject.GetComponentsInChildren<TranslationKeyInInspectorDump>(true);
            for(int i = 0; i < dumps.Length; ++i)
            {
                dumps[i].ReplaceFieldValueToLocalizationKeys(true);
            }
        }
        // =========================================================
        private List<Component> GetAllComponentInChildrenWichHasMarkerInInspector()
        {
            var comps = gameObject.GetComponentsInChildren<Component>(true);
            var resultComps = new List<Component>();
            // удаляем комоненты с отсутствующими компонентами
            Component prevComp = null;
            foreach(var comp in comps)
            {
                if(comp == null)
                {
                    Debug.LogWarning("MISSING COMPONENT detected on object name="+gameObject.name);
                    continue;
                }
                
                var compType = comp.GetType();
                    
                var fieldInfos = compType.GetFieldInfosIncludingBaseClasses(
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                foreach (var fieldInfo in fieldInfos)
                {
                    var attributeArray = fieldInfo.GetCustomAttributes(false);

                    foreach (var attr in attributeArray)
                    {
                        if (attr is TranslationKeyIsValueInInspector)
                        {
                            if(comp != prevComp)
                            {       
                                resultComps.Add(comp);
                                prevComp = comp;
                                
                            }
                            break;
                        }
                    }
                }
            }
            resultComps = RemoveDuplicated(resultComps);
            return resultComps;
        }
        
        private List<Component> RemoveDuplicated(List<Component> comps)
        {
            var res = new List<Component>();
            foreach(var comp in comps)
            {
                if(res.Contains(comp) == false)
                    res.Add(comp);
            }
            return res;
        }
        // =========================================================
        /// <summary>
        /// Translates all components with a TextMeshProUGUI component attached in the gameObject.
        /// </summary>
        private void TranstaleAllTextMeshProComponents()
        {
            var textMeshComponents = m_translateChild ? GetComponentsInChildren<TMPro.TextMeshProUGUI>(m_translateInactive) : GetComponents<TMPro.TextMeshProUGUI>();
            if (textMeshComponents == null || textMeshComponents.Length == 0)
            {
                Debug.LogWarning("LFHandlerComponent on object but TextMeshProUGUI not found" + gameObject.name);
                return;
            }

            foreach (var text in textMeshComponents)
            {
                var translatedString = TranslationInterpreter.instance.LocalizeString(text.text);
                if (translatedString != null)
                {
                    text.text = translatedString;
                }
                else
                {
                    Debug.LogWarning("LFHandlerComponent on object but translated TextMeshProUGUI not foundtext.text " + gameObject.name);
                }
                
            }
        }
        
        
        /// <summary>
        /// Translates all components with a Text component attached in the gameObject.
        /// </summary>
        private void TranstaleAllTextComponents()
        {
            var textComponents = m_translateChild ? GetComponentsInChildren<UnityEngine.UI.Text>(m_translateInactive) : GetComponents<UnityEngine.UI.Text>();
            if (textComponents == null || textComponents.Length == 0)
            {
                Debug.LogWarning("LFHandlerComponent on object but Text not found" + gameObject.name);
                return;
            }

            foreach (UnityEngine.UI.Text text in textComponents)
            {
                var translatedString = TranslationInterpreter.instance.LocalizeString(text.text);
                if (translatedString != null)
                {
                    text.text = translatedString;
                }
                else
                {
                    Debug.LogWarning("LFHandlerComponent on object but translated text not foundtext.text " + gameObject.name);
                }
                
            }
        }
        // =========================================================
        /// <summary>
        /// Translates the string fields and properties that are tagged with the
        /// Translation attribute in each component attached to the gameObject.
        /// </summary>
        private void TranslateAllFieldAndPropertyWithAttribureInAllComponet()
        {
            var localizableComponents = m_translateChild ? GetComponentsInChildren<MonoBehaviour>(m_translateInactive) : GetComponents<MonoBehaviour>();
            
            foreach (var component in localizableComponents)
            {
                if (component != null)
                {
                    var componentType = component.GetType();
                    
                    foreach (PropertyInfo propertyInfo in
                            componentType.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) )
                    {
                        object[] attributeArray = propertyInfo.GetCustomAttributes(false);

                        foreach (var attr in attributeArray)
                        {
                            if (attr is TranslationAttribute)
                            {
                                var attrStr = attr as TranslationAttribute;
                                var localizedString = TranslationInterpreter.instance.LocalizeAttribute(attrStr);

                                if (localizedString != null)
                                {
                                    propertyInfo.SetValue(component, localizedString, null);
                                }
                                else
                                {
                                    Debug.LogWarning("LFHandlerComponent on object but translated text not found type  =" + componentType + " property = " + propertyInfo.Name + "gameObject = " + gameObject.name);
                                }    
                            }
                        }
                    }

                    var fieldInfos = componentType.GetFieldInfosIncludingBaseClasses(
                        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) ;
                    
                    foreach (FieldInfo fieldInfo in fieldInfos)
                    {                        
                        object[] attributeArray = fieldInfo.GetCustomAttributes(false);

                        foreach (var attr in attributeArray)
                        {
                            if (attr is TranslationAttribute)
                            {
                                var attrStr = attr as TranslationAttribute;

                                var localizedString = TranslationInterpreter.instance.LocalizeAttribute(attrStr);

                                if (localizedString != null)
                                {
                                    try
                                    {
                                        fieldInfo.SetValue(component, localizedString);
                                    }
                                    catch(Exception)
                                    {
                                        Debug.Log(" localizedString = " + localizedString + " component = " + component + " attr.key = " + attrStr.key);
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning("LFHandlerComponent on object but translated text not found type  =" + componentType + " property = " + fieldInfo.Name + "gameObject = " + gameObject.name);
                                }
                            }
                        }
                    }                    
                }
            }
        }
        // =========================================================
    }
}
