using System.Collections.Generic;
using UnityEngine;

#if STRIP_PLUGIN_LOGS
using Debug=LFDummyDebug;
#endif
namespace Core.Localization.LinguaFranca.Runtime
{
    // =======================================================================================
    public class LocalizationKeyContainer : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableContainer<LocalizationKeyInfo>
    {
        // =============================================================================
        [CYDAVIK.Core.V1.Frameworks.MonoMVC.NoSerialization]
        private Dictionary<string, string> sortedKeys {get; set;}
        // =============================================================================
        public void PrepareSortedKey()
        {
            sortedKeys = new Dictionary<string, string>();
            foreach(var child in this.children.Values)
            {
                try {
                    var info = child as LocalizationKeyInfo;                    
                    sortedKeys.Add(info.name, info.tanslatedString);
                } catch(System.Exception e) {
                    Debug.LogException(e);
                }                       
            }
        }
        // =============================================================================
        public string GetFromSortedKeys(string key)
        {
            if(sortedKeys == null)
            {
                PrepareSortedKey();
            }
            string translatedStirng;
            var result = sortedKeys.TryGetValue(key, out translatedStirng);
            if(result)
                return translatedStirng;
            else
            {
                Debug.LogWarning("Tarnslated string not foud for key = " + key);
                return null;
            }
        }
        // =============================================================================
        public virtual LocalizationKeyInfo GetByUniqueKey(string uniqueKey)
        {
            LocalizationKeyInfo child = null;
            foreach (var _child in this.children.Values)
            {
                var c = _child as LocalizationKeyInfo;
    
                if (c.uniqueKey == uniqueKey)
                {
                    if (child == null)
                    {
                        child = c;
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("Several child finded with name = " + name + ";  uniqueKey = " + uniqueKey + " ids = " + child.id + " , " + c.id);
                    }
                }
            }
            if (child == null)
            {
                return null;
            }
            else if (child is LocalizationKeyInfo)
            {
                return child;
            }
            else
            {
                UnityEngine.Debug.LogError("Type Error in keeper " + GetType().Name + " child type must be derived from " + typeof(LocalizationKeyInfo) + " but child type is" + child.GetType().Name);
                return null;
            }
        }
    }
    // =======================================================================================
    public class LocalizationKeyInfo : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
    {
        public LocalizationKeyInfo()
        {
        }
        // =============================================================================
        public LocalizationKeyInfo(string uniqueKey, string name, System.Type firstFindedInType,  BaseTranslationAttribute firstFindedAttr, string context, string pluralForm, bool allowDuplicatedkey)
        {
            this.uniqueKey            = uniqueKey;
            this.name                 = name;
            this.firstFindedInType    = firstFindedInType;
            this.firstFindedAttr      = firstFindedAttr;
            this.context              = context;
            this.pluralForm           = pluralForm;
            this.allowDuplicatedkey   = allowDuplicatedkey;
        }
        // =============================================================================
        public string uniqueKey         {get; set;}
        public string tanslatedString   {get; set;}
        public string context           {get; set;}
        public string pluralForm        {get; set;}
        public bool   allowDuplicatedkey { get; set;}

        
        [CYDAVIK.Core.V1.Frameworks.MonoMVC.NoSerialization]
        public BaseTranslationAttribute   firstFindedAttr { get; set;}

        [CYDAVIK.Core.V1.Frameworks.MonoMVC.NoSerialization]
        public System.Type                firstFindedInType { get; set;}
        // =============================================================================
    }    
    // =======================================================================================
}
