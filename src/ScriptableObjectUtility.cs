/*
 * Holds one generic static method limited to ScriptableObject types; its body has no statements.
 */
using UnityEngine;

public static class ScriptableObjectUtility
{
	public static void CreateAsset<T>() where T : ScriptableObject
	{
	}
}
