using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.ObjectPooling
{
    /// <summary>
    /// Pools of copies of a prefab component: spawning reuses a recycled copy before making a new
    /// one, and the live copies are kept in the order they were spawned.
    /// </summary>
    public static class ObjectPool
    {
        private static readonly Dictionary<Component, List<Component>> m_recycled = new Dictionary<Component, List<Component>>();
        private static readonly Dictionary<Component, List<Component>> m_spawned = new Dictionary<Component, List<Component>>();

        /// <summary>
        /// Makes the pool with this many inactive copies ready.
        /// </summary>
        public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
        {
            m_recycled[prefab] = new List<Component>();
            m_spawned[prefab] = new List<Component>();
            // The copies are made inactive, so their Awake waits for Spawn.
            bool active = prefab.gameObject.activeSelf;
            prefab.gameObject.SetActive(false);
            for (int i = 0; i < initialPoolSize; i++)
            {
                m_recycled[prefab].Add(Object.Instantiate(prefab));
            }
            prefab.gameObject.SetActive(active);
        }

        public static T Spawn<T>(this T prefab) where T : Component
        {
            if (!m_spawned.ContainsKey(prefab))
            {
                CreatePool(prefab, 0);
            }
            List<Component> recycled = m_recycled[prefab];
            recycled.RemoveAll(c => c == null);
            T copy;
            if (recycled.Count > 0)
            {
                copy = (T)recycled[0];
                recycled.RemoveAt(0);
            }
            else
            {
                copy = Object.Instantiate(prefab);
            }
            copy.gameObject.SetActive(true);
            m_spawned[prefab].Add(copy);
            return copy;
        }

        /// <summary>
        /// The live copies, in the order they were spawned.
        /// </summary>
        public static List<T> GetSpawned<T>(this T prefab) where T : Component
        {
            var spawned = new List<T>();
            List<Component> copies;
            if (m_spawned.TryGetValue(prefab, out copies))
            {
                copies.RemoveAll(c => c == null);
                foreach (Component copy in copies)
                {
                    spawned.Add((T)copy);
                }
            }
            return spawned;
        }

        /// <summary>
        /// Takes every live copy out of use.
        /// </summary>
        public static void RecycleAll<T>(this T prefab) where T : Component
        {
            foreach (T copy in GetSpawned(prefab))
            {
                copy.gameObject.SetActive(false);
                m_recycled[prefab].Add(copy);
            }
            m_spawned[prefab].Clear();
        }
    }
}
