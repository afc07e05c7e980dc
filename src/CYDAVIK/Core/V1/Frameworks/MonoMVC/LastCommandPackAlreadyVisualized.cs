namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Sent by the scene controller once the view has played the last output commands.
    /// </summary>
    public class LastCommandPackAlreadyVisualized : InputCommand
    {
    }
}
