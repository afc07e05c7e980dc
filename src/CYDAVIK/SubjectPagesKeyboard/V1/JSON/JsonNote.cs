/*
 * One timed note: a key id with begin and end times compared against the playback position.
 */
using System;

namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON {
  [Serializable]
  public class JsonNote {
    public string Id { get; set; }
    public float Begin { get; set; }
    public float End { get; set; }
  }
}
