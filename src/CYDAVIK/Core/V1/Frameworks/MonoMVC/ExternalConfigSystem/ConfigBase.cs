/*
 * Base class for a named configuration stored as JSON in the DATA document folder, under
 * Config/<name>.json. Export creates a JsonData and lets the overridable JsonExportWork fill it,
 * while import reads values back; subclasses extend both to add their own keys. Loading applies
 * the main file first and then, if present, Config/<name>.debug.json through the separate
 * JsonImportDebugOnly hook.
 */
using UnityEngine;
using LitJson;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ExternalConfigSystem
{
	using CYDAVIK.Core.V1.Utils;
	using CYDAVIK.Core.V1.Frameworks.Serialization;
	public class ConfigBase : ISerializableExplicitly
	{
		private const string CONFIG_NAME = "config";
		public const string EXTENSION = ".json";
        public const string EXTENSION_DEBUG = ".debug.json";
		public const string PATH_RELATIVE = "Config/";
		
		private const string JSON_KEY_NAME = "name";

		private string m_name;

		public string name
		{
			get{
				return m_name;}
			set{
				m_name = value;}		
		}

		/// <summary>
		/// Вызывается из конструктора. В конечном классе может отличатся от CONFIG_NAME.
		/// </summary>
		public virtual void Initialize()
		{
			// Subclasses override this to choose their file name; because the base constructor
			// calls it, the override runs before the subclass constructor body.
			m_name = CONFIG_NAME;
		}

		public ConfigBase() 
		{
			Initialize();
		}

		public virtual void JsonExportWork(JsonData aJsonData)
		{
			aJsonData[JSON_KEY_NAME] = m_name;
		}

		public virtual JsonData JsonExport()
		{
			JsonData jsonData = new JsonData();
			JsonExportWork(jsonData);
			return jsonData;
		}

		public virtual void JsonImport(JsonData aJsonData)
		{
			// The current name is passed as the default value for the lookup.
			m_name = JsonDataUtil.StringGet(aJsonData, JSON_KEY_NAME, m_name);
		}
        public virtual void JsonImportDebugOnly(JsonData aJsonData)
        {
        }

		/// <summary>
		/// Сохранение конфигурации.
		/// </summary>
		public void ConfigSave()
		{
			JsonData json = JsonExport();
			// With the base Initialize, this writes {"name":"config"} to Config/config.json.
			FileSystem.instance.SaveFile(DocumentFolderType.DATA, PATH_RELATIVE + m_name + EXTENSION, json.ToJson(),false);
		}

		/// <summary>
		/// Загрузка конфигурации.
		/// </summary>
		public void ConfigLoad()
		{
            string nameNoExtencion = PATH_RELATIVE + m_name;
            string name = nameNoExtencion + EXTENSION;
	
			if (FileSystem.instance.IsFileExist(DocumentFolderType.DATA, name)==true)
			{
				string content = FileSystem.instance.GetFileContent(DocumentFolderType.DATA, name);
				// A missing or empty file leaves current values untouched. A parse failure is only
				// logged, and an exception inside JsonImport keeps whatever it assigned before
				// throwing.
				if (0 < content.Length)
				{
					try
					{
						JsonData json = JsonMapper.ToObject(content);
						JsonImport(json);
					}
					catch (System.Exception)
					{
						Debug.Log("Config File: " + name + " is malformed.");
					}
				}
			}

            // The debug file is read even when the main file was missing or malformed, and it is
            // applied after the main one.
            string nameDebug = nameNoExtencion + EXTENSION_DEBUG;
            if (FileSystem.instance.IsFileExist(DocumentFolderType.DATA, nameDebug) == true)
            {
                string content = FileSystem.instance.GetFileContent(DocumentFolderType.DATA, nameDebug);
                if (0 < content.Length)
                {
                    try
                    {
                        JsonData json = JsonMapper.ToObject(content);
                        JsonImportDebugOnly(json);
                    }
                    catch (System.Exception)
                    {
                        Debug.Log("Config File: " + nameDebug + " is malformed.");
                    }
                }
            }
		}		
	}
}	
