// Stand-in for the GAF animation plug-in (not the plug-in): a movie clip holds named sequences, each of a
// length in seconds; the one set plays once in the engine stand-in's simulated time, then stops and raises
// on_stop_play. Nothing is drawn.
using System;
using System.Collections.Generic;
using GAFInternal.Core;
using UnityEngine;

namespace GAFInternal.Core
{
    public interface IGAFMovieClip
    {
        uint getCurrentSequenceIndex();
        uint sequenceNameToIndex(string name);
        void setSequence(string name, bool playImmediately);
    }
}

namespace GAF.Core
{
    public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
    {
        /// <summary>The clip's sequences, by name, and how long each plays (one second when not given).</summary>
        public List<string> m_sequenceNames = new List<string>();
        public List<float> m_sequenceLengths = new List<float>();

        uint m_sequence;
        float m_played;
        bool m_playing;

        public event Action<IGAFMovieClip> on_stop_play;

        public bool isLoaded { get { return true; } }
        public bool isPlaying() { return m_playing; }
        public uint getCurrentSequenceIndex() { return m_sequence; }

        public uint sequenceNameToIndex(string name)
        {
            int index = m_sequenceNames.IndexOf(name);
            return index < 0 ? uint.MaxValue : (uint)index;
        }

        public void setSequence(string name, bool playImmediately)
        {
            uint index = sequenceNameToIndex(name);
            if (index == uint.MaxValue) { Debug.LogWarning("[GAF] no sequence " + name + " in " + gameObject.name); return; }
            m_sequence = index;
            m_played = 0;
            m_playing = playImmediately;
        }

        public void gotoAndPlay(uint frame) { m_played = 0; m_playing = true; }
        public void stop() { m_playing = false; }

        void Update()
        {
            if (!m_playing) return;
            m_played += Time.deltaTime;
            float length = m_sequence < m_sequenceLengths.Count ? m_sequenceLengths[(int)m_sequence] : 1f;
            if (m_played < length) return;
            m_playing = false;
            if (on_stop_play != null) on_stop_play(this);
        }
    }
}

// Namespaces the scripts import; a namespace of another assembly exists only with a type in it.
namespace GAF { internal sealed class NamespaceAnchor { } }
namespace GAF.Animation.Playback { internal sealed class NamespaceAnchor { } }
namespace GAF.Timeline { internal sealed class NamespaceAnchor { } }
