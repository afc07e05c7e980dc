/*
 * Declares sample MonoBehaviours whose string fields and properties carry Translation attributes
 * in many combinations of access, static and [SerializeField], next to unmarked members. When an
 * LFHandlerComponent on the same or a parent object translates, it reflects over each
 * MonoBehaviour's runtime type. It writes the LocalizeAttribute result into each marked field it
 * reaches and each marked property declared on that type, and leaves unmarked members alone. The
 * Translation attribute on the class itself is not read by the handler, which looks only at field
 * and property attributes.
 */
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;

namespace Core.Localization.LinguaFranca.Testtime
{
    // =======================================================================================
    [Translation("class_localization_key")]
    public class LocalizationExampleClass : MonoBehaviour
    {
        /// <summary>
        /// This field and the next carry identical Translation arguments, so both request the same
        /// key from LocalizeAttribute; they differ from the following pair only in lacking
        /// [SerializeField], which the handler never checks.
        /// </summary>
        [Translation("warning_for_this_key", null, null, true)]
        private string warningForFieldWithExistedLocalizationKey_1;
                
        [Translation("warning_for_this_key", null, null, true)]
        private string warningForFieldWithExistedLocalizationKey_2;

        [Translation("no_warning_for_this_key", null, null, true)]
        [SerializeField]
        private string noWarningForFieldWithExistedLocalizationKey_1;
        
        [SerializeField]
        [Translation("no_warning_for_this_key", null, null, true)]
        private string noWarningForFieldWithExistedLocalizationKey_2;
        // =============================================================================                
        // =============================================================================   	
        private string notLocalizedField1;
        /// <summary>
        /// No Translation attribute, so the handler skips this field whatever its access;
        /// notLocalizedField3 and notLocalizedField4 show the same for static fields.
        /// </summary>
        public  string notLocalizedField2;
        static string notLocalizedField3;
        public  static string notLocalizedField4;
        // =============================================================================  
        [Translation("Name")]
        private string localizedFieldName;

        /// <summary>
        /// Three arguments instead of four; whatever LocalizeAttribute returns is assigned as a
        /// whole string, and postNumber below is not passed anywhere by the handler.
        /// </summary>
        [Translation("You have {0} posts", "You have {0} posts", "posts" )]
        public  string localizedFieldPost;
        
        public int postNumber;
        

        /// <summary>
        /// Same first argument "File" as the next field but a different second argument; if the
        /// pair resolves to different strings, that second argument is what separates them.
        /// </summary>
        [Translation("File", "Menu|Open")]
        public string localizedFieldFileContext_1;

        [Translation("File", "metal tool with a roughened surface")]
        public string localizedFieldFileContext_2;

        [Translation("publicField", null, null, true)]
        public string publicField;

        /// <summary>
        /// Public with [SerializeField]; the handler writes marked fields the same way regardless
        /// of access or that attribute, so it treats this exactly like publicField.
        /// </summary>
        [SerializeField]
        [Translation("protectedField", null, null, true)]
        public string protectedField;

        [SerializeField]
        [Translation("privateFiled", null, null, true)]
        private string privateFiled;
        // =============================================================================
        [Translation("test_key_for_public_static_field_4")]
        public static string localizedField4;
       
        

        
        // =============================================================================        
        
        
        // =============================================================================   	
        // =============================================================================   	
        private string notLocalizedProperty1 { get; set; }
        /// <summary>
        /// Unmarked properties, instance and static, are returned by the handler's GetProperties
        /// call but skipped for lacking the attribute.
        /// </summary>
        public  string notLocalizedProperty2  { get; set; }
        static string notLocalizedProperty3  { get; set; }
        [SerializeField]
        public  static string notLocalizedProperty4  { get; set; }
        // =============================================================================        
        [Translation("Message", null, null, true)]
        string localizedPropertyMessage  { get; set; }        

        
        
        /// <summary>
        /// Marked auto-properties are written through PropertyInfo.SetValue, which needs the setter
        /// these declare; static ones such as localizedProperty3 are set with the component
        /// argument ignored, once for every component instance found.
        /// </summary>
        [Translation("publicProperty", null, null, true)]
        public  string publicProperty  { get; set; }     

        [SerializeField]
        [Translation("protectedProperty", null, null, true)]
        public  string protectedProp  { get; set; }     

        [SerializeField]
        [Translation("privateProperty", null, null, true)]
        private string privateProp  { get; set; }     
        // =============================================================================                        
        [Translation("test_key_for_private_static_property_3", null, null, true)]
        static string localizedProperty3  { get; set; }                   
        
        [Translation("test_key_for_public_static_property_4", null, null, true)]
        public  static string localizedProperty4  { get; set; }                   
        

        
    }
    // =======================================================================================
    public class LocalizationExampleClassDerived : LocalizationExampleClass
    {
        /// <summary>
        /// Fields of a derived instance are gathered through GetFieldInfosIncludingBaseClasses, a
        /// different lookup from the one the handler uses for properties.
        /// </summary>
        [Translation("publicFieldDerived", null, null, true)]
        public string publicFieldDerived;

        [SerializeField]
        [Translation("protectedFieldDerived", null, null, true)]
        public string protectedFieldDerived;

        [SerializeField]
        [Translation("privateFiledDerived", null, null, true)]
        private string privateFiledDerived;
    
        // =============================================================================        
        [Translation("publicPropertyDerived", null, null, true)]
        public  string publicPropertyDerived  { get; set; }     

        /// <summary>
        /// The handler's property lookup uses DeclaredOnly on the runtime type, so on a
        /// LocalizationExampleClassDerived instance only the properties declared in this class are
        /// set; the base class's marked properties are not reached through it.
        /// </summary>
        [SerializeField]
        [Translation("protectedPropertyDerived", null, null, true)]
        public  string protectedPropertyDerived  { get; set; }     

        [Translation("privatePropertyDerived", null, null, true)]
        [SerializeField]
        private string privatePropertyDerived { get; set; }     
    }    
    // =======================================================================================
}
