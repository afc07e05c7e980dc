/*
 * Against a KeyboardModel, passes its song info unchanged into a single PlayTuneOC; any other
 * model gets an empty list. It is never recorded in command history.
 */
using System.Collections.Generic;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class PlayTuneIC : InputCommand {
  JsonSongInfo m_musicEntry;
  public PlayTuneIC (JsonSongInfo musicEntry) {
    m_musicEntry = musicEntry;
  }

  public override bool IsCommandForHistory() {
    return false;
  }

  protected override List<OutputCommand> Execute(CYDAVIK.Core.V1.Frameworks.MonoMVC.Model model) {
    if (model is KeyboardModel) {
      return new List<OutputCommand> () { new PlayTuneOC (m_musicEntry) };
    } else {
      return new List<OutputCommand> ();
    }
  }
}
