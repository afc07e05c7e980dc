/*
 * A song's name, audio path and note timings, passed whole to PlayTuneIC.
 */
namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON {
  [System.Serializable]
  public class JsonSongInfo {
    public string name;
    public string musicPath;
    public JsonNote[] notes;
  }
}
