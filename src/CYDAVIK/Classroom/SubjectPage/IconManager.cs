/*
 * Fetches icon textures by relative path from a content server with a cap on concurrent downloads,
 * and loads bundled icons from Resources. LoadIcons answers IDs already in iconsPool at once and
 * drops duplicates. It starts a download coroutine for each remaining ID while slots are free and
 * queues the rest in m_awaitingForFreeCoroutines. A finished download hands its slot to the oldest
 * queued request instead of releasing it, so the counter falls only once the queue is empty.
 * Callbacks receive only the texture, so callers get icons in completion order with no ID
 * attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.V1.WebServices;

namespace CYDAVIK.Classroom.SubjectPage{
	public class IconManager : MonoBehaviour
    {
       
        /// <summary>
        /// indicates how many coroutines this instance can process in one time
        /// After the value is set, it can't be changed
        /// </summary>

        [SerializeField]
		private int m_numberOfCoroutines = 10;
		 
		/// <summary>
		/// Number of slots in use; shared by every LoadIcons call on this instance.
		/// </summary>
		private int m_numberOfCoroutinesRun = 0;

		public delegate void IconLoadedDelegate (Texture2D icon);
         
		public string m_local_path = string.Empty;
        public string m_webPath = string.Empty;

		public string m_iconsPackageName = "icons package name";

		/// <summary>
		/// First-in, first-out list of requests waiting for a slot; entry 0 is started next.
		/// </summary>
		private List<UrlWithCallback> m_awaitingForFreeCoroutines = new List<UrlWithCallback>();

        private  float timeOut = 3f;

        #region Properties

        public int numberOfCoroutines {
			get { return m_numberOfCoroutines; }
		}

        #endregion 
				
		/// <summary>
		/// Icons pool. Textures key is path to them.
		/// </summary>
		private Dictionary<string, Texture2D> iconsPool = new Dictionary<string, Texture2D>();
		
		public void LoadIcons (string[] iconsIDs, IconLoadedDelegate callback) {
			
			List<string> idList = new List<string>();
			
			for (int i = 0; i < iconsIDs.Length; i ++) {

				if (iconsPool.ContainsKey(iconsIDs[i])) {
					callback(iconsPool[iconsIDs[i]]);
				} else {
					if (!idList.Contains(iconsIDs[i])) {
						idList.Add(iconsIDs[i]);
					}                    
				}

			}
            
			for (int i = 0; i < idList.Count; i ++) {
				if (m_numberOfCoroutinesRun <= m_numberOfCoroutines) {
					m_numberOfCoroutinesRun ++;
					StartCoroutine(LoadIconFromWeb(idList[i], callback));                    
				} else {
					UrlWithCallback urlWithCallback = new UrlWithCallback();
					urlWithCallback.m_url = idList[i];
					urlWithCallback.m_callback = callback;
					m_awaitingForFreeCoroutines.Add(urlWithCallback);
				}				
			}		
		}
		
		/// <summary>
		/// The base URL is worked out again for every download: the client's realCdnContentRootUrl
		/// when it is set, otherwise the built-in default. Client.Create runs first if no client
		/// exists yet.
		/// </summary>
		IEnumerator LoadIconFromWeb (string iconUrl, IconLoadedDelegate callback) {

            m_webPath = "https://www.content.example/";
            if (Client.instance == null) { Client.Create(); }
            if (Client.instance.realCdnContentRootUrl != null)
            {
                m_webPath = Client.instance.realCdnContentRootUrl + "/";
            }

            WWW www = new WWW(System.IO.Path.Combine(m_webPath, iconUrl));
            yield return www;
            // A failed download is only logged and its callback is never called, but its slot is
            // still passed on or released below.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }
            else
            {
                callback(www.texture);
            }

            if (m_awaitingForFreeCoroutines.Count > 0)
            {
                // Waits one frame and checks again, because another coroutine may have taken the
                // last queued request in the meantime; in that case the slot is released instead.
                yield return null;
                if (m_awaitingForFreeCoroutines.Count > 0)
                {
                    StartCoroutine(LoadIconFromWeb(m_awaitingForFreeCoroutines[0].m_url, m_awaitingForFreeCoroutines[0].m_callback));

                    m_awaitingForFreeCoroutines.RemoveAt(0);
                }
                else
                {
                    m_numberOfCoroutinesRun--;
                }
            }
            else
            {
                yield return null;
                m_numberOfCoroutinesRun--;
            }
        }
		
		
		public Texture2D LoadIconFromAssets(string iconID) {
			/*
			loads icon ID from local cache
			*/
			
			string iconPath = System.IO.Path.Combine(m_local_path, iconID);	
			// The as-cast gives null when nothing is found at the path or the asset is not a
			// Texture2D.
			Texture2D icon = Resources.Load(iconPath, typeof(Texture2D)) as Texture2D;
			return icon;
		}

	}
}
