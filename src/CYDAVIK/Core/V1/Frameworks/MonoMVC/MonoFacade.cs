namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A second pipeline with a model of its own, so the application's audio document does not
    /// replace the model of the scene that Facade serves.
    /// </summary>
    public class MonoFacade : Facade
    {
        public static new MonoFacade instance { get; private set; }

        public static MonoFacade Create()
        {
            if (instance == null)
            {
                instance = new MonoFacade();
            }
            return instance;
        }
    }
}
