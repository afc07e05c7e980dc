/*
 * Scene bootstrap: Awake calls Init, and Start creates the drawing model and then a document. The
 * isNewDocument flag is fixed to false, so Start always loads "doc_1" from streaming assets
 * instead of creating a blank 640x480 document.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;


namespace CYDAVIK.Core.V1.Doodle
{
    public class DrawingSceneController : SceneController
    {
        protected Texture2D m_backImageFromPayload;

        private void Awake()
        {
            Init();
        }
        // Use this for initialization
        void Start()
        {
            // Hard-coded false, so only the else branch runs.
            bool isNewDocument = false;
            if (isNewDocument)
            {
                             
                
                Facade.instance.Run(new CreateNewDrawingModelIC());
                Facade.instance.Run(new CreateNewDrawingDocumentIC(640,480));
                    
               
            }
            else
            { 
               
                
                // In both branches the model is created first, before any document command is run.
                Facade.instance.Run(new CreateNewDrawingModelIC());
                Facade.instance.Run(new LoadDocumentIC(DocumentFolderType.STREAMING_ASSETS, "doc_1", typeof(DrawingDocument)));
               
            }
        }
    }
}
