/*
 * Indexes the UIKeyButton children by note name at Awake, then turns highlights and name labels on
 * or off for one key or for all keys. Lookups by an unknown name are ignored and do not throw.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class KeyboardManager : MonoBehaviour {
  public class KeyButtonInfo {
    public UIKeyButton KeyButton;
    public Button Button;
  }

  bool m_showingNames;

  Dictionary<string, KeyButtonInfo> m_keyButtonsInfo;
  List<KeyButtonInfo> m_currentHighlightedKeys;

  public Dictionary<string, KeyButtonInfo> KeyButtonsInfo {
    get {
      return m_keyButtonsInfo;
    }
  }

  void Awake () {
    // Dictionary.Add throws if two children share an m_note, so key names must be unique under
    // this object. Keys added after Awake are not indexed.
    UIKeyButton[] keys = GetComponentsInChildren<UIKeyButton> ();
    m_keyButtonsInfo = new Dictionary<string, KeyButtonInfo> ();
    foreach (UIKeyButton key in keys) {
      m_keyButtonsInfo.Add (key.m_note, new KeyButtonInfo () {
        KeyButton = key,
        Button = key.GetComponent<Button> ()
      });
    }
    m_currentHighlightedKeys = new List<KeyButtonInfo> ();
  }

  void Start () {
    m_showingNames = false;
  }

  /// <summary>
  /// Highlights the key.
  /// </summary>
  /// <param name="key">Key.</param>
  public void HighlightKey (string key) {
    if (m_keyButtonsInfo.ContainsKey(key)) {
      KeyButtonInfo keyInfo = m_keyButtonsInfo [key];
      keyInfo.KeyButton.HighlightKey ();
      m_currentHighlightedKeys.Add (keyInfo);
    }
  }

  /// <summary>
  /// Clears the highlight.
  /// </summary>
  /// <param name="key">Key.</param>
  public void ClearHighlight (string key) {
    if (m_keyButtonsInfo.ContainsKey(key)) {
      KeyButtonInfo keyInfo = m_keyButtonsInfo [key];
      keyInfo.KeyButton.ClearKeyHighlight ();
    }
  }

  /// <summary>
  /// Shows or hides the names of all keys.
  /// </summary>
  public void ShowHideAllNames (bool showingNames) {
    m_showingNames = showingNames;

    // Applies the flag to every indexed key, overwriting any key whose label state differed.
    foreach (KeyValuePair<string, KeyButtonInfo> key in m_keyButtonsInfo) {
      if (m_showingNames) {
        key.Value.KeyButton.ShowName ();
      } else {
        key.Value.KeyButton.HideName ();
      }
    }
  }

  /// <summary>
  /// Clears all notes.
  /// </summary>
  public void ClearAllNotes () {
    // Clears the highlight on every key, whether or not it was lit; m_currentHighlightedKeys is
    // left unchanged.
    foreach (KeyValuePair<string, KeyButtonInfo> key in m_keyButtonsInfo) {
      key.Value.KeyButton.ClearKeyHighlight ();
    }
  }
}
