/*
 * An empty Model subclass that UnityAudioMain installs when it had to add its own SceneController.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.UnityAudio
{
    public class UnityAudioPlayerModel : Model
    {
        public static UnityAudioPlayerModel Test_Create()
        {
            UnityAudioPlayerModel newModel = new UnityAudioPlayerModel();
            
            return newModel;
        }
    }
}
