/*
 * Holds string key/value pairs as a Unity-serializable list, which ClassroomLayout fills from its
 * LOCATION_CLASSROOM_UNITY entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Audio
{
    [Serializable]
    public class AudioStorefile
    {
        [Serializable]
        public class AudioEntry
        {
            public string key;
            public string value;
        }

        public List<AudioEntry> m_audioEntries = new List<AudioEntry>();
    }
}
