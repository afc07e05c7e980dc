/*
 * Creates a keyboard with a null argument when the scene starts.
 */
using UnityEngine;

public class MainExample : MonoBehaviour {
  void Start () {
    Keyboard.Create (null);
  }
}
