/*
 * Logs the assigned audio store file as JSON when Start runs, also in edit mode.
 */
using CYDAVIK.Core.V1.Audio;
using Newtonsoft.Json;
using UnityEngine;

[ExecuteInEditMode]
public class AudioStoreCreator : MonoBehaviour {

    public AudioStorefile m_audioStorefile;

    private void Start () {
        string foo = JsonConvert.SerializeObject(m_audioStorefile);
        Debug.Log(foo);
    }
}
