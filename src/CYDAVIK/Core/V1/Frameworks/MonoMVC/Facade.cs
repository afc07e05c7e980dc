using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Entry point of the MonoMVC pipeline: an input command runs on the current model, and each
    /// output command it returns is played on the view and then on every active
    /// IMonoListener of its exact type.
    /// </summary>
    public class Facade
    {
        private static Facade m_instance;
        private static string m_currentFolderNameABtesting;
        private static string m_lastControllerScene;

        protected Model m_model;
        protected View m_view;
        private SceneController m_currentController;

        public static Facade instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Facade();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// The content folder used when no A/B version was chosen.
        /// </summary>
        public static string defaultFolderNameABtesting
        {
            get { return "initialdocs"; }
        }

        public static string currentFolderNameABtesting
        {
            get { return m_currentFolderNameABtesting ?? defaultFolderNameABtesting; }
            set { m_currentFolderNameABtesting = value; }
        }

        /// <summary>
        /// The scene of the controller that was current before the present scene's one.
        /// </summary>
        public static string previousScene { get; private set; }

        public SceneController currentController
        {
            get { return m_currentController; }
            set
            {
                string scene = Application.loadedLevelName;
                if (m_lastControllerScene != null && m_lastControllerScene != scene)
                {
                    previousScene = m_lastControllerScene;
                }
                m_lastControllerScene = scene;
                m_currentController = value;
            }
        }

        public Model CurrentModel
        {
            get { return m_model; }
            set { m_model = value; }
        }

        public void SetNewModel(Model model)
        {
            m_model = model;
        }

        public void SetNewView(View view)
        {
            m_view = view;
        }

        public void Run(InputCommand inputCommand)
        {
            EvaluateInputCommand(inputCommand);
        }

        /// <summary>
        /// Runs the command on the model (a plain Model is made when there is none yet) and plays
        /// what it returns.
        /// </summary>
        public List<OutputCommand> EvaluateInputCommand(InputCommand inputCommand)
        {
            if (m_model == null)
            {
                m_model = new Model();
            }
            List<OutputCommand> outputCommands = inputCommand.Invoke(m_model);
            PlayCallBackOutputCommand(outputCommands);
            return outputCommands;
        }

        /// <summary>
        /// Undoes a command that ran on the model and plays what that gives.
        /// </summary>
        public void Undo(InputCommand inputCommand)
        {
            PlayCallBackOutputCommand(inputCommand.Revoke(m_model));
        }

        /// <summary>
        /// Plays output commands that arrive later, from an input command that waited for data.
        /// </summary>
        public void PlayCallBackOutputCommand(List<OutputCommand> outputCommands)
        {
            if (outputCommands == null)
            {
                return;
            }
            View view = m_view != null ? m_view : View.instance;
            foreach (OutputCommand outputCommand in outputCommands)
            {
                if (outputCommand == null)
                {
                    continue;
                }
                try
                {
                    outputCommand.Invoke(view);
                }
                catch (Exception ex)
                {
                    Debug.LogError("Error when output command = " + outputCommand + " was played on the view");
                    Debug.LogException(ex);
                }
                NotifyListeners(outputCommand);
            }
        }

        private static void NotifyListeners(OutputCommand command)
        {
            Type commandType = command.GetType();
            Type listenerType = typeof(IMonoListener<>).MakeGenericType(commandType);
            foreach (UnityEngine.Object scriptObj in MonoBehaviour.FindObjectsOfType(typeof(MonoBehaviour)))
            {
                if (!listenerType.IsInstanceOfType(scriptObj))
                {
                    continue;
                }
                try
                {
                    listenerType.GetMethod("HandleOC").Invoke(scriptObj, new object[] { command });
                }
                catch (Exception ex)
                {
                    Debug.LogError("Error when output command = " + command + " was handled by object of type " + scriptObj.GetType());
                    Debug.LogException(ex);
                }
            }
        }
    }
}
