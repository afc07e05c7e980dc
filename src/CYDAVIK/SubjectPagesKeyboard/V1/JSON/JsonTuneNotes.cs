/*
 * Wrapper holding a tune's note timings as one array.
 */
using System;

namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON {
  [Serializable]
  public class JsonTuneNotes {
    public JsonNote[] Notes { get; set; }
  }
}
