/*
 * Keeps one container object under the audio controller, holding a map from channel type to
 * channel object. Stop, pause and resume are fanned out to every channel and to the sounds
 * parented directly on the audio controller. Channel lookups go through Find, which locates the
 * container by its fixed GameObject name, while the non-channel helpers use the static instance
 * set in Awake. Create has to run first; channels are then made on demand by Sound2D.SetChannel
 * through GetChannel and CreateChannel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.UnityAudio
{
    /// [23/04/2019]
    /// The class keeps a list of channels
    /// Each channel is actually a single gameobject - e.g Monsters
    /// This gameobject will be parent of the entire sound (childs) assigned to this channel.
    /// For exemple: when a Monster FX is played, its sound will be created and passed to this channel so its volume recipe 
    /// (e.g channel volume times sound volume) is taken into account
    /// Pausing and Stopping are the particular functions for channels
    /// When a sound or the channel stops, the sound gameobject is destroyed and also removed from the channel
    public class Sound2dChannelsList : MonoBehaviour
    {
        //------------------
        // [24/04/2019]
        private const string CONTAINER_NAME = "Sound2dChannels";

        //------------------
        public static Sound2dChannelsList instance { get; private set; }

        //------------------
        Dictionary<ChannelType, Sound2dChannelController> m_channelsDict;
        #region Parent GameObject
        /// <summary>
        /// The object passed to Create; the container and all non-channel sounds sit as its
        /// children.
        /// </summary>
        GameObject m_audioController = null;
        public GameObject audioController => m_audioController;

        // [24/04/2019]
        public static Sound2dChannelsList Create(GameObject parent)
        {
            // An existing container found by name is returned as is, and the parent argument is
            // then ignored.
            Sound2dChannelsList channels = Find();
            GameObject m_audioControllerGO = null;

            if (channels == null)
            {
                // [24/04/2019]
                m_audioControllerGO = new GameObject(CONTAINER_NAME);
                m_audioControllerGO.transform.SetParent(parent.transform);
                // AddComponent runs Awake on an active object, so instance is set before Create
                // returns.
                channels = m_audioControllerGO.AddComponent<Sound2dChannelsList>();
                channels.m_audioController = parent; // e.g The GO wich contains audio services
            }

            return channels;
        }

        // [24/04/2019]
        public static Sound2dChannelsList Find()
        {
            // GameObject.Find matches active objects by name, so a missing or inactive container
            // yields null.
            GameObject parentAudioController = GameObject.Find(CONTAINER_NAME);
            Sound2dChannelsList channels = null;
            if (parentAudioController != null)
            {
                // [24/04/2019]
                channels = parentAudioController.GetComponent<Sound2dChannelsList>();
            }
            return channels;
        }
        #endregion // Parent GameObject

        // [24/04/2019]
        #region Channels
        // -------------------
        #region Create and Get
        // -------------------
        //[24/04/2019]
        public static Sound2dChannelController GetChannel(ChannelType channelType)
        {
            // Returns null when there is no container, the map has not been made yet, or the type
            // has never been registered.
            Sound2dChannelController channel = null;
            var gameAudioController = Find();
            if (gameAudioController != null)
            {
                var channelsDict = gameAudioController.m_channelsDict;
                if (channelsDict != null && channelsDict.ContainsKey(channelType))
                {
                    channel = channelsDict[channelType];
                }
            }

            return channel;

        }

        //[24/04/2019]
        public static Sound2dChannelController CreateChannel(ChannelType channelType)
        {
            // The map is created with the first channel. Add throws on a type that is already
            // present, so callers check GetChannel first, as SetChannel does.
            Sound2dChannelController channel = null;

            var gameAudioController = Find();
            if (gameAudioController != null)
            {
                channel = Sound2dChannelController.CreateSound2dChannel(channelType);
                if (channel != null)
                {
                    if (gameAudioController.m_channelsDict == null)
                        gameAudioController.m_channelsDict = new Dictionary<ChannelType, Sound2dChannelController>();
                    
                    gameAudioController.m_channelsDict.Add(channelType, channel);
                    // Channels become children of the container, which is itself a child of the
                    // audio controller.
                    channel.transform.SetParent(gameAudioController.transform);
                }
            }
            return channel;
        }
        #endregion // Create and Get

        #region Stop
        // -------------------
        // [24/04/2019]
        public static void StopAllSounds()
        {
            // Every enum value is visited: channels that were never created are skipped, and
            // NO_CHANNEL stands for the sounds placed directly on the audio controller.
            foreach (ChannelType channelType in Enum.GetValues(typeof(ChannelType)))
            {
                if (channelType != ChannelType.NO_CHANNEL)
                {
                    Sound2dChannelController channel = Sound2dChannelsList.GetChannel(channelType);
                    if (channel != null)
                    {
                        channel.Stop();
                    }
                }
                else
                {
                   StopNonChannelSounds();

                }

            } 
        }  //StopAllSounds()
        // -------------------
        // [24/04/2019]
        public static void StopNonChannelSounds()
        {
            // The audio controller's children include the container itself, which has no Sound2D
            // and is skipped by the null check below.
            Transform parentTransform = instance.transform.parent;
            int childCount = parentTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform t = parentTransform.GetChild(i);
                Sound2D snd = t.GetComponent<Sound2D>();
                if (snd != null)
                {
                    snd.Stop();
                }
            }
        }
        #endregion // Stop

        // [24/04/2019]
        #region Pause Stuff
        // -------------------
        // [24/04/2019]
        public static void PauseSoundsOnScenePause()
        {
            // Passing true makes each sound record whether it was playing, which the resume pass
            // depends on.
            bool isScenePause = true;
            foreach (ChannelType channelType in Enum.GetValues(typeof(ChannelType)))
            {
                 if (channelType != ChannelType.NO_CHANNEL)
                {
                    Sound2dChannelController channel = Sound2dChannelsList.GetChannel(channelType);
                    if (channel != null)
                    {
                        channel.Pause(isScenePause);
                    }
                }
                else
                {
                    PauseNonChannelSounds(isScenePause);
                }

            }
        } // PauseSoundsOnScenePause()
        // -------------------
        //[24/04/2019]
        public static void PauseNonChannelSounds(bool isScenePause = false)
        {
            // Walks the audio controller's children just as the stop pass does; the container is
            // skipped because it has no Sound2D.
            Transform parentTransform = instance.transform.parent;
            int childCount = parentTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform t = parentTransform.GetChild(i);
                Sound2D snd = t.GetComponent<Sound2D>();
                if (snd != null)
                {
                    snd.Pause(isScenePause);
                }
            }
        }
        
        // -------------------
        // [24/04/2019]
        public static void ResumeSoundsAfterScenePause()
        {
            // Only sounds that were playing when the scene paused restart; the others stay paused.
            foreach (ChannelType channelType in Enum.GetValues(typeof(ChannelType)))
            {
                if (channelType != ChannelType.NO_CHANNEL)
                {
                    Sound2dChannelController channel = Sound2dChannelsList.GetChannel(channelType);
                    if (channel != null)
                    {
                        channel.ResumeAfterScenePause();
                    }
                }
                else
                {
                    Sound2dChannelsList.ResumeNonChannelSounds();
                }

            }
        } // ResumeSoundsAfterScenePause()
        // -------------------
        // [24/04/2019]
        public static void ResumeNonChannelSounds()
        {
            Transform parentTransform = instance.transform.parent;
            int childCount = parentTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform t = parentTransform.GetChild(i);
                Sound2D snd = t.GetComponent<Sound2D>();
                if (snd != null)
                {
                    snd.ResumeAfterScenePause();
                }
            }
        }

        private void Awake()
        {
            // The most recently awakened list becomes the shared instance used by the non-channel
            // helpers.
            instance = this;
        }
        #endregion // Pause Stuff
        #endregion // Channels
    } // ::: class Sound2dChannelsList():::
} // ::: Namespace :::
