/*
 * Maps a pressed note name to its audio-core sound id and emits one PlayNoteOC with no clip; any
 * other model type yields an empty list.
 */
using System.Collections.Generic;

using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class PlayNoteIC : InputCommand {
  string note;
  public PlayNoteIC(string note) {
    this.note = note;
  }

  public override bool IsCommandForHistory() {
    return false;
  }

  protected override List<OutputCommand> Execute(CYDAVIK.Core.V1.Frameworks.MonoMVC.Model model) {
    if (model is KeyboardModel) {
      List<OutputCommand> retVal = new List<OutputCommand> ();

      string soundId = string.Empty;
      AudioClip clip = null;
      // The key is "Note_" plus the lowercased name, so "C4" becomes "Note_c4"; a name missing
      // from SoundNotes throws.
      soundId = (model as KeyboardModel).SoundNotes ["Note_" + note.ToLower()].GetAvailableSoundId ();
      retVal.Add (new PlayNoteOC (soundId, clip));

      return retVal;
    } else {
      return new List<OutputCommand> ();
    }
  }
}
