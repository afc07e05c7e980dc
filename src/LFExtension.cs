using System.Collections.Generic;
using System;
using System.Reflection;


public static class LFExtension {
	public static FieldInfo[] GetFieldInfosIncludingBaseClasses (this Type type, BindingFlags bindingFlags) {

		// Only the given binding flags are used, so private base-class fields appear only if the
		// flags include them.
		FieldInfo[] fieldInfos = type.GetFields(bindingFlags);

		// If this class doesn't have a base, don't waste any time
		if (type.BaseType == typeof(object)) {
			return fieldInfos;
		}
		else { // Otherwise, collect all types up to the furthest base class
			List<FieldInfo> fieldInfoList = new List<FieldInfo>(fieldInfos);

			while (type.BaseType != typeof(object)) {
				type = type.BaseType;
				fieldInfos = type.GetFields(bindingFlags);

				for (int i = 0; i < fieldInfos.Length; i++) {
					bool fieldIsRedefined = false;

					for (int j = 0; j < fieldInfoList.Count; j++) {
						// A base field counts as already present only when both its name and its
						// declaring type match, so hidden fields with the same name from different
						// classes are all kept.
						if (	fieldInfoList[j].DeclaringType == fieldInfos[i].DeclaringType &&
						    	fieldInfoList[j].Name == fieldInfos[i].Name)
						{
							fieldIsRedefined=true;
							break;
						}
					}

					if (!fieldIsRedefined) {
						fieldInfoList.Add(fieldInfos[i]);
					}
				}
			}
			return fieldInfoList.ToArray(); 
		}
	}
}
