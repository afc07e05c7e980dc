/*
 * Carries an on/off flag into a single ShowLabelsOC when run against a KeyboardModel. Other models
 * get no output, and it is never recorded in history.
 */
using System.Collections.Generic;

using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class ShowLabelsIC : InputCommand {
  bool m_on;
  public ShowLabelsIC(bool on) {
    m_on = on;
  }

  public override bool IsCommandForHistory() {
    return false;
  }

  protected override List<OutputCommand> Execute(CYDAVIK.Core.V1.Frameworks.MonoMVC.Model model) {
    if (model is KeyboardModel) {
      return new List<OutputCommand> () { new ShowLabelsOC (m_on) };
    } else {
      return new List<OutputCommand> ();
    }
  }
}
