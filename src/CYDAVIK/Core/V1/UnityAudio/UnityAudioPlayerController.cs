/*
 * Scene-wide audio entry point. Create attaches it to a given object or a new one, Awake publishes
 * it as the static instance, and Start adds an AudioListener object when the scene has none.
 * Application pause and resume are forwarded to Sound2dChannelsList, and a LoadSceneSC signal
 * stops every sound. Play, pause and stop requests are wrapped in command objects and run through
 * the Facade instead of touching Sound2D directly.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.UnityAudio
{
    public class UnityAudioPlayerController : MonoBehaviour, ISynapseListener<LoadSceneSC>
    {
        //--------------------
        private const string CONTAINER_NAME = "Boombox";
        //-------------------
        private static UnityAudioPlayerController m_instance;
        //--------------------
        public static UnityAudioPlayerController instance { get { return m_instance; } }

        //--------------------
        public static UnityAudioPlayerController Create(GameObject parentObject = null)
        {
            UnityAudioPlayerController player = null;
            GameObject gameObject = parentObject;
            if (gameObject == null)
            {
                gameObject = new GameObject(CONTAINER_NAME);
            }

            player = gameObject.AddComponent<UnityAudioPlayerController>();

            return player;
        }

        //--------------------
        private void Awake()
        {
            // The most recently awakened controller becomes the shared instance.
            m_instance = this;
        }

        //--------------------
        private void Start()
        {
            CheckAudioListener();
        }
        //--------------------
        private void CheckAudioListener()
        {
            // If no AudioListener was found, attempt to create one
            AudioListener[] listeners = FindObjectsOfType<AudioListener>();
            // FindObjectsOfType returns only active listeners, so a disabled listener does not
            // prevent a new one from being added.
            if (listeners.Length == 0)
            {
                GameObject go = new GameObject("AudioListenerHolder");
                go.AddComponent<AudioListener>();
            }
        }

        //--------------------
        // [24/04/2019]
        private void OnApplicationPause(bool pauseStatus)
        {
            // true means the application is being paused, false that it is resuming.
            if (pauseStatus)
            {
                Sound2dChannelsList.PauseSoundsOnScenePause();
            }
            else
            {
                Sound2dChannelsList.ResumeSoundsAfterScenePause();
            }
        }


        //--------------------
        //[24/04/2019]
        public void PlayAudio(string soundID, ChannelType channelType, string path, bool isStreamed = true)
        {
            Facade.instance.Run(new PlayUnityAudioIC(soundID, channelType, path, isStreamed));
        }

        //[24/05/2019]
        public void PauseAudio(string soundID, ChannelType chanType)
        {
            Facade.instance.Run(new PauseUnityAudioIC(soundID, chanType));
        }

        //[24/04/2019]
        public void StopAudio(string soundID, ChannelType chanType)
        {
            Facade.instance.Run(new StopUnityAudioIC(soundID, chanType));
        }

        #region Synapse
        /// [24/04/2019]
        public void HandleSC(LoadSceneSC parameters)
		{
            // Stops, and so destroys, every channel sound and every non-channel sound when the
            // signal arrives.
            Sound2dChannelsList.StopAllSounds();
        }

        #endregion // Synapse stuff

    } // ::: class UnityAudioPlayerController :::
} // ::: Namespace :::
