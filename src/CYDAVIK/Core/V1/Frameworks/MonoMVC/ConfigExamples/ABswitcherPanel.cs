/*
 * Debug IMGUI panel for choosing which A/B content folder is active. Start reads the host name
 * from NetworkController and builds the list of known folder names. OnGUI then redraws every
 * frame, showing a row per known folder, a text field for a custom folder, the host name and two
 * server buttons. Choosing a folder only writes Facade.currentFolderNameABtesting, and the row
 * that matches that value is tinted yellow. The download button passes three logging callbacks to
 * FilesNetworkModule.UpdateAllConfigFiles.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
    public class ABSwitcherPanel : MonoBehaviour
    {

	
     
        /// <summary>
        /// Filled in Start and read by OnGUI without a null check, so drawing relies on Start
        /// having run first.
        /// </summary>
        private List<string> m_allABversions;

        string hostName;
     
        

        /// <summary>
        /// Initial text of the custom-version field; text typed into the field replaces it each
        /// frame.
        /// </summary>
        string customABversion = "initialdocs_custom";

        void OnGUI()
        {

            // Layout unit: a column is a sixth of the screen width, a row is a twelfth of its
            // height, and i counts rows. On a 1200x720 screen, buttons are 400x60 and row 3 starts
            // at y=180.
            int width = Screen.width/6;
            int height = Screen.height/12;
            int i = 0;

            if (GUI.Button(new Rect(Screen.width - 2 * width, height * i, 2*width, height), "go to previous scene"))
            {
                GoToPreviousScene();
            }
            GUI.Label(new Rect(0, height * i++, Screen.width - 2 * width, height), "You can swith new AB version using buttons");
            foreach (var ab in m_allABversions)
            {
                string defaultString=string.Empty;
                // Tints the selected folder's row yellow; the reset to white at the end of the
                // loop keeps later rows untinted.
                if (ab == Facade.currentFolderNameABtesting)
                {
                    GUI.color = Color.yellow;
                }

                if (GUI.Button(new Rect(0, height * i, 2 * width, height), ab))
                {
                    ChangeABversion(ab);
                }

                if (ab == Facade.defaultFolderNameABtesting)
                {
                    defaultString += " * default ";
                }
                GUI.Label(new Rect(2*width+5, height * i++, 2 * width, height), defaultString);

                GUI.color = Color.white;
            
            }

            GUI.Label(new Rect(0, height * i++, Screen.width, height), "  or set up custom version here");

            if (customABversion == Facade.currentFolderNameABtesting)
            {
                GUI.color = Color.yellow;
            }

            // GUI.TextField returns the edited text, so assigning it back each frame is what keeps
            // the user's typing.
            customABversion = GUI.TextField(new Rect(2 * width + 5, height*i, 2*width, height), customABversion);

            if (GUI.Button(new Rect(0, height * i++, 2 * width, height), "set custom AB version"))
            {
                ChangeABversion(customABversion);
            }

            GUI.color = Color.white;

            // Two increments leave two empty rows before the host name section.
            i++;
            i++;


            GUI.TextField(new Rect(0, height * i, 2 * width, height), "hostName");
            GUI.TextField(new Rect(2 * width, height * i++, Screen.width-2*width, height), hostName);

            if (GUI.Button(new Rect(0, height * i++, Screen.width, height), "download AB version config from server to SA"))
            {
                DownloadConfigFiles(customABversion);
            }

            if (GUI.Button(new Rect(0, height * i++, Screen.width, height),"upload AB version config to server from SA (login/pass require)"))
            {
                UploadConfigFiles(customABversion);
            }


        }

        void GoToPreviousScene()
        {
            Application.LoadLevel(Facade.previousScene);
        }

        void ChangeABversion(string abVersion)
        {
            Facade.currentFolderNameABtesting = abVersion;
        }

        void Start()
        {
            // NetworkController.instance is set in that controller's Awake; if none exists yet,
            // this throws NullReferenceException.
            hostName = NetworkController.instance.hostName;
           

            m_allABversions = new List<string>();
            // The default folder is always listed first; if it equals one of the three fixed
            // names, that name appears twice.
            m_allABversions.Add(Facade.defaultFolderNameABtesting);
            m_allABversions.Add("initialdocs_a");
            m_allABversions.Add("initialdocs_b");
            m_allABversions.Add("initialdocs_children");
           


        }

        void DownloadConfigFiles(string customABversion)
        {


            FilesNetworkModule.UpdateAllConfigFiles(OnProgressAllFilesUpdated, OnAllFilesUpdatedCompleet, OnAllFilesUpdatedFail);
        }

        void UploadConfigFiles(string customABversion)
        {


          
        }

        public void OnProgressAllFilesUpdated(Point xFilesLoadedFromY)
        {
            Debug.Log("loaded one file  " + xFilesLoadedFromY.x + " of " + xFilesLoadedFromY.y);
        }

        public void OnAllFilesUpdatedCompleet(Point xFilesLoadedFromY)
        {
            Debug.Log("falied  file  " + xFilesLoadedFromY.x + " of " + xFilesLoadedFromY.y);
        }

        public void OnAllFilesUpdatedFail(string erorr)
        {
            Debug.Log("falied  update all file error=   "+erorr);
        }
    }
}
