/*
 * Renames its own GameObject to a fixed name at Start and passes it to UnityAudioMain.Init, which
 * sets up the audio services on it.
 */
using CYDAVIK.Core.V1.Frameworks;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.UnityAudio
{
    public class UnityAudioCreator : MonoBehaviour
    {
        //-------------------
        private const string AUDIO_CONTROLLER_NAME = "AudioController2D";
        // Start is called before the first frame update
        void Start()
        {
            this.gameObject.name = AUDIO_CONTROLLER_NAME;

            UnityAudioMain.instance.Init(gameObject);
        }
    }
}
