/*
 * Attribute that records a translation key with optional context and plural form;
 * allowDuplicatedkey defaults to true.
 */
using System;
using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime {
	public class BaseTranslationAttribute : System.Attribute {
		public string key;
		public string context;
		public string pluralForm;
		public bool allowDuplicatedkey;

		public BaseTranslationAttribute (string key, string context = null, string pluralForm = null, bool allowDuplicatedkey = true) {
			this.key = key;
			this.context = context;
			this.pluralForm = pluralForm;
			this.allowDuplicatedkey = allowDuplicatedkey;
		}
	}
}
