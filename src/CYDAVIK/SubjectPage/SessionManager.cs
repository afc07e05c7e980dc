using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.SubjectPage
{
    /// <summary>
    /// Keeps each subject page's session, by the page's gate key, in the player preferences.
    /// </summary>
    public class SessionManager : MonoBehaviour
    {
        private const string PREFS_KEY_PREFIX = "SubjectPageSession_";

        /// <summary>
        /// The page's saved session, or null when it has none.
        /// </summary>
        public SessionData LoadSessionData(string gateKey)
        {
            string json = PlayerPrefs.GetString(PREFS_KEY_PREFIX + gateKey, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            SessionData sessionData = JsonConvert.DeserializeObject<SessionData>(json);
            sessionData.UpdateSession = true;
            return sessionData;
        }

        public void UpdateSessionData(SessionData sessionData, string gateKey)
        {
            PlayerPrefs.SetString(PREFS_KEY_PREFIX + gateKey, JsonConvert.SerializeObject(sessionData));
            PlayerPrefs.Save();
        }
    }
}
