/*
 * Downloads the icon of each activity in a list and saves it as a file in a local folder. A caller
 * creates an ActivityThreadObject, then passes an ActivityContext as the state argument of
 * ThreadPoolCallback, whose signature fits a thread-pool work item. For each activity, the
 * callback requests the icon URL, reads the whole body into memory and checks its length against
 * Content-Length. It writes the data only if no file with that name exists yet. A failure is
 * logged and skips only that activity, and the done event is set once the list has been walked.
 * The base URL and the folder are static, so every instance shares them.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

namespace CYDAVIK.SubjectPage.ActivityGroup
{
    internal class ActivityThreadObject
    {
        #region Fields
        /// <summary>
        /// Created unset by the constructor and set at the end of ThreadPoolCallback, after every
        /// activity has been tried. Download and write errors are caught and logged, so they still
        /// reach that point.
        /// </summary>
        ManualResetEvent m_doneEvent;
        
        /// <summary>
        /// Both paths are static. The first non-empty value passed to a constructor sticks, and
        /// later values are ignored.
        /// </summary>
        static string m_iconURLPath;
        static string m_iconFolderPath;

        /// <summary>
        /// Static lock, so file writes from all instances run one at a time.
        /// </summary>
        private static object m_writeLock = new object();
        private int m_id;
        #endregion

        #region Properties
        public ManualResetEvent DoneEvent
        {
            get { return m_doneEvent; }
            set { m_doneEvent = value; }
        }
        #endregion

        #region Constructor
        internal ActivityThreadObject(string iconURLPath, string iconFolderPath, int id)
        {
            m_doneEvent = new ManualResetEvent(false);
            m_id = id;

            if (string.IsNullOrEmpty(m_iconURLPath))
            {
                m_iconURLPath = iconURLPath;
            }

            if (string.IsNullOrEmpty(m_iconFolderPath))
            {
                m_iconFolderPath = iconFolderPath;
            }
        }
        #endregion

        #region Public	
        /// <summary>
        /// threadContext must be an ActivityContext. A null or empty list goes straight to setting
        /// the done event.
        /// </summary>
        public void ThreadPoolCallback(System.Object threadContext)
        {
            ActivityContext context= (ActivityContext)threadContext;
            if(context.Activities != null && context.Activities.Count > 0)
            {
               System.Collections.Generic.List<Activity> activities = context.Activities;
                for(int i = 0; i < activities.Count; ++i)
                {
                    Activity activity = activities[i];            
                    if (activity != null)
                    {
                        string path = m_iconURLPath + "/" + activity.IconURL;
                        if (!string.IsNullOrEmpty(path))
                        {
                            byte[] buffer = null;
                            try
                            {
                                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(path);
                                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                                {
                                    // Only a 200 OK or 202 Accepted body is read. Any other status
                                    // is logged and leaves buffer null.
                                    if (resp.StatusCode == HttpStatusCode.OK || resp.StatusCode == HttpStatusCode.Accepted)
                                    {
                                        using (Stream sr = resp.GetResponseStream())
                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            // Copies the body in 8192-byte chunks until Read
                                            // returns 0, which marks the end of the stream.
                                            byte[] chunk = new byte[8192];
                                            int read;
                                            while ((read = sr.Read(chunk, 0, chunk.Length)) > 0)
                                            {
                                                ms.Write(chunk, 0, read);
                                            }

                                            // A ContentLength of -1 means the length is unknown,
                                            // so the check is skipped. Otherwise a mismatch, say
                                            // 5000 expected and 4096 read, is logged and the data
                                            // is dropped.
                                            if (resp.ContentLength >= 0 && ms.Length != resp.ContentLength)
                                            {
                                                Debug.LogError("Incomplete icon download! Expected: " + resp.ContentLength + " Received: " + ms.Length);
                                            }
                                            else
                                            {
                                                buffer = ms.ToArray();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Debug.LogError("Bad status code: " + resp.StatusCode + " Description: " + resp.StatusDescription);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any download failure is caught here. The loop then moves on with
                                // buffer still null, so nothing is written for this activity.
                                Debug.LogException(ex);
                            }

                            if (buffer != null)
                            {
                                // The name comes from IconFileName, which the Activity constructor
                                // takes from the last segment of the icon URL.
                                string iconFilePath = Path.Combine( m_iconFolderPath, activity.IconFileName);

                                // An existing file is left as it is, and the downloaded data is
                                // discarded.
                                if (!File.Exists(iconFilePath))
                                {
                                    if (!string.IsNullOrEmpty(iconFilePath))
                                    {
                                        try
                                        {
                                            // FileMode.Create truncates any content, and
                                            // FileShare.None keeps other handles out while the
                                            // bytes are written.
                                            lock (m_writeLock)
                                            {


                                                using (System.IO.FileStream fs = System.IO.File.Open(iconFilePath, System.IO.FileMode.Create,
                                                                                                        System.IO.FileAccess.Write, System.IO.FileShare.None))
                                                {
                                                    using (BinaryWriter bw = new BinaryWriter(fs))
                                                    {
                                                        bw.Write(buffer);
                                                        bw.Flush();
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            Debug.LogException(e);
                                        }

                                    }
                                    else
                                    {
                                        Debug.LogError("Icon file path isn't valid! iconfilePath: " + iconFilePath + " FolderPath: " + m_iconFolderPath + " IconFileName: " + activity.IconFileName);
                                    }
                                }
                                else
                                {
                                    Debug.LogError("File already exist! Not saving! ActivityManager");
                                }
                            }
                            else
                            {
                                Debug.LogError("Image data when saving isn't valid! Activity: " + activity.ID);
                            }
                        }
                        else
                        {
                            Debug.LogError("Activity icon URL path to save isn't valid! IconURLPath: " + m_iconURLPath + " Activity IconURL: " + activity.IconURL);
                        }
                    }
                    else
                    {
                        Debug.LogError("Activity isn't valid when downloading!");
                    }
                }
            }

           

            // Set after the loop, so a waiting caller resumes only once every file this call saves
            // has been written.
            if(m_doneEvent != null)
                m_doneEvent.Set();
        }
        #endregion
    }
}
