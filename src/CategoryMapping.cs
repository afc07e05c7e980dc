/*
 * Serializable record tying a database key to an id, API parameters and analytics keys.
 */
using UnityEngine;

[System.Serializable]
public struct CategoryMapping
{
    [SerializeField]
    public string m_dbKey;

    [SerializeField]
    public string m_id;

    [SerializeField]
    public string m_apiParameters;

    [SerializeField]
    public string m_analyticsKeys;
}
