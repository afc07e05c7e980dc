/*
 * Serializable list of tunes, each naming the resource paths of its note data and its audio.
 */
using System;

namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON {
  [Serializable]
  public class JsonMusic {
    public JsonMusicEntry[] Musics;
  }
  [Serializable]
  public class JsonMusicEntry {
    public string Name { get; set; }
    public string NotesPath { get; set; }
    public string MusicPath { get; set; }
  }
}
