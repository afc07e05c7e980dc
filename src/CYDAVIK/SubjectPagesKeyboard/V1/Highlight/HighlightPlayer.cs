/*
 * Lights keyboard keys in step with a playback time. Pending notes wait in one queue and move into
 * a queue of lit notes once their Begin passes. They leave that queue and are unlit once their End
 * passes. Initialize must run before UpdateHighlights does anything.
 */
using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

namespace CYDAVIK.SubjectPagesKeyboard.V1.Highlight {
  public class HighlightPlayer : MonoBehaviour {

    private Queue<JsonNote> m_notes;
    public KeyboardManager m_keyboardManager;

    private Queue<JsonNote> m_currentHighlightedNotes;

    public void Initialize(JsonNote[] notes) {
      m_notes = new Queue<JsonNote> (notes);
      m_currentHighlightedNotes = new Queue<JsonNote> ();

      m_keyboardManager.ClearAllNotes ();
    }

    public void Clear() {
      m_keyboardManager.ClearAllNotes ();
    }
    public void UpdateHighlights(float time) {
      // Exit if no highlight data was passed
      if (m_notes == null) {
        return;
      }

      // Stop highlighting notes that finished
      int highlightedCount = m_currentHighlightedNotes.Count;
      // Rotates through exactly the count present at entry, so each lit note is checked once and
      // the notes that stay lit keep their order.
      for (int i = 0; i < highlightedCount; i++) {
        JsonNote note = m_currentHighlightedNotes.Dequeue ();
        if (note.End < time) {
          m_keyboardManager.ClearHighlight (note.Id);
        } else {
          m_currentHighlightedNotes.Enqueue (note);
        }
      }

      // Start highlighting notes that have began playing on the sound
      while (m_notes.Count > 0 && m_notes.Peek ().Begin < time) {
        m_keyboardManager.HighlightKey (m_notes.Peek ().Id);
        m_currentHighlightedNotes.Enqueue (m_notes.Dequeue ());
      }
    }
  }
}
