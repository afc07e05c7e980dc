/*
 * Holds one note's audio-core sound id and returns it on each request.
 */
using UnityEngine;

public class NoteAudio{
  private string m_soundId;

  public NoteAudio(string soundId) {
    m_soundId = soundId;
  }

  public string GetAvailableSoundId() {
    return m_soundId;
  }
}
