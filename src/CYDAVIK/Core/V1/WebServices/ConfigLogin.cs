/*
 * Holds the login settings that Client reads: url, username, password, user id and two manual
 * flags, which the ConfigBase import hooks fill from JSON. Initialize names the config, resets url
 * to the default and sets the three other strings to empty, but leaves both flags unchanged.
 * JsonImport reads url, the credentials and the flags, falling back to each current value.
 * Client.Awake builds one, calls ConfigLoad and runs its own Initialize only when manualLogin is
 * false.
 */
using LitJson;

using CYDAVIK.Core.V1.Frameworks.MonoMVC.ExternalConfigSystem;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Core.V1.WebServices
{
    public class ConfigLogin : ConfigBase
    {
        public const string CONFIG_NAME = "Login";
        public const string CONFIG_URL_DEFAULT = "https://www.learning-app.example/mws/0.2/json/Resource/Enumerate/Init";
        
        const string JSON_KEY_URL = "url";
        const string JSON_KEY_USERNAME = "username";
        const string JSON_KEY_PASSWORD = "password";
        const string JSON_KEY_USER_ID = "user_id";
        const string JSON_KEY_MANUAL_LOGIN = "manualLogin";
        const string JSON_KEY_MANUAL_INIT = "manualInit";

        string m_url;
        string m_username;
        string m_password;
        string m_userId;
        
        /// <summary>
        /// Both flags start true. Unless an import reads manualLogin as something other than
        /// "true", Client.Awake skips its automatic Initialize call.
        /// </summary>
        bool m_manuaLogin = true;
        bool m_manualInit = true;

        public string url { 
            get { return m_url; } 
            set { m_url = value; }
        }

        public string username { 
            get { return m_username; } 
            set { m_username = value; }
        }

        public string password { 
            get { return m_password; } 
            set { m_password = value; }
        }

        public string userId { 
            get { return m_userId; } 
            set { m_userId = value; }
        }

        public bool manualLogin { 
            get { return m_manuaLogin; } 
            set { m_manuaLogin = value; }
        }
        /// <summary>
        /// Other classes can only read this flag; JsonImport writes the field directly.
        /// </summary>
        public bool manualInit {
            get { return m_manualInit; }
            private set { m_manualInit = value; }
        }

        public override void Initialize()
        {
            base.Initialize();
    
            name = CONFIG_NAME;

            m_url = CONFIG_URL_DEFAULT;
            m_username = string.Empty;
            m_password = string.Empty;
            m_userId = string.Empty;
            
        }
        
                        
        /// <summary>
        /// Writes only url, so exporting and importing again loses username, password, user id and
        /// both flags.
        /// </summary>
        public override void JsonExportWork(JsonData aJsonData)
        {
            base.JsonExportWork(aJsonData);
            
            aJsonData[JSON_KEY_URL] = m_url;
        }

        public override void JsonImport(JsonData aJsonData) 
        {
            base.JsonImport(aJsonData);

            m_url = JsonDataUtil.StringGet(aJsonData, JSON_KEY_URL, m_url);
            m_username = JsonDataUtil.StringGet(aJsonData, JSON_KEY_USERNAME, m_username);
            m_password = JsonDataUtil.StringGet(aJsonData, JSON_KEY_PASSWORD, m_password);
            // Only the exact string "true" counts. The default is the flag's own value in lower
            // case, so a missing key keeps the flag as it is.
            m_manuaLogin = JsonDataUtil.StringGet(aJsonData, JSON_KEY_MANUAL_LOGIN, m_manuaLogin.ToString().ToLower()) == "true"? true: false;
            m_manualInit = JsonDataUtil.StringGet(aJsonData, JSON_KEY_MANUAL_INIT, m_manualInit.ToString().ToLower()) == "true"? true: false;            
        }

        /// <summary>
        /// Unlike JsonImport, this also reads user_id and leaves both manual flags as they are.
        /// </summary>
        public override void JsonImportDebugOnly(JsonData aJsonData) 
        {
            base.JsonImportDebugOnly(aJsonData);

            m_url = JsonDataUtil.StringGet(aJsonData, JSON_KEY_URL, m_url);
            m_username = JsonDataUtil.StringGet(aJsonData, JSON_KEY_USERNAME, m_username);
            m_password = JsonDataUtil.StringGet(aJsonData, JSON_KEY_PASSWORD, m_password);             
            m_userId = JsonDataUtil.StringGet(aJsonData, JSON_KEY_USER_ID, m_userId);
        }
    }
}
