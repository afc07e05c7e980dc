/*
 * Creates the keyboard model on Start, shares it with NotesLoader, and registers it and the
 * attached View with the facade.
 */
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class KeyboardSceneController : SceneController {
  public NotesLoader m_NotesLoader;

  private void Awake () {
    Init ();
  }

  private void Start() {
    m_NotesLoader.KeyboardModel = new KeyboardModel();
    Facade.instance.SetNewModel (m_NotesLoader.KeyboardModel);
    Facade.instance.SetNewView (GetComponent<View> ());
  }
}
