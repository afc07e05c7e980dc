/*
 * Shape of a get-assets response: a success string and an asset_info table from group name to
 * asset key and path.
 */
using System.Collections.Generic;

namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON {

  [System.Serializable]
  public class JsonGetAsset {
    public string success;
    public JsonPayload payload;
  }

  [System.Serializable]
  public class JsonPayload {
    public Dictionary<string,Dictionary<string,string>> asset_info;
  }
}
