namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// CommandState
    /// Command execution status.
    /// </summary>
    public enum CommandState
    {
        /// <summary>
        /// The first member is the default value for a fresh command.
        /// </summary>
        NOT_EXECUTED_YET,
        EXECUTED,
        UNEXECUTED,
        RELEASED
    }
}
