/*
 * Supplies text to translate and receives its localized form back.
 */
using UnityEngine;

public interface ILocalizedTextInspector
{
    string GetTextForLocalization();
    void SetLocalizedText(string localizedText);
}
