/*
 * A singleton created on first access that sets up audio services on a given GameObject. Init runs
 * its checks in order: it adds a SceneController when the Facade has no current controller and a
 * View when none exists. It then installs a new model only if it added that controller itself, and
 * finally adds the player controller and the channels list when they are missing. CheckModel reads
 * the flag that CheckController sets, so CheckController must run first.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.UnityAudio
{
    public class UnityAudioMain
    {
        private static UnityAudioMain m_instance = null;

        //-----------------------
        private bool existsMonoMVC = false;

        //-----------------------
        public static UnityAudioMain instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new UnityAudioMain();
                return m_instance;
            }
        }
        //-----------------------
        private UnityAudioMain()
        {
        }
        //-----------------------
        public void Init(GameObject gameObject)
        {
            CheckController(gameObject);
            CheckView(gameObject);
            CheckModel();

            CheckAudioController(gameObject);
            CheckChannels(gameObject);
        }

        //--------------------------
        private void CheckController(GameObject gameObject)
        {
            if(Facade.instance.currentController == null)
            {
                // Records that no controller was present, so that CheckModel installs a model for
                // the one added here.
                existsMonoMVC = false;
                gameObject.AddComponent<SceneController>();
            }
            else
            {
                existsMonoMVC = true;
            }
        }
        //--------------------------
        private void CheckModel()
        {
            if (!existsMonoMVC)
                Facade.instance.SetNewModel(UnityAudioPlayerModel.Test_Create());
        }

        //------------------
        private void CheckView(GameObject gameObject)
        {
            if (Frameworks.MonoMVC.View.instance == null)
            {
                GameObject viewContainer = gameObject;
                // A null argument gets a new AudioView object to hold the View.
                viewContainer = (viewContainer == null) ? new GameObject("AudioView") : gameObject;
                Frameworks.MonoMVC.View newView = viewContainer.AddComponent<Frameworks.MonoMVC.View>();
            }
        }
        //--------------------------
        private void CheckAudioController(GameObject gameObject)
        {
            if (UnityAudioPlayerController.instance == null)
            {
                UnityAudioPlayerController.Create(gameObject);
            }
        }

        //--------------------
        private void CheckChannels(GameObject gameObject)
        {
            // Create also reuses any container it finds by name.
            if(Sound2dChannelsList.instance == null)
            {
                Sound2dChannelsList.Create(gameObject);
            }
        }
    }
}
