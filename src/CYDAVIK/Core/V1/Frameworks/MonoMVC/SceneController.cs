using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	/// <summary>
	/// A scene controller is an object that exists in the scene and gets access to all the global models via Facade.
	/// </summary>
	public class SceneController : MonoBehaviour, IMonoListener<StartActivityOC>,IMonoListener<EndActivityOC>
	{

        public virtual void OnLastVisualEffectPlayed()
        {
            Facade.instance.Run(new LastCommandPackAlreadyVisualized());
        }

        /// <summary>
        /// Awake makes this the Facade's current controller, replacing the controller of the
        /// previous scene.
        /// </summary>
        void Awake()
        {
            Init();
        }

        public virtual void Init()
        {
			Facade.instance.currentController = this;
        }
		
		/// <summary>
		/// Start runs after every Awake in the scene, so these commands run once this controller is
		/// current.
		/// </summary>
		void Start()
		{
			Facade.instance.Run (new CreateNewModelIC());
			Facade.instance.Run (new CreateNewDocumentIC());
		}

        
        #region Virtual methods
        
        public virtual float HandleOC (StartActivityOC command)
        {
            Debug.Log ("Start activity command invoked");
            return 0;
        }

        public virtual float HandleOC (EndActivityOC command)
        {
            Debug.Log ("End activity command invoked");
            return 0;
        }
        
        #endregion
		
	}
}
