using System;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    /// <summary>
    /// A character picture a carousel page shows over its background.
    /// </summary>
    [Serializable]
    public class CharacterSpriteWithOffset
    {
        public Sprite m_sprite;
    }
}
