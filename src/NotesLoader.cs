/*
 * Requests the note audio asset list at Start, then registers each note file with the audio core
 * and publishes a map from note name to sound id on the keyboard model. The callback writes to the
 * model, so KeyboardModel must be assigned before the response arrives. An attached SongsLoader is
 * initialized whether or not loading succeeded. LoadFromResources reads the same response shape
 * from a text asset and loads the clips locally into SoundNotesEditor.
 */
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;

using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.WebServices;
using CYDAVIK.Core.V1.Gate;

using CYDAVIK.SubjectPagesKeyboard.V1.JSON;

public class NotesLoader : MonoBehaviour {
  private const int AUDIOS_PER_NOTE = 4;

  private Dictionary<string, NoteAudio> m_notes;
  private Dictionary<string,AudioClip> m_notesEditor;
  private KeyboardModel m_keyboardModel;

  private void Start() {
    m_notes = new Dictionary<string, NoteAudio>();
    m_notesEditor = new Dictionary<string,AudioClip>();

    // Set before ApiRequest; Notes_Audio_en is the same key both loaders read from the returned
    // asset table.
    Gate.Find().pendingJsonParams = "[[\"Notes_Audio_en\"]]";
    Client.instance.ApiRequest ("unity_get_assets", OnDownloadNotes, 1);
  }

  public Dictionary<string, NoteAudio> Notes {
    get {
      return m_notes;
    }
  }
  public KeyboardModel KeyboardModel {
    get {
      return m_keyboardModel;
    }
    set {
      m_keyboardModel = value;
    }
  }

  private void OnDownloadNotes (string jsonPayload) {
    Debug.Log ("OnDownloadNotes: " + jsonPayload);
    AssetPathPayload payload = null;

    // The text is URL-unescaped before deserializing; a null result or a false success flag leaves
    // payload null.
    GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload> assetPayload = JsonConvert.DeserializeObject<GatePackage<ApiResponse<AssetPathPayload>, AssetPathPayload>>(WWW.UnEscapeURL(jsonPayload));

    if (assetPayload != null && assetPayload.m_response.m_success) {
      payload = assetPayload.m_response.m_payload;
    } else {
      Debug.LogError ("Error downloading notes");
    }

    // Unity compares a destroyed component equal to null, so a response that arrives after this
    // object is gone stops here.
    if (this == null) {
      return;
    }

    if (payload != null) {
      LoadWithAudioCore (payload);
    } else {
      Debug.LogError ("Error downloading song jsons");
    }

    InitializeSongsLoader ();
  }

  private void LoadFromResources(string path) {
    string json = Resources.Load<TextAsset> (path).text;
    JsonGetAsset getAssetsJson = JsonConvert.DeserializeObject<JsonGetAsset> (json);
    Dictionary<string, string> NoteAssets =  getAssetsJson.payload.asset_info ["Notes_Audio_en"];
    foreach (KeyValuePair<string, string> kvp in NoteAssets) {
      AudioClip ac = Resources.Load<AudioClip> (kvp.Value);
      m_notesEditor.Add (kvp.Key, ac);
    }
    m_keyboardModel.SoundNotesEditor = m_notesEditor;
    InitializeSongsLoader ();
  }

  private void InitializeSongsLoader() {
    SongsLoader songsLoader = GetComponent<SongsLoader> ();
    if (songsLoader != null) {
      songsLoader.Initialize ();
    }
  }

  private void LoadWithAudioCore(AssetPathPayload payload) {
    Dictionary<string, string> NoteAssets =  payload.assetInfo["Notes_Audio_en"];
    foreach (KeyValuePair<string, string> kvp in NoteAssets) {
      // Stored paths are relative, and the CDN content root from Gate is prefixed to each one.
      string uri = Gate.Find ().GetResource ("api_domains", "cdn_content_root_url") + kvp.Value;
      Sound sound = new Sound (
                      OnPlaySound,
                      uri,
                      "CONTENT",
                      false, false);

      // The controller is created on first need so that AddAudio always has a target.
      if (AudioPlayerController.Find () == null) {
        AudioPlayerController.Create ();
      }
      AudioPlayerController.Find ().AddAudio (sound);
      m_notes.Add (kvp.Key, new NoteAudio(sound.uniqueId));
    }
    m_keyboardModel.SoundNotes = m_notes;
  }
  private void OnPlaySound(string id) {
    Debug.Log ("Playing sound: "+id);
  }
}
