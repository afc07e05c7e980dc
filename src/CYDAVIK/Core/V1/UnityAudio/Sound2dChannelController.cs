/*
 * Groups sounds by making them children of one GameObject per channel type, and applies play,
 * pause, resume and stop to every child's Sound2D. Sound2D.SetChannel does the parenting, so a
 * channel's children are its members. GetSound and FindSound look a sound up by GameObject name,
 * either among a channel's children or, when no channel is given, among the children of the
 * channels container's parent.
 */
using UnityEngine;


namespace CYDAVIK.Core.V1.UnityAudio
{
    public class Sound2dChannelController : MonoBehaviour
    {
        // [24/04/2019]
        public static Sound2dChannelController CreateSound2dChannel(ChannelType channelType, string channelName = null)
        {
            if (string.IsNullOrEmpty(channelName))
                channelName = channelType.ToString();

            GameObject go = new GameObject(channelName);
            Sound2dChannelController channel = go.AddComponent<Sound2dChannelController>();
            channel.channelType = channelType;

            return channel;
        }

        //------------------
        // [24/04/2019]
        public ChannelType channelType { get; set; }
        #region Battle
        // -------------------
        // [24/04/2019]
        public void Play()
        {
            // Restarts every child, whatever the reason it was paused.
            int childCount = transform.childCount;

            //If the channel has no sounds, the loop through the childs does not run
            for (int i = 0; i < childCount; i++)
            {
                Transform soundTransform = transform.GetChild(i);
                Sound2D sound = soundTransform.GetComponent<Sound2D>();
                sound.Play();
            }
        }
        #endregion // Battle

        //------------------
        // [24/04/2019]
        #region Pause Stuff
        // -------------------
        //[24/04/2019]
        public void Pause(bool isScenePause = false)
        {
            int childCount = transform.childCount;

            //If the channel has no sounds, the loop through the childs does not run
            for (int i = 0; i < childCount; i++)
            {
                Transform soundTransform = transform.GetChild(i);
                Sound2D sound = soundTransform.GetComponent<Sound2D>();

                // With isScenePause set, each sound remembers whether it was playing, so that
                // ResumeAfterScenePause restarts only those.
                sound.Pause(isScenePause);
            }
        }
        public void ResumeAfterScenePause()
        {
            int childCount = transform.childCount;

            //If the channel has no sounds, the loop through the childs does not run
            for (int i = 0; i < childCount; i++)
            {
                Transform soundTransform = transform.GetChild(i);
                Sound2D sound = soundTransform.GetComponent<Sound2D>();

                sound.ResumeAfterScenePause();
            }
        }
        #endregion // Pause Stuff

        //------------------
        public void Stop()
        {
            // Each Stop destroys a child, but Unity defers Destroy to the end of the frame, so
            // childCount and the GetChild indices stay valid throughout the loop.
            int childCount = transform.childCount;

            //If the channel has no sounds, the loop through the childs does not run
            for (int i = 0; i < childCount; i++)
            {
                Transform soundTransform = transform.GetChild(i);
                Sound2D sound = soundTransform.GetComponent<Sound2D>();
                sound.Stop();
            }
        }

        //------------------
        // [24/05/2019]
        public static Sound2D GetSound(Transform channelTransform, string uniqueID)
        {
            // Returns the first child whose name equals uniqueID, or null when none does; names
            // come from Sound2D.Play's naming order.
            Sound2D snd = null;
            int childCount = channelTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform t = channelTransform.GetChild(i);
                if (t.name == uniqueID)
                {
                    snd = t.gameObject.GetComponent<Sound2D>();
                    break;
                }
            }

            return snd;
        }

        // [24/05/2019]
        public static Sound2D FindSound(Sound2dChannelController channel, string uniqueID)
        {
            Sound2D snd = null;
            if (channel != null)
            {
                snd = GetSound(channel.transform, uniqueID);
            }
            else
            {
                // The container's parent is the same audio controller object that
                // Sound2D.SetChannel uses for NO_CHANNEL sounds.
                var gameAudioController = Sound2dChannelsList.Find();
                snd = GetSound(gameAudioController.transform.parent, uniqueID);
            }
            return snd;
        }
    }
}
