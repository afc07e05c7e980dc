using System;
using System.Collections;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// Holds the scenes that stay loaded (the homepage, the classroom) as its children and shows
    /// the one navigated to.
    /// </summary>
    public class PersistentContainer : MonoBehaviour, ISynapseListener<NavigatePersistentSceneSC>,
        ISynapseListener<HidePersistentObjectsSC>, ISynapseListener<LoadSceneSC>
    {
        public static PersistentContainer instance { get; private set; }

        public NavigatePersistentSceneSC lastNavigatePersistentSceneSC { get; private set; }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public bool IsPersistantScene(string sceneName)
        {
            return GetComponentsInChildren<PersistentContainerChild>(true).Any(child => child.sceneName == sceneName);
        }

        /// <summary>
        /// Calls back with its name once each of its scenes has built itself and reported through
        /// its PersistentContainerChild, and the pages have hidden their scenes (at the fixed update
        /// after they report).
        /// </summary>
        public void InitPersistentObject(Action<string> onFinished)
        {
            StartCoroutine(WaitForScenes(onFinished));
        }

        IEnumerator WaitForScenes(Action<string> onFinished)
        {
            while (!GetComponentsInChildren<PersistentContainerChild>(true).All(child => child.isReady))
            {
                yield return null;
            }
            yield return new WaitForFixedUpdate();
            yield return null;
            if (onFinished != null)
            {
                onFinished(gameObject.name);
            }
        }

        public void HandleSC(NavigatePersistentSceneSC command)
        {
            lastNavigatePersistentSceneSC = command;
            foreach (PersistentContainerChild child in GetComponentsInChildren<PersistentContainerChild>(true))
            {
                child.gameObject.SetActive(child.sceneName == command.scene);
            }
        }

        public void HandleSC(HidePersistentObjectsSC command)
        {
            foreach (PersistentContainerChild child in GetComponentsInChildren<PersistentContainerChild>(true))
            {
                child.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The scene loader leaves a persistent scene to this container.
        /// </summary>
        public void HandleSC(LoadSceneSC command)
        {
            if (command != null && IsPersistantScene(command.m_scene))
            {
                HandleSC(new NavigatePersistentSceneSC(command.m_scene, command.m_parameters));
            }
        }
    }
}
