/*
 * Keeps a persistent catalogue of activities with their icons, downloads icons in batches on pool
 * threads, and asks a web API for play counts. Initalize must run first: it resolves the Gate and
 * Client, builds the icon folder and manifest paths under persistentDataPath, and loads the list
 * from the JSON manifest. Before that, the list methods do nothing or return empty results.
 * Activities are matched by ID. A download pass ends in WaitForDownloads, which merges the queue
 * into the catalogue, saves the manifest, loads icons from disk and raises IconDownloaded for each
 * activity. Play counts go out through the gate's pending parameters and come back through
 * activityPlaysComplete.
 */
using UnityEngine;
using System;
using System.IO;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using CYDAVIK.Core.V1.Analytics;
using CYDAVIK.Core.V1.Gate;
using CYDAVIK.Core.V1.WebServices;

namespace CYDAVIK.SubjectPage.ActivityGroup {

    public class ActivityManager : MonoBehaviour {

        #region Constants

        private const string GET_PLAYS_KEY = "stats_activity_plays";
        private const string ACTIVITY_ICON_FOLDER = "ActivityIcons";
        private const string ACTIVITY_ICON_MANIFEST = "ActivityManifest.txt";
        /// <summary>
        /// Size of a download batch; StartDownloadIcons shows how the queue is split.
        /// </summary>
        private const int MaxNumberActivitiesPool = 20;

        #endregion Constants

        /// <summary>
        /// Instances are obtained through Instance rather than with new.
        /// </summary>
        private ActivityManager()
        {
        }

        #region Events

        /// <summary>
        /// Raised once for each queued activity at the end of a download pass, after its Icon has
        /// been loaded from disk.
        /// </summary>
        public event Action<Activity> IconDownloaded;
        /// <summary>
        /// Raised one second after a play-count response with a non-empty payload; the keys are
        /// activity IDs as strings.
        /// </summary>
        public event Action<Dictionary<string, int>> activityPlaysComplete;

        #endregion Events

        #region ShuttingDown

        /// <summary>
        /// Static so it outlives the instance. Once it is set on quit, Instance returns null
        /// instead of building a new GameObject during teardown; Initalize clears it again.
        /// </summary>
        private static bool m_shuttingDown = false;

        #endregion ShuttingDown

        #region Singleton

        private static ActivityManager _instance;

        /// <summary>
        /// Singleton
        /// </summary>
        public static ActivityManager Instance
        {
            get
            {
                // Lazily creates a GameObject named ActivityManager that holds the component.
                // Initalize is not called here, so the caller must call it.
                if (_instance == null && m_shuttingDown == false)
                {
                    GameObject _go = new GameObject("ActivityManager");
                    _instance = _go.AddComponent<ActivityManager>();
                }

                return _instance;
            }
        }

        #endregion Singleton

        #region Data Members

        private List<Activity> m_activities;
        /// <summary>
        /// Activities waiting for an icon download; AddActivityToDownload rejects nulls and entries
        /// already in the list.
        /// </summary>
        private List<Activity> m_downloadQueue;

        private string m_activityIconFolderPath;
        private string m_activityManifestPath;

        private Gate m_gate;
        private Client m_client;

        #endregion Member Variables

        #region Properties

        public List<ActivityGroupInfoPayload> ActivityGroupPayloads
        {
            get;
            set;
        }

        /// <summary>
        /// Base URL handed to each download batch.
        /// </summary>
        public string IconURLPath
        {
            get; set;
        }

        #endregion

        // Use this for initialization
        void Start()
        {
        }

        private void OnApplicationQuit()
        {
            m_shuttingDown = true;
        }

        public void Initalize()
        {
            // Reuses an existing Gate when one is found and otherwise creates one. The client is
            // taken from Client.instance without creating it.
            m_gate = Gate.Find();
            if (m_gate == null)
            {
                m_gate = Gate.Create();
            }

            m_client = Client.instance;

            m_activityIconFolderPath = Path.Combine(Application.persistentDataPath, ACTIVITY_ICON_FOLDER);
            m_activityManifestPath = Path.Combine(Application.persistentDataPath, ACTIVITY_ICON_MANIFEST);

            // The lists are rebuilt on every call, so calling Initalize again drops unsaved
            // activities and the download queue.
            m_activities = new List<Activity>();
            m_downloadQueue = new List<Activity>();
            ActivityGroupPayloads = new List<ActivityGroupInfoPayload>();

            m_shuttingDown = false;

            // Create activity icon directory if it doesn't exist
            if (!Directory.Exists(m_activityIconFolderPath))
            {
                Directory.CreateDirectory(m_activityIconFolderPath);
            }

            /* if manifest file doesn't exist, create it */
            if (File.Exists(m_activityManifestPath))
            {
                // read in text
                string serializedPayload = File.ReadAllText(m_activityManifestPath);

                // if text isn't empty, deserialize back into regular list
                if (!string.IsNullOrEmpty(serializedPayload))
                {
                    // The empty list is replaced only when the text is non-empty; an empty
                    // manifest leaves an empty catalogue.
                    m_activities = JsonConvert.DeserializeObject<List<Activity>>(serializedPayload);
                }
            }
            else
            {
                // create file
                using (File.Create(m_activityManifestPath))
                {
                }
            }
        }

        #region Activity Management

        /// <summary>
        /// Upserts by ID: the first entry with the same ID is replaced in place and keeps its
        /// position, otherwise the activity is appended. Does nothing before Initalize.
        /// </summary>
        public void AddActivity(Activity activity)
        {
            if (m_activities != null)
            {
                bool activityReplaced = false;
                // check if activity already exists
                for (int i = 0; i < m_activities.Count; i++)
                {
                    Activity _activity = m_activities[i];
                    if (_activity.ID == activity.ID)
                    {
                        // if it is replace it
                        m_activities[i] = activity;
                        activityReplaced = true;
                        break;
                    }

                }

                // if not there, add it
                if (!activityReplaced)
                {
                    m_activities.Add(activity);
                }
            }

        }

        /// <summary>
        /// Calls AddActivity on each item in order, so within one call a later duplicate ID
        /// overwrites an earlier one.
        /// </summary>
        public void AddActivities(List<Activity> activities)
        {
            if (activities != null)
            {
                if (activities.Count > 0)
                {
                    for (int i = 0; i < activities.Count; i++)
                    {
                        AddActivity(activities[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first entry that List.Remove treats as equal; unlike AddActivity, it does
        /// not match by ID itself.
        /// </summary>
        public void RemoveActivity(Activity activity)
        {
            if (m_activities != null)
            {
                m_activities.Remove(activity);
            }
        }

        /// <summary>
        /// Gets the activity.
        /// </summary>
        /// <returns>The activity.</returns>
        /// <param name="id">Identifier.</param>
        public Activity GetActivity(int id)
        {
            // Linear search that returns the first match by ID, or null. Null entries are logged
            // and skipped.
            Activity activity = null;
            if (m_activities != null)
            {
                if (m_activities.Count > 0)
                {
                    for (int i = 0; i < m_activities.Count; i++)
                    {
                        Activity tempActivity = m_activities[i];

                        if (tempActivity != null)
                        {
                            if (tempActivity.ID == id)
                            {
                                activity = tempActivity;
                                break;
                            }
                        }
                        else
                        {
                            Debug.LogError ("Activity " + id + " was null");
                        }
                    }
                }
            }

            return activity;
        }


        /// <summary>
        /// Gets the activity.
        /// </summary>
        /// <returns>The activity.</returns>
        /// <param name="activityInfo">An ActivityGroupInfo object.</param>
        public Activity GetActivity(ActivityGroupInfo info)
        {
            // Looks the activity up by info.m_id; a null info gives null.
            Activity activity = null;
            if (info != null)
            {
                activity = GetActivity(info.m_id);
            }

            return activity;
        }

        public List<Activity> GetActivities(string pageID)
        {
            // Always returns a new list, which is empty when nothing matches or before Initalize.
            // PageID must match the string exactly.
            List<Activity> activities = new List<Activity>();
            if (m_activities != null)
            {
                if (m_activities.Count > 0)
                {
                    for (int i = 0; i < m_activities.Count; i++)
                    {
                        Activity activity = m_activities[i];
                        if (activity.PageID == pageID)
                        {
                            activities.Add(activity);
                        }
                    }
                }
            }

            return activities;
        }

        #endregion

        /// <summary>
        /// Saves the manifest.
        /// </summary>
        public void SaveManifest()
        {
            // serialize the list
            string _json = JsonConvert.SerializeObject(m_activities);
            // write to file
            File.WriteAllText(m_activityManifestPath, _json);
        }


        /// <summary>
        /// Deletes the manifest.
        /// </summary>
        public void DeleteManifest()
        {
            // Deletes only the manifest file. In-memory activities and icon files are kept, and
            // the next Initalize creates an empty manifest again.
            File.Delete(m_activityManifestPath);
        }

        /// <summary>
        /// Returns the Icon of the first activity with this ID, or null when there is no such
        /// activity or its icon is not loaded.
        /// </summary>
        public Texture2D GetActivityTexture(int activityID)
        {
            Texture2D texture = null;
            if (m_activities != null)
            {
                if (m_activities.Count > 0)
                {
                    for (int i = 0; i < m_activities.Count; i++)
                    {
                        Activity activity = m_activities[i];

                        if (activity.ID == activityID)
                        {
                            texture = activity.Icon;
                            break;
                        }
                    }
                }
            }

            return texture;
        }

        #region Load Icons

        /// <summary>
        /// Synchronous disk read. Only the file-name part of IconFileName is used, so icons sit
        /// flat in the icon folder: "icons/a/42.png" resolves to &lt;folder&gt;/42.png. Returns
        /// null when the folder path is unset, when the file is missing (which is logged) or when
        /// it is empty.
        /// </summary>
        public Texture2D LoadIcon(Activity activity)
        {
            // ensure that the file path isn't an empty string
            if (!string.IsNullOrEmpty(m_activityIconFolderPath))
            {
                // Get the icon file name
                string _iconFileName = Path.GetFileName(activity.IconFileName);

                // Construct expected path
                string _iconPath = Path.Combine(m_activityIconFolderPath, _iconFileName);

                // Check if file exists
                if (File.Exists(_iconPath))
                {
                    // Read data
                    byte[] _data = File.ReadAllBytes(_iconPath);

                    if (_data.Length > 0)
                    {
                        // create texture2d and load image, texture is resized automatically
                        Texture2D _texture = new Texture2D(2, 2);
                        // Starting at 2x2 works because LoadImage replaces the size with the
                        // image's own.
                        _texture.LoadImage(_data);

                        return _texture;
                    }

                    return null;
                }
                else
                {
                    Debug.LogError("File at " + _iconPath + " was not found");
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Asynchronous form of LoadIcon: the callback receives the activity after its Icon is set
        /// and it has been upserted into the catalogue.
        /// </summary>
        public void LoadIcon(Activity activity, Action<Activity> IconLoadedCallback)
        {
            StartCoroutine(LoadTextureWWW(activity, IconLoadedCallback));
        }

        IEnumerator LoadTextureWWW(Activity activity, Action<Activity> IconLoadCallback)
        {
            // ensure that activity and callback exist and that the file path isn't an empty string
            if (activity != null && IconLoadCallback != null && !string.IsNullOrEmpty(m_activityIconFolderPath))
            {
                
                // Get the icon file name
                string _iconFileName = Path.GetFileName(activity.IconFileName);

                // Construct expected path
                string _iconPath = Path.Combine(m_activityIconFolderPath, _iconFileName);

                using (WWW _loader = new WWW("file://" + _iconPath))
                {
                    yield return _loader;

                    Texture2D texture = _loader.texture;
                    activity.Icon = texture; 
                    // Upserting before the callback lets the callback find the activity by ID
                    // through GetActivity.
                    AddActivity(activity);
                    IconLoadCallback(activity);
                }
            }
        }

        #endregion Load Icons

        /// <summary>
        /// Overwrites Icon on each non-null activity with the disk copy, which sets it to null when
        /// the file is missing or empty.
        /// </summary>
        public void LoadIconsFromDisk(List<Activity> activities)
        {
            if (activities != null)
            {
                if (activities.Count > 0)
                {
                    for (int i = 0; i < activities.Count; i++)
                    {
                        Activity activity = activities[i];
                        if (activity != null)
                        {
                            activity.Icon = LoadIcon(activity);
                        }
                    }
                }
            }
        }

        public void AddActivityToDownload(Activity activity)
        {
            if ((m_downloadQueue != null) && (activity != null) && (!m_downloadQueue.Contains(activity)))
            {
                m_downloadQueue.Add(activity);
            }
        }


        #region Download Icons

        
        /// <summary>
        /// Starts the download icons.
        /// </summary>    
        public void StartDownloadIcons()
        {
            // Returns at once; the batches run on pool threads and the results are handled in a
            // coroutine once every batch has finished.
            if (m_downloadQueue != null && m_downloadQueue.Count > 0)
            {
                // One reset event per batch, collected so that WaitForDownloads can poll them.
                List<ManualResetEvent> manualResetEvents = new List<ManualResetEvent>();
                List<Activity> mainList = new List<Activity>();
                int threadCounter = 0;
                // iterate through the activity queue list
                for (int i = 0; i < m_downloadQueue.Count; i++)
                {
                    // check if counter is evenly divisible
                    if (i % MaxNumberActivitiesPool == 0 && mainList.Count > 0)
                    {
                        // An item at a multiple-of-20 index is added to the current batch and
                        // closes it. With 45 queued items, i = 20 closes items 0–20 as batch 1, i
                        // = 40 closes items 21–40 as batch 2, and the tail code below sends items
                        // 41–44 as batch 3.
                        threadCounter = i / MaxNumberActivitiesPool;
                        Debug.Log("Creating thread: " + threadCounter);

                        //create new thread object and pass in dedicated list
                        ActivityThreadObject activityThreadObject = new ActivityThreadObject(IconURLPath, m_activityIconFolderPath, threadCounter);
                        manualResetEvents.Add(activityThreadObject.DoneEvent);
                        mainList.Add(m_downloadQueue[i]);
                        // Each batch gets its own copy of the list, because mainList is cleared
                        // and refilled while pool threads may still be reading earlier batches.
                        ThreadPool.QueueUserWorkItem(activityThreadObject.ThreadPoolCallback, new ActivityContext(new List<Activity>(mainList)));  
            
                        mainList.Clear();
                    }
                    else
                    {
                        mainList.Add(m_downloadQueue[i]);
                    }
                }

                // if requests list isn't empty, there are some remaining, create a last thread
                if (mainList.Count > 0)
                {
                    Debug.Log ("Additional thread needed");
                    // The pre-increment gives the tail batch the number after the last one the
                    // loop queued, or 1 when the loop queued none.
                    ActivityThreadObject activityThreadObject = new ActivityThreadObject(IconURLPath, m_activityIconFolderPath, ++threadCounter);
                    manualResetEvents.Add(activityThreadObject.DoneEvent);
                    // pass in the remaining requests list
                    ThreadPool.QueueUserWorkItem(activityThreadObject.ThreadPoolCallback, new ActivityContext(new List<Activity>(mainList)));  
                }
                // Wait for threads
                StartCoroutine(WaitForDownloads(manualResetEvents));
            }
            else
            {
                Debug.LogWarning("Download queue is empty");
            }
            

        }

        /// <summary>
        /// Polls each event with a zero timeout once per frame instead of blocking the main thread.
        /// Events are checked in order, so a later batch that finishes first is simply found
        /// already set when its turn comes.
        /// </summary>
        private IEnumerator WaitForDownloads(List<ManualResetEvent> manualResetEvents)
        {
            for (int e = 0; e < manualResetEvents.Count; e++)
            {
                while (!manualResetEvents[e].WaitOne(0))
                {
                    yield return null;
                }
            }
            Debug.Log("ActivityManager Download Complete");

            // Order matters: the activities join the catalogue, the manifest is written, icons are
            // read from the folder the batches wrote into, and only then are listeners told.
            AddActivities(m_downloadQueue);
            SaveManifest();
            LoadIconsFromDisk(m_downloadQueue);

            for (int i = 0; i < m_downloadQueue.Count; i++) {
                IconDownloadComplete (m_downloadQueue [i]);
            }
        }

        #endregion Download Icons

        #region GetPlayCounts

        /// <summary>
        /// Needs Initalize to have run, since it sets m_gate and m_client.
        /// </summary>
        public void GetActivityPlayCount(int[] activityIDs)
        {
            if ((activityIDs != null) && (activityIDs.Length > 0))
            {
                // double bracket is important!  or payload wont be properly formatted (DO NOT REMOVE)
                int [][] listCopy = new int[][] { activityIDs };
                // The IDs are wrapped in an outer array, so {3, 7} serialises as [[3,7]]. The JSON
                // is placed on the gate before ApiRequest is called with GET_PLAYS_KEY.
                m_gate.pendingJsonParams = JsonConvert.SerializeObject(listCopy);
                m_client.ApiRequest(GET_PLAYS_KEY, OnGetPlaysComplete, 1);
            }
            else
            {
                Debug.Log ("Invalid activity ids when attempting to get play count!");
            }
        }

        void OnGetPlaysComplete(string payload)
        {
            // Only a response with a non-empty payload dictionary is passed on; a null or empty
            // one is logged as an error.
            GetPlaysApiResponse<Dictionary<string, int>> response = GetPlaysApiResponse<Dictionary<string, int>>.Deserialize(payload);
            if ((response != null) && (response.m_payload != null) && (response.m_payload.Count > 0))
            {
                StartCoroutine(CallPlayEvent(response));
            }
            else
            {
                Debug.LogError ("There was something wrong or missing from the returned payload");
            }

        }

        IEnumerator CallPlayEvent(GetPlaysApiResponse<Dictionary<string, int>> playsObject)
        {
            // Listeners are raised one second later from the coroutine; having no subscribers is
            // logged as an error.
            yield return new WaitForSeconds(1);
            if (activityPlaysComplete != null)
            {
                activityPlaysComplete(playsObject.m_payload);
            }
            else
            {
                Debug.LogError ("activity plays complete event has no subscribers");
            }
        }

        /// <summary>
        /// Writes each count onto the matching catalogue activity. Keys that do not parse as ints,
        /// and IDs with no activity, are logged and skipped.
        /// </summary>
        IEnumerator ParsePlaysResponse(Dictionary<string, int> playsDict)
        {
            List<string> ids = new List<string>(playsDict.Keys);
            if ((ids != null) && (ids.Count > 0))
            {
                foreach (string id in ids)
                {
                    int intId = -1;
                    if (int.TryParse(id, out intId))
                    {
                       
                        Debug.LogWarning("Parsed " + id + " into " + intId + " as int");
                        Activity activity = GetActivity(intId);

                        if (activity != null)
                        {
                            if (playsDict.ContainsKey(id))
                            {
                                activity.playsCount = playsDict[id];
                            }
                            else
                            {
                                Debug.LogError("Unable to find id " + id + " in playsDict");
                            }
                        }
                        else
                        {
                            Debug.LogError ("Activity with id " + id + " was null");
                        }
                    }
                    else
                    {
                        Debug.LogError ("Unable to parse string key into an int");
                    }
                }
            }
            else
            {
                Debug.LogError ("The IDs list was empty or null");
            }
            yield return null;
        }

        #endregion

        /// <summary>
        /// The null check keeps a download pass from throwing when nothing is subscribed.
        /// </summary>
        private void IconDownloadComplete(Activity activity)
        {
            if (IconDownloaded != null)
            {
                IconDownloaded(activity);
            }
        }

    }
}
