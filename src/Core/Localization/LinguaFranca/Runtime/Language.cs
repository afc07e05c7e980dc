/*
 * Lists the supported languages and maps them to and from strings: LanguageToString gives
 * hyphenated tags, and NativeToLanguage turns the short codes sent by native into enum values.
 */
using System.Collections.Generic;

namespace Core.Localization.LinguaFranca.Runtime {
	public enum Language {
		en_US,
		es_ES,
		zh_CN,
		zh_TW,
		ru_RU,
		fr_FR,
		ja_JP,
		_custom	}

	public class LanguageToString {
		/// <summary>
		/// _custom has no entry, so looking it up with the indexer throws KeyNotFoundException.
		/// </summary>
		public static Dictionary<Language, string> languageToString =
			new Dictionary<Language, string>() {
				{ Language.en_US, "en-US" },
				{ Language.es_ES, "es-ES" },
				{ Language.zh_CN, "zh-CN" },
				{ Language.zh_TW, "zh-TW" },
				{ Language.ru_RU, "ru-RU" },
				{ Language.fr_FR, "fr-FR" },
				{ Language.ja_JP, "ja-JP" }
			};
	}

	// legacy code to support the android native existing code base using common client
	public static class NativeToLanguage {
		/// <summary>
		/// Only these three codes are recognized; GateListener.SetUserLanguage logs an error for
		/// any other.
		/// </summary>
		public static Dictionary<string, Language> mapping =
			new Dictionary<string, Language>() {
				{ "en", Language.en_US },
				{ "zhs", Language.zh_CN },
				{ "zht", Language.zh_TW }
			};
	}
}
