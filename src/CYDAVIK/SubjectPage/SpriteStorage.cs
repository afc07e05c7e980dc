using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.SubjectPage
{
    /// <summary>
    /// The subject page's sprites, found by name. The last one to wake is the instance.
    /// </summary>
    public class SpriteStorage : MonoBehaviour
    {
        [SerializeField]
        private List<Sprite> m_sprites = new List<Sprite>();

        public static SpriteStorage Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The sprite with this name, or null.
        /// </summary>
        public Sprite this[string spriteName]
        {
            get { return m_sprites.Find(s => s != null && s.name == spriteName); }
        }
    }
}
