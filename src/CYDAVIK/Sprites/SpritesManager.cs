using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Sprites {
    /// <summary>
    /// A registry of named sprite sets, keyed by GameObject name with "(Clone)" stripped. Only one
    /// manager per name is kept.
    /// </summary>
    public class SpritesManager : MonoBehaviour {
        public bool doNotDestroy;

        private Dictionary<String, Sprite> sprites = new Dictionary<String, Sprite>();
        public  List<Sprite> spritesList = new List<Sprite>();

        public void SetSprites(Dictionary<String, Sprite> sprites, List<Sprite> spritesList) {
            this.sprites = sprites;
            this.spritesList = spritesList;
        }

        /// <summary>
        /// This returns null for an unregistered key. The log call does nothing.
        /// </summary>
        public static SpritesManager Find(string key) {
            SpritesManager sm = null;

            if (instances == null || !instances.TryGetValue(key, out sm)) {
                Log(string.Format("key {0} does not exist in SpritesManager.instances", key));
            }

            return sm;
        }

        /// <summary>
        /// This returns null when the key is missing. Sprites are keyed by Sprite.name.
        /// </summary>
        public Sprite GetSprite(String key) {
            Sprite s = null;
            if (!sprites.TryGetValue(key, out s)) {
                LogError(string.Format("SpritesManager {0} does not contain a sprite for key {1}.", gameObject.name, key));
            }
            return s;
        }

        #region MONOBEHAVIOUR METHODS
        private static Dictionary<string, SpritesManager> instances;
        void Awake() {

            // if a static collection hasn't been created yet, do it now
            if (instances == null) {
                instances = new Dictionary<string, SpritesManager>();
            }
            //remove the (Clone) suffix that unity automatically adds to game object names when they are instantiated to keep key values clean
            gameObject.name = gameObject.name.Replace("(Clone)",string.Empty);

            // if the new GameObject already appears to exist, then we'll destroy
            // it in favor of the original SpriteManager.
            if (instances.ContainsKey(gameObject.name)) {
                LogError(string.Format("key {0} already exists in SpritesManager.instances", gameObject.name));
                Destroy(gameObject);
            }
            else {
                instances.Add(gameObject.name, this);

                // if we want the SpriteManager to persist we'll want to use the DontDestroyOnLoad method.
                if (doNotDestroy) {
                    DontDestroyOnLoad(this.gameObject);
                }

                //make sure the keys are not duplicated. if so then log warning
                for (int i = 0; i < spritesList.Count; i++) {
                    Sprite s = spritesList[i];

                    if (sprites.ContainsKey(s.name)) {
                        LogWarning(string.Format("Multiple instances of Sprite {0} found in SpritesManager {1}", s.name, gameObject.name));
                        continue;
                    }

                    sprites.Add(s.name, s);
                }
            }
        }

        /// <summary>
        /// Only the registered manager removes its entry; a destroyed duplicate leaves it.
        /// </summary>
        void OnDestroy() {
            if (instances != null && instances.ContainsKey(gameObject.name) && instances[gameObject.name] == this) {
                instances.Remove(gameObject.name);
            }
        }
        #endregion

        private static void Log(string log) {
        }

        private static void LogWarning(string log) {
        }

        private static void LogError(string log) {
        }
    }
}
