namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Listener for output commands of one OutputCommand subtype.
    /// </summary>
    public interface IMonoListener<OutputCommandType>: IListener where OutputCommandType: OutputCommand
    {
        /// <summary>
        /// HandleOC
        /// Handle output command.
        /// </summary>
        /// <param name="command">Command.</param>
        /// <returns> Execute time so that can form sequence. Overtime will be canceled. </returns>
        float HandleOC(OutputCommandType command);
    }
}
